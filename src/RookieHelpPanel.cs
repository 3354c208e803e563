using UnityEngine;
using System.Collections;
/// <summary>
/// Paged help dialog; page ids are 1-based and loaded as TextureFolder + TexturePref + id.
/// </summary>
public class RookieHelpPanel : BaseDialog {

	// The help of a scene, by its number of pages.
	public enum Scenes {
		CardOpen = 1,
	}

	// The help of a card screen, by its number of pages: fuse, then evolve.
	public enum HelpType {
		FUSE_EVOLVE = 2,
	}

	public UITexture	TipTexture;

	public UISprite		PrevButton;
	public UISprite		NextButton;
	public UISprite 	CloseButton;

	public string 		TextureFolder = "RookieHelp/";
	public string 		TexturePref = string.Empty;
	string				prefix = "RookieHelp_";

	public int			MaxPageCount = 1;
	
	int					currentid = 1;

	void Awake() {
		Refresh();
	}

	void ToNext() {
		currentid ++;
		Refresh();
	}

	void ToPrev() {
		currentid --;
		Refresh();
	}

	/// <summary>
	/// The buttons shown keep currentid within 1..MaxPageCount; Close appears only on the last page
	/// or a single page.
	/// </summary>
	void Refresh() {
		//	current id close button;
		if(MaxPageCount == 1){
			PrevButton.gameObject.SetActive(false);
			NextButton.gameObject.SetActive(false);
			CloseButton.gameObject.SetActive(true);
		}else if(currentid == 1){
			PrevButton.gameObject.SetActive(false);
			NextButton.gameObject.SetActive(true);
			CloseButton.gameObject.SetActive(false);
		}else if(currentid == MaxPageCount){
			PrevButton.gameObject.SetActive(true);
			NextButton.gameObject.SetActive(false);
			CloseButton.gameObject.SetActive(true);
		}else{
			PrevButton.gameObject.SetActive(true);
			NextButton.gameObject.SetActive(true);
			CloseButton.gameObject.SetActive(false);
		}
		// Title key example: prefix "RookieHelp_", pref "Fuse", page 2 gives "RookieHelp_Fuse2".
		TitleLabel.text = Localization.instance.Get(prefix + TexturePref + currentid);
		TipTexture.mainTexture = AssetLoader.LoadAsset<Texture>(TextureFolder + TexturePref + currentid, true);
	}

	/// <summary>
	/// Starts again at page 1 with the new count and prefix, also when Awake has already run.
	/// </summary>
	public void Show(int count, string pref) {
		MaxPageCount = count;
		TexturePref = pref;
		currentid = 1;

		this.gameObject.SetActive (true);
		Refresh();
		StartCoroutine (ShowRookieHelpRoutine ()); 
	}

	public IEnumerator ShowRookieHelpRoutine(){
		DebugHelper.Log ("ShowRookieHelpRoutine"); 

		CommunicatingPanel.SetPanelActive (false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);

		// Callers can yield on this routine to wait until the dialog is hidden.
		while (this.gameObject.activeSelf) {
			yield return new WaitForEndOfFrame ();
		}
	}
}
