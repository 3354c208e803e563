/*
 * Manages three overlays, all instantiated from one prefab and parented under this object with
 * their Dim sprite at 0.8 alpha. Each is held in its own field, and a null field means that dialog
 * is closed. An alert keeps its OK button, wired back to OnAlertOKClick, and passes its message as
 * a UILocalize key. Message and progress dialogs hide the button, reuse an open instance and set
 * their label from Localization.instance. Update spins the progress dialog's Indicator while it is
 * open, and callers poll IsDoneAlert to learn when an alert was dismissed.
 */
using UnityEngine;

/// <summary>
/// Shows alert, message and progress dialogs, all built from the NxDialogAlert prefab. Opening a
/// message or progress dialog closes the other two, and opening an alert closes the message and
/// progress dialogs and an earlier alert.
/// </summary>
public class NxDialog : MonoBehaviour
{
	/// <summary>
	/// Degrees added per frame; at 6, a full turn takes 60 frames.
	/// </summary>
	private const int INDICATOR_STEP = 6;	//インジケータの回転速度を指定
    private const float dimAlpha = 0.8f;	//黒い幕のアルファ値

	private int delta = 0;

	private GameObject alert = null;
	private GameObject msgDlg = null;
	private GameObject progressDlg = null;


	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Nothing to animate while no progress dialog is open.
		if( null == progressDlg ) return;

		UnityEngine.Transform indicator = progressDlg.transform.FindChild( "Indicator" );
		if( indicator.gameObject.activeSelf ) {
			Vector3 rot = indicator.rotation.eulerAngles;
			rot.z += INDICATOR_STEP;
			// Reset only when strictly above 360. Because eulerAngles reads back within 0 to 360,
			// z does not grow across frames.
			if( rot.z > 360 ) rot.z = 0;
			indicator.rotation = UnityEngine.Quaternion.Euler( rot );
		}
	}

	/// <summary>
	/// 警告ダイアログ
	/// </summary>
	/// <param name="message">メッセージ.</param>
	public void Alert( string message ) {
		// An earlier alert is destroyed rather than reused, so each alert gets a fresh instance
		// and fresh button wiring.
		if( alert != null ) OnAlertOKClick();
		if( msgDlg != null ) CloseMessageDialog();
		if( progressDlg != null ) CloseProgressDialog();

		//警告ダイアログオブジェクトの生成
		alert = (GameObject)(Instantiate(
			        UnityEngine.Resources.Load("Prefabs/NxCommon/NxDialogAlert"),
			        UnityEngine.Vector3.zero,
			        UnityEngine.Quaternion.identity));
		// Parenting first and then resetting scale and local position centres the dialog under
		// this object at unit scale.
		alert.transform.parent = transform;
		alert.transform.localScale = UnityEngine.Vector3.one;
		alert.transform.localPosition = UnityEngine.Vector3.zero;

		//メッセージの設定
		UILocalize loc = alert.transform.FindChild( "Message" ).GetComponent<UILocalize>();
		// The message is a localization key that UILocalize resolves, not display text.
		loc.key = message;

		//イベントメッセージの設定
		UIButtonMessage message_script = alert.transform.FindChild( "Button" ).GetComponent<UIButtonMessage>();
		// The button sends OnAlertOKClick to this object, which destroys the alert and makes
		// IsDoneAlert return true.
		message_script.target = gameObject;
		message_script.functionName = "OnAlertOKClick";

		//黒い幕のアルファ値を更新
		UISprite dim = alert.transform.FindChild( "Dim" ).GetComponent<UISprite>();
		dim.alpha = dimAlpha;
	}
	//警告ダイアログ終了判定
	public bool IsDoneAlert() {
		if( alert==null ) return true;
		return false;
	}
	//警告ダイアログのＯＫボタン押下
	void OnAlertOKClick() {
		//オブジェクトを破棄する
		UnityEngine.Object.Destroy( alert );
		alert = null;
	}

	/// <summary>
	/// メッセージダイアログ
	/// </summary>
	/// <param name="message">メッセージ.</param>
	public void MessageDialog( string message ) {
		if( alert != null ) OnAlertOKClick();
		if( progressDlg != null ) CloseProgressDialog();
		
		// An open message dialog is kept, and only its text and dim are updated.
		if( msgDlg == null ) {
			//警告ダイアログオブジェクトの生成
			msgDlg = (GameObject)(Instantiate(
				UnityEngine.Resources.Load("Prefabs/NxCommon/NxDialogAlert"),
				UnityEngine.Vector3.zero,
				UnityEngine.Quaternion.identity));
			msgDlg.transform.parent = transform;
			msgDlg.transform.localScale = UnityEngine.Vector3.one;
			msgDlg.transform.localPosition = UnityEngine.Vector3.zero;
			
			//ボタンを非表示にする
			UnityEngine.Transform button = msgDlg.transform.FindChild( "Button" );
			button.gameObject.SetActive( false );
		}
		
		//メッセージの設定
		string localStr = Localization.instance.Get( message );
		UILabel label = msgDlg.transform.FindChild( "Message" ).GetComponent<UILabel>();
		label.text = localStr;

		//黒い幕のアルファ値を更新
		UISprite dim = msgDlg.transform.FindChild( "Dim" ).GetComponent<UISprite>();
		dim.alpha = dimAlpha;
	}
	/// <summary>
	/// メッセージダイアログの終了
	/// </summary>
	public void CloseMessageDialog() {
		if( msgDlg != null ) {
			UnityEngine.Object.Destroy( msgDlg );
			msgDlg = null;
		}
	}

	/// <summary>
	/// プログレスダイアログ
	/// </summary>
	/// <param name="message">メッセージ.</param>
	public void ProgressDialog( string message ) {
		if( alert != null ) OnAlertOKClick();
		if( msgDlg != null ) CloseMessageDialog();
		
		if( progressDlg == null ) {
			//警告ダイアログオブジェクトの生成
			progressDlg = (GameObject)(Instantiate(
				UnityEngine.Resources.Load("Prefabs/NxCommon/NxDialogAlert"),
				UnityEngine.Vector3.zero,
				UnityEngine.Quaternion.identity));
			progressDlg.transform.parent = transform;
			progressDlg.transform.localScale = UnityEngine.Vector3.one;
			// Placed at local z -10, while the other dialogs sit at 0.
			progressDlg.transform.localPosition = new Vector3( 0, 0, -10 );
			
			//ボタンを非表示にする
			UnityEngine.Transform button = progressDlg.transform.FindChild( "Button" );
			button.gameObject.SetActive( false );
		}

		//メッセージの設定
		string localStr = Localization.instance.Get( message );
		UILabel label = progressDlg.transform.FindChild( "Message" ).GetComponent<UILabel>();
		label.text = localStr;

		//インジケータの表示
		UnityEngine.Transform indicator = progressDlg.transform.FindChild( "Indicator" );
		// Switched on every time so that Update rotates it.
		indicator.gameObject.SetActive( true );

		//黒い幕のアルファ値を更新
		UISprite dim = progressDlg.transform.FindChild( "Dim" ).GetComponent<UISprite>();
		dim.alpha = dimAlpha;
	}
	/// <summary>
	/// Does nothing when no progress dialog is open.
	/// </summary>
	public void CloseProgressDialog() {
		if( progressDlg != null ) {
			UnityEngine.Object.Destroy( progressDlg );
			progressDlg = null;
		}
	}
}
