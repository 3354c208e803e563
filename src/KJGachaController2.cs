/*
 * Runs the gacha selection scene. On Start it shows the busy panel, loads the owned-card list if
 * it has not been loaded, records the card count and requests the gacha list, turning each entry
 * into a BaseGacha. It then creates one GachaBase panel per offer and wires each panel's right
 * arrow to GachaInitializer for paging. It also serves the draw buttons: AlotOfUserCard and
 * NoMoney show the full-box and short-funds dialogs, which can open the shop. Its static
 * ResultCards and NowGachaType carry a draw's outcome to the movie scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Constants;

public class KJGachaController2 : MonoBehaviour 
{
	/// <summary>
	/// This snapshot is taken in IEInitialize. GachaButtonClick2.Confirm compares it with
	/// max_cards.
	/// </summary>
	public int UserCardCount;
	
	public GameObject GachaPrefab;
	public GameObject GachaParent;
	public UICamera GachaUICamera;

	private GachaInitializer initializer;
	private List<BaseGacha> GachaDatas = new List<BaseGacha>();
	public List<GameObject> GachaObjs = new List<GameObject>();

	public static BaseGacha.UseCostType NowGachaType;
	
	/// <summary>
	/// Because this is static, it outlives the scene. The purchase code replaces the list and
	/// GachaMovie2 reads it.
	/// </summary>
	public static List<BaseCard> ResultCards = new List<BaseCard>();
	public string PurchaseID { get; set; }

	void Start () 
	{
		StartCoroutine( InitializeData() );
	}
	
	/// <summary>
	/// Clears only the per-scene lists; the static fields are kept for the next scene.
	/// </summary>
	void OnDestroy()
	{
		initializer = null;
		GachaObjs.Clear();
		GachaDatas.Clear();
	}

	void Update () 
	{
	}

	IEnumerator InitializeData()
	{
		yield return StartCoroutine(IEInitialize());

		for ( int i = 0; i < GachaDatas.Count; i++ )
		{
			GameObject go = Instantiate( GachaPrefab ) as GameObject;
			Common.PrefabController.SetParent( go, GachaParent );
			// Offer i sits at x = 1280 + 1280·i, so the third offer is at 3840. SetPanel is called
			// only after every panel exists.
			go.transform.localPosition				= new Vector3(1280f+1280f*i, 0);
			go.GetComponent<GachaBase>().BaseGachaData	= GachaDatas[i];
			
			GachaObjs.Add( go );

			UIButtonMessage message = go.transform.FindChild("BackBG/TitleBar/RightArrow").GetComponent<UIButtonMessage>();
			message.target		= gameObject;
			// The arrow's message goes to this controller, so every panel's arrow ends up calling
			// ChangeCenterButtonClick here.
			message.functionName= "ChangeCenterButtonClick";
		}
		DebugHelper.Log(GachaDatas.Count);

		// FindObjectOfType returns null when no GachaInitializer is in the scene, and SetPanel
		// would then throw.
		initializer						= FindObjectOfType<GachaInitializer>();
		initializer.SetPanel();
	}

	IEnumerator IEInitialize()
	{
		CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
		// 所持カードリストの取得
		if( !KjUser.OwnCardInited )
		{
			yield return StartCoroutine(KjUser.GetUserCardListRoutine());
		}
		UserCardCount = KjUser.OwnCardCount;

		//ガチャのリストを取得する
		yield return Common.MonoSingleton<KjUser>.instance.StartCoroutine(
			KjUser.CallAPIRoutine(
				NorvaNoServerKJ.GetGachaList, 
				//無課金のみが引けるガチャIDを含めて、現在可能なガチャの情報（回数情報、ガチャ代金、回す回数制限など）を返却します。
				(string json) =>
				{ 
					DebugHelper.Log( "GetGachaList : " + json );

					Dictionary<string, object> result = Prime31.JsonExtensions.dictionaryFromJson(json);
					// A missing or false result leaves GachaDatas empty, so no panels are built.
					if( result.ContainsKey("result") && (bool)result["result"] )
					{
						List<object> entryArray = result["entry"] as List<object>;
						foreach( object entry in entryArray )
						{
							Dictionary<string, object> entryDict = entry as  Dictionary<string, object>;
							BaseGacha gacha = new BaseGacha(entryDict);
							GachaDatas.Add( gacha );
						}
					}

				}, 
				true
			)
		);

		CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
	}

	public void AlotOfUserCard()
	{
		// When isCardBoxExtension returns true, only an OK notice appears. Otherwise OK opens the
		// shop on the box-extension tab.
		if( KjUser.isCardBoxExtension() == true )
		{
			KjConfirmDialog Dlg =  KjConfirmDialog.Show( KjConfirmDialog.DialogMode.OK );
			Dlg.Title	= Localization.instance.Get("Common_Dialog_Title");
			Dlg.Content = Localization.instance.Get("Mail_FullCard");
			// 「所持カード数が上限に達しているためガチャを引くことができません。不要なカードを解体してください。」
		}
		else
		{
			KjConfirmDialog Dlg =  KjConfirmDialog.Show( KjConfirmDialog.DialogMode.OKCancel );
			Dlg.Title	= Localization.instance.Get("Common_Dialog_Title");
			Dlg.Content = Localization.instance.Get("Mail_FullCard2");
			// 「所持カード数が上限に達しているためガチャを引くことができません。カードボックスを拡張してください。」
			Dlg.Confirmd = Yes;
		}
	}

	void Yes()
	{
		ShopController.CreateShop(UICamera.mainCamera.gameObject, TabMode.CARDBOX_EXTENSION, new Vector3(0,0));
	}

	void No()
	{
	}

	public void NoMoney( BaseGacha.UseCostType type )
	{
		// Hides the busy overlay before the dialog is shown.
		CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
		
		KjConfirmDialog dlg = KjConfirmDialog.Show( KjConfirmDialog.DialogMode.OKCancel );
		dlg.Title	= Localization.instance.Get("Common_Dialog_Title");
		switch( type )
		{
			case BaseGacha.UseCostType.Crystal:
				dlg.Content	= Localization.instance.Get("short_Crystal");
				break;
			case BaseGacha.UseCostType.Gold:
				dlg.Content	= Localization.instance.Get("SHOP_GOLD_BUY_MESSAGE");
				break;
			case BaseGacha.UseCostType.Glass:
				dlg.Content	= Localization.instance.Get("CardOpen_short_Loupe");
				break;
		}
		// The lambda captures type, so OK opens the shop tab matching the missing currency.
		dlg.Confirmd = () => { ConfirmYes(type); };
	}
	void ConfirmYes( BaseGacha.UseCostType type )
	{
		switch( type )
		{
			case BaseGacha.UseCostType.Crystal:
				ShopController.CreateShop(UICamera.mainCamera.gameObject, 1, new Vector3(0,0));
				break;
			case BaseGacha.UseCostType.Gold:
				ShopController.CreateShop(UICamera.mainCamera.gameObject, 2, new Vector3(0,0));
				break;
			case BaseGacha.UseCostType.Glass:
				ShopController.CreateShop(UICamera.mainCamera.gameObject, 3, new Vector3(0,0));
				break;
		}
	}

	void ChangeCenterButtonClick()
	{
		initializer.NextPanel();
	}
}
