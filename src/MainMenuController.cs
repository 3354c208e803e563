/*
 * Runs the main menu. Awake clears resources, covers the screen, hides the buttons and starts
 * InitializeRoutine, which loads or initializes the user and then takes a tutorial, offline or
 * online path. The online path shows the buttons, may show rookie help and the tutorial and login
 * bonuses, then adds badges and starts rotating event banners. Icon handlers either load another
 * scene or open one overlay menu at a time, tracked in NowViewObject. DummyCollisionTap reverses
 * that menu's tween and OnReverseFinished destroys it.
 */
using UnityEngine;
using NxNet;
using System.Collections;
using System.Collections.Generic;

public class MainMenuController : MonoBehaviour
{
	public RookieHelpPanel RookieHelpPanel;
	public GameObject PowerUpPrefab;
	public GameObject GachaPrefab;
	public GameObject InformationPrefab;
	public GameObject FriendPrefab;
	public GameObject ShopPrefab;
	public GameObject OtherPrefab;
	public GameObject Parent;
	public GameObject DummyPanel;
	public UISprite FreeRunButton;
	public UISprite PostButton;
	public UISprite CardButton;
	public UISprite NewsButton;
	public UISprite GachaButton;
	public UISprite ScoreButton;
	public UISprite FriendButton;
	public UISprite OtherButton;
	public UISprite PowerUpButton;
	public UISprite ShopButton;
	public UISprite EventButton;
	public GameObject Finger;
	public UITexture EventTexture;

	/// <summary>
	/// Each badge is created at most once; a later call reuses it while the reference is set.
	/// </summary>
	GameObject mailBadge = null;
	GameObject invitationBadge = null;
	GameObject inventoryBadge = null;

	/// <summary>
	/// Holds the overlay currently open. Null means CreateMenu and NewsIconClick may open a new
	/// one.
	/// </summary>
	GameObject NowViewObject = null;

	BaseEvent currentevent;
	/// <summary>
	/// Static, so it keeps its value across loads of this scene and the tutorial is started only
	/// once.
	/// </summary>
	static bool once = true;

	// Use this for initialization
	void Awake ()
	{
		ResourceLoader.CleanResources(true);
		
		// The black panel stays up until the end of InitializeRoutine, except when that routine
		// leaves early for a login bonus.
		CommunicatingPanel.SetPanelActive (true, CommunicatingPanel.ALPHA_MODE.ALPHA_BLACK);		
		
		// すべてのボタンをロックする
		ShowButtons (false);

		StartCoroutine(InitializeRoutine());
	}

	void EventButtonClick()
	{
		
		KjSoundMaster.Decide ();
		
		// Passes the shown banner's event to the Quest scene and clears any story.
		KjUser.CurrentEvent = currentevent;
		KjUser.CurrentStory = null;
		ScreenTransition.LoadLevel ("Quest");
	}

	public void ShowMailBatch()
	{

		// The badge appears only when there are messages. Its count label is rewritten on every
		// call, even when the badge already exists.
		if(KjUser.User.message_count != 0)
		{
			if(mailBadge == null)
			{
				mailBadge = (GameObject)Instantiate(AssetLoader.LoadAsset("Prefabs/NewMessage"));
				mailBadge.transform.parent = GameObject.FindGameObjectWithTag("Mail").transform;
				
				mailBadge.transform.localScale = Vector3.one;
				mailBadge.transform.localPosition = new Vector3(148.7f,-38.2f);
				
				// A tap on the badge sends MailIconClick to the object four parents above the
				// Mail-tagged object.
				mailBadge.GetComponentInChildren<UIButtonMessage>().target = mailBadge.transform.parent.parent.parent.parent.gameObject;
				mailBadge.GetComponentInChildren<UIButtonMessage>().functionName = "MailIconClick";
			}
			mailBadge.transform.FindChild("Icon/icon/Label").GetComponent<UILabel>().text = KjUser.User.message_count.ToString();
		}
	}
	
	void ShowInvitationBatch()
	{
		// Unlike the mail badge, the invitation count is written only when the badge is first
		// created.
		if(KjUser.User.friend_invitaions != 0 && invitationBadge == null)
		{
			invitationBadge = (GameObject)Instantiate(AssetLoader.LoadAsset("Prefabs/NewBatch"));
			invitationBadge.transform.parent = FriendButton.transform;
			
			invitationBadge.transform.localScale = Vector3.one;
			invitationBadge.transform.localPosition = new Vector3(55f,40f);
			
			invitationBadge.transform.FindChild("Label").GetComponent<UILabel>().text = KjUser.User.friend_invitaions.ToString();
		}
	}
	
	void ShowInventoryBatch()
	{
		if(KjUser.User.slot_count != 0 && inventoryBadge == null)
		{
			inventoryBadge = (GameObject)Instantiate(AssetLoader.LoadAsset("Prefabs/NewBatch"));
			inventoryBadge.transform.parent = CardButton.transform;
			
			inventoryBadge.transform.localScale = Vector3.one;
			inventoryBadge.transform.localPosition = new Vector3(140f,100f);
			
			inventoryBadge.transform.FindChild("Label").GetComponent<UILabel>().text = KjUser.User.slot_count.ToString();
		}
	}
		
	/// <summary>
	/// Locking deactivates the whole button object, so a locked button is hidden rather than greyed
	/// out.
	/// </summary>
	public static void LockButton (MonoBehaviour mb, bool yes)
	{
		mb.gameObject.SetActive (yes);
	}

	void ShowButtons (bool yes)
	{
		LockButton (FreeRunButton, yes);
		LockButton (PostButton, yes);
		LockButton (CardButton, yes);
		LockButton (NewsButton, yes);
		LockButton (GachaButton, yes);
		LockButton (ScoreButton, yes);
		LockButton (FriendButton, yes);
		LockButton (OtherButton, yes);
		LockButton (ShopButton, yes);
		LockButton (PowerUpButton, yes);
	}



	void ShowGachaBatch()
	{
		string count = KjUser.Settings["New_gacha"]["value"];
		string path = "UI Root/Icons/GachaIcon/New";
		
		// A non-empty setting value is shown as the new-gacha count; an empty one hides the
		// marker.
		if(count != string.Empty)
		{
			transform.FindChild(path).gameObject.SetActive(true);
			transform.FindChild(path + "/Label").GetComponent<UILabel>().text = count;
		}
		else
		{
			transform.FindChild(path).gameObject.SetActive(false);
		}
	}

	IEnumerator ShowEventRoutine()
	{
		yield return StartCoroutine(KjUser.GetEventListRoutine());
		
		// With no events, the banner button is hidden and rotation never starts.
		if(KjUser.Events.Count == 0)
		{
			EventButton.gameObject.SetActive(false);
			yield break;
		}
		
		int index = 0;
		
		Dictionary<string,string> pathDict = KjUser.Settings["Info_Banner_URL"];
		
		string path = pathDict["value"];
		
		// A single event is downloaded once and never rotated. The button is enabled even if the
		// download failed.
		if(KjUser.Events.Count == 1)
		{
			WWW www = new WWW( path + KjUser.Events[0].TexturePath );
			yield return www;
			
			if(www.error == null)
			{
				EventTexture.mainTexture = www.texture;
				
			}
			currentevent = KjUser.Events[0];
			EventButton.gameObject.SetActive(true);
			yield break;
		}
		
		// Textures are cached per event, so a successful download happens at most once.
		Texture[] texs = new Texture[KjUser.Events.Count];
		
		while(true)
		{
			// Wraps the index around; with 3 events, index 3 becomes 0.
			if(index >= KjUser.Events.Count)
			{
				index -= KjUser.Events.Count;
			}
			
			// A failed download leaves the slot null, so that banner shows no texture this time
			// and is fetched again on the next cycle.
			if(texs[index] == null)
			{
				WWW www = new WWW( path + KjUser.Events[index].TexturePath);
				yield return www;
				if(www.error == null)
				{
					texs[index] = www.texture;
				}
			}
			
			EventTexture.mainTexture = texs[index];
			currentevent = KjUser.Events[index];
			EventButton.gameObject.SetActive(true);
			
			index++;
			
			// Loops without end, advancing one banner every 4 seconds until the coroutine's owner
			// is destroyed.
			yield return new WaitForSeconds(4);
		}
	}

	IEnumerator InitializeRoutine ()
	{
		// Without a user, the full initialization runs; otherwise the existing user is reloaded.
		if (KjUser.User == null) {
			
			yield return StartCoroutine(KjUser.InitRoutine());
		}else{
			yield return StartCoroutine(KjUser.LoadRoutine());
		}		
		
		
		
		// If User is still null or FirstPlay is set, all setup is skipped and only the fade-out
		// runs, so the buttons stay hidden.
		if(KjUser.User != null){
			if(!KjUser.FirstPlay){
				
				
				//チュートリアル必要？
				if(KjTutorial.IsNeedTutorial()){
					// When a tutorial is needed but was already started in this run, the buttons
					// simply stay hidden from Awake.
					if(once){
						once = false;
						KjUser.instance.StartCoroutine(KjTutorial.RunTutorialRoutine());
						ShowButtons (false);
					}
				}else{
					if(KjUser.OfflineMode)
					{
											
						//オフラインモード
						ShowButtons (false);
						// Offline, only the free-run button is shown.
						LockButton (FreeRunButton, true);
					}else{
						
						CommunicatingPanel.SetPanelActive (true, CommunicatingPanel.ALPHA_MODE.ALPHA_BLACK);
						ShowButtons(true);

						if (KjUser.User.tutorial == (int)KjTutorial.TutorialStep.NoNeed)
						{
							RookieHelpPanel.MaxPageCount = 5;
							RookieHelpPanel.TexturePref = "tutorial0";	
							RookieHelpPanel.gameObject.SetActive(true);
							yield return StartCoroutine(RookieHelpPanel.ShowRookieHelpRoutine());
						}

						yield return StartCoroutine(KjUser.ShowTutorialBonusRoutine());


						yield return StartCoroutine(KjUser.ShowLoginBonusRoutine());
						
						// A pending login bonus ends the routine here. This skips the badges, the
						// banners, the fade-out and the hiding of the panel.
						if(KjUser.LoginBonus != null)
						{
							yield break;
						}	
						KjUser.ShowTopic();
						
						//メッセージ確認
						ShowMailBatch();
						ShowInvitationBatch();
						ShowInventoryBatch();
						ShowGachaBatch();
						
						// Not awaited, so the banners keep rotating after initialization finishes.
						StartCoroutine(ShowEventRoutine());
					}
				}
			}
		}
		ScreenTransition.Instance.ForceFadeOut (0.5f);
		CommunicatingPanel.SetPanelActive (false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
	}
	
	
	void Update ()
	{
		KjSoundMaster.LoopBGM4();
	}



	void StoryIconClick ()
	{
		KjSoundMaster.Decide ();
		KjUser.CurrentEvent = null;
		KjUser.CurrentStory = null;
		ScreenTransition.LoadLevel ("Quest");
	}
	
	void TrainingIconClick ()
	{
		KjSoundMaster.Decide ();
		ScreenTransition.LoadLevel ("Educate");
	}
	
	void PowerUpIconClick ()
	{
		if(CreateMenu (PowerUpPrefab)!=null){
			// The New marker in the power-up menu is shown only when slot_count is nonzero.
			NowViewObject.transform.FindChild("Grid/cardopen/New").gameObject.SetActive ( !(KjUser.User.slot_count==0) );
		}
	}

	void GachaIconClick ()
	{
		KjSoundMaster.Decide ();
		ScreenTransition.LoadLevel ("Gacha");
	}
	
	void ScoreIconClick ()
	{
		KjSoundMaster.Decide ();
		ScreenTransition.LoadLevel ("Ranking");
	}
	
	void FriendIconClick ()
	{
		GameObject friend = CreateMenu (FriendPrefab);
		
		if (friend != null) {
			FriendMenuController controller = friend.GetComponent<FriendMenuController> ();
			
			// NewButton is shown only when friend invitations are pending.
			controller.NewButton.gameObject.SetActive (KjUser.User.friend_invitaions != 0);
		}
	}
	
	void ShopIconClick ()
	{
		CreateMenu (ShopPrefab);
	}
	
	void OtherIconClick ()
	{
		CreateMenu (OtherPrefab);
	}
	
	public void NewsIconClick ()
	{
		// The information panel is parented to the UI camera instead of Parent and gets no slide
		// tween. Its Closed callback frees NowViewObject so another menu can open.
		if (NowViewObject == null) {
			
			KjSoundMaster.OpenMenu ();
			GameObject information = (GameObject)Instantiate (InformationPrefab);
			
			Common.PrefabController.SetParent(information,UICamera.mainCamera.gameObject);
			
			NowViewObject = information;
			
			InformationController controller = information.GetComponent<InformationController> ();
			
			controller.Closed = delegate {
				NowViewObject = null;
			};
		}
	}
	
	void MailIconClick ()
	{
		KjSoundMaster.Decide ();
		ScreenTransition.LoadLevel ("MailCheck");
	}
	
	public void DummyCollisionTap(){
		// Does nothing when no menu is open. Otherwise it hides the blocking panel and reverses
		// the menu's TweenPosition, which calls OnReverseFinished when it ends.
		if (NowViewObject != null) {
			DummyPanel.gameObject.SetActive(false);	
			KjSoundMaster.CloseMenu ();
			
			EventDelegate ed = new EventDelegate(this, "OnReverseFinished");
			NowViewObject.GetComponent<TweenPosition>().onFinished.Add(ed);
			
			NowViewObject.GetComponent<TweenPosition>().PlayReverse();
		}
	}
	
	/// <summary>
	/// Destroys the open menu and frees the slot for CreateMenu.
	/// </summary>
	void OnReverseFinished(){
		if (NowViewObject != null) {
			Destroy(NowViewObject);
			NowViewObject = null;
		}
	}
	
	/// <summary>
	/// Returns null when a menu is already open. The shop prefab is created but not slid in, not
	/// tracked in NowViewObject and gets no close wiring.
	/// </summary>
	GameObject CreateMenu (UnityEngine.Object prefab)
	{
		if (NowViewObject == null) {
			
			KjSoundMaster.OpenMenu ();
			
			GameObject menu = (GameObject)Instantiate (prefab);
			
			Common.PrefabController.SetParent (menu, Parent);
			
			UIPanel panel = Parent.GetComponent<UIPanel>();
			
			if(prefab != ShopPrefab)
			{
				BaseInitializer.Move(panel,menu,BaseInitializer.DockType.OutsideLeft);
				BaseInitializer.FadeMove(panel,menu,BaseInitializer.DockType.Left);
				
				CloseMenuButton closebutton = menu.GetComponentInChildren<CloseMenuButton>();
				if(closebutton != null)
				{
					// A message sender is added only when the close button lacks one, routing its
					// tap to DummyCollisionTap on this object.
					if(closebutton.GetComponent<UIButtonMessage>() == null)
					{
						UIButtonMessage bm = closebutton.gameObject.AddComponent<UIButtonMessage>();
						
						bm.target = gameObject;
						bm.functionName = "DummyCollisionTap";
					}
				}
				
				// DummyPanel is shown together with the menu; DummyCollisionTap hides it again.
				DummyPanel.gameObject.SetActive(true);
				
				
				NowViewObject = menu;
			}
			
			return menu;
		}
		return null;
	}

}
