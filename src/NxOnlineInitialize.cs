/*
 * Drives the online start-up sequence of a title screen as a per-frame state machine. Update
 * advances the shared status field one step per frame. Abstract hooks, implemented by a subclass,
 * open dialogs and report button presses. Coroutines started from Update make each network request
 * and set status to the next step when the reply arrives. The normal path runs through
 * tap-to-start, EULA, the nickname or transfer choice, secure ticket, game-server login, version
 * check, user info, notices, asset-bundle download and game start. Confirmation dialogs receive
 * next and back statuses so the subclass can resume the machine, and a PlayerPrefs flag marks an
 * unfinished account transfer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

/// <summary>
/// Some waiting states (EULA, EnteringNickname, WaitingForTransferCode, DisplayingInformation,
/// DownloadingAssetBundle) are left only when code outside this class writes the protected status
/// field, so subclasses must change status from their dialog handlers.
/// </summary>
public abstract class NxOnlineInitialize : MonoBehaviour {

	// ダミーnickname:TransferingNickname　移行実行時に残った場合、この値でチェック
	private const string TransferingNickname = "dummy@#$%";
	// 引継ぎボタン押下時に1をセット、未押下の場合0、アプリ起動時に0にクリア、移行実行時に0のはずだがチェック
	private const string IsTransferingMode = "IsTransferingMode";
	
	// ニックネームの桁数
	protected const int NicknameLength = 10;
	// 引継コードの桁数
	protected const int TransferCodeLength = 16;

	// 状態
	protected Status status = Status.Inital;
	// ログ用状態
	protected Status lastStatus = Status.Null;
	
	// ニックネーム
	protected string specifiedNickname;
	// 移行コード
	protected string specifiedTransferCode; 
	// 次のstatus
	protected Status nextStatus; 
	// 戻りstatus
	protected Status backStatus;
	//  言語
	protected Language currentLanguage;

	/// <summary>
	/// Components fetched from the same GameObject in Awake; Update and the coroutines use them
	/// without null checks, so they must be present.
	/// </summary>
	private NxOnline nxOnline;

	private NorvaNoServer norvaNoServer;
	private NxAPIServer nxAPIServer;	

	/// <summary>
	/// Optional debug labels looked up by GameObject name; they stay null when the scene lacks
	/// them, which is why every write to them is guarded.
	/// </summary>
	private UILabel secureTicketLabel;
	private UILabel sessionIdLabel;

	/// <summary>
	/// Notice texts filled by accessInfo; currentInformation is the index of the next one
	/// DisplayInformation will show.
	/// </summary>
	private List<string> information;
	private int currentInformation;
	
	/// <summary>
	/// Frames left before the network-error dialog may reopen; reset to zero whenever the network
	/// is reachable.
	/// </summary>
	private int delayCount = 0;
	
	/// <summary>
	/// DoGetInformation sends "jp" for Japanese and "en" for any other value.
	/// </summary>
	protected enum Language
	{
		Japanese = 0,
		English  = 1,
	}
	
	// セレクト項目
	protected enum SelectionMenuItem
	{
		NoSelection = 0,
		GameStart = 1,
		UserTransfer = 2,
	}
	
	// 状態
	public enum Status
	{
	    /// <summary>
	    /// Terminal state: Update only keeps closing dialogs every frame.
	    /// </summary>
	    Null,
	    Inital,
		WaitForTapStart,
		WaitingForTapStart,
	    TapStartClicked,
		EULA,
		AgreedEULA,
		DisagreedEULA,
		SelectionDialog,
		WaitingForSelect,
		SelectionClicked,
		EnterNickname,
		EnteringNickname,
		ConfirmNickname,
		ErrorEmptyNickname,
		
		GetSecureTicket,
		GettingSecureTicket,

		InvalidNickname,

		LoginAPIServer,
		LogginInAPIServer,
		LoginGameServer,
		LoggingIn,
		
		GetVersionInfo,
		GettingVersionInfo,
		ErrorNeedToUpdate,
		JumpToStore,
		WaitingForResume,
		GetUserInfo,
		GettingUserInfo,
		GetInformation,
		GettingInformation,
		DisplayInformation,
		DisplayingInformation,
		DownloadAssetBundle,
		DownloadingAssetBundle,
		DownloadErrorAssetBundle,
		
		TransferCodeDialogOpen,
		WaitingForTransferCode,
		ConfirmTransferCode,
		TransferUser,
		TransferingUser,
		ErrorEmptyTransferCode,
		InvalidTransferCode,
		TransferCodeCanceled,
		Restart,
		ErrorUnregisteredDevice,
		
		GameStart,
	}

	// Dialog表示
	protected abstract void DialogClose();
	// 警告ダイアログ
	protected abstract void ConfirmationDialogOpen(string msg, Status next, Status back);
	/// <summary>
	/// Second message slot carries a value shown alongside the message key, such as the entered
	/// nickname or transfer code.
	/// </summary>
	protected abstract void ConfirmationDialogOpen(string msg1, string msg2, Status next, Status back);
	/// <summary>
	/// Lets isNetworkReachable avoid opening the network error on top of a dialog that is already
	/// up.
	/// </summary>
	protected abstract bool IsConfirmationDialog();
	// 利用規約・同意ダイアログ
	protected abstract void EULADialogOpen();
	// 通信中ダイアログ
	protected abstract void ProgressDialogOpen(string msg);
	// 警告ダイアログ　OKボタン押下
	protected abstract void ConfirmationConfirmButtonClicked();
	// 警告ダイアログ　閉じるボタン押下
	protected abstract void ConfirmationCloseButtonClicked();

	// タイトル　Tapを開始ボタン押下待ち
	protected abstract void WaitForTapStart();
	protected abstract bool IsTapStartClicked();

	// 約款ダイアログ　同意ボタン押下
	protected abstract void EulaAgreeClicked();
	// 約款ダイアログ　拒否ボタン押下
	protected abstract void EulaDisagreeClicked();

	// 選択ダイアログ
	protected abstract void SelectionDialogOpen();
	/// <summary>
	/// Polled every frame in WaitingForSelect; NoSelection leaves the machine waiting.
	/// </summary>
	protected abstract SelectionMenuItem GetSelectionMenu();

	// ニックネーム入力ダイアログ
	protected abstract void NicknameDialogOpen();
	// ニックネーム入力ダイアログ　確定ボタン押下
	protected abstract void NicknameConfirmClicked();

	// お知らせダイアログ
	protected abstract void InformationDialogOpen(string info, Status next);
	// お知らせダイアログ　閉じる
	protected abstract void InformationCloseClicked();
	
	// ユーザー特定化
	protected abstract bool IsAgreedEULA();

	// AssetBundleダウンロード
	protected abstract IEnumerator DoAssetBundleDownload();

	// 移行コード入力ダイアログ
	protected abstract void TransferCodeDialogOpen();
	// 移行コード入力ダイアログ　確定ボタン押下
	protected abstract void TransferCodeConfirmClicked();

	// ゲーム開始
	protected abstract void GameStart();
	
	/// <summary>
	/// awaks イベント
	/// </summary>	
	protected virtual void Awake() {
		// AgreedEULA on non-mobile platforms reads this static flag to choose between requesting a
		// ticket and stopping at Null.
		NxWWW.OnlineInitializeEnabled = true;
		nxOnline = GetComponent<NxOnline>();
		norvaNoServer = GetComponent<NorvaNoServer>();
		nxAPIServer = GetComponent<NxAPIServer>();
		
		// GameObject.Find returns null for a missing or inactive object, hence the check before
		// GetComponent.
		GameObject secureTicketObject = GameObject.Find("SecureTicket");
		if (secureTicketObject != null)
		{
			secureTicketLabel = secureTicketObject.GetComponent<UILabel>();
		}

		GameObject sessionIdObject = GameObject.Find("SessionID");
		if (sessionIdObject != null)
		{
			sessionIdLabel = sessionIdObject.GetComponent<UILabel>();
		}
	}

	/// <summary>
	/// start イベント
	/// </summary>	
	protected virtual IEnumerator Start() {
		
		Debug.Log("NxOnlineInitialize: Start()");
		// 状態初期化
		status = Status.Inital;
		// Starting from Null makes the first Update see a change and log the initial status.
		lastStatus = Status.Null;
		
		// NxOnlineのイベント登録
		NxOnline.getSecureTicketEvent += gotSecureTicket;
		
		// Clears whatever dialog the scene opened with before the first Update runs.
		DialogClose();

		yield break;
	}

	/// <summary>
	/// The ticket event is static, so without this the destroyed instance would still be called
	/// after Restart reloads the scene.
	/// </summary>
	void OnDestroy() {
		NxOnline.getSecureTicketEvent -= gotSecureTicket;
	}

	/// <summary>
	/// Networkチェック
	/// </summary>	
	private bool isNetworkReachable() {

		// Called every frame from states that need the network; on success it also closes any open
		// dialog, including a previous network error.
		if (nxOnline.IsNetworkReachable()) {
			Debug.Log("isNetworkReachable() = true");
			delayCount = 0;
			DialogClose();
			return true;
		}
		
		Debug.Log("isNetworkReachable() = false");

		// While no confirmation is shown, the error opens once and then waits out delayCount
		// frames. Example: with ConfirmDelayCount N, after the user closes it, N unreachable
		// frames count down to 0 and it reopens on the next frame.
		if (!IsConfirmationDialog())
		{
			if (delayCount <= 0) {
				// Next and back are both the current status, so either button retries the same
				// state.
				ConfirmationDialogOpen("Error_NetworkConnection", status, status);
				delayCount = NxOnlineConstants.ConfirmDelayCount;
			} else {
				delayCount--;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Update イベント
	/// </summary>	
	protected virtual void Update() {
		// Logs only on change so a waiting state does not flood the log.
		if (status != lastStatus) {
			Debug.Log("@@@ status=" + status);
		}
		lastStatus = status;

		switch(status) {
	  		case Status.Inital:
				status = Status.WaitForTapStart;
				break;
			
			// タイトル　TapToStart待ち表示要求
			case Status.WaitForTapStart:
				WaitForTapStart();
				status = Status.WaitingForTapStart;
				break;
			
			// 　TapToStart待ち
			case Status.WaitingForTapStart:
				if(IsTapStartClicked()){
					status = Status.TapStartClicked;
				}
				break;
			
			// 　TapToStart押下
			case Status.TapStartClicked:
				// A user who already agreed skips the EULA dialog entirely.
				if(!IsAgreedEULA()){
					status = Status.EULA;
				} else {
					status = Status.AgreedEULA;
				}
				break;
			
			// 　利用規約ダイアログ表示
			case Status.EULA:
					// Called every frame while status stays EULA; the agree and disagree handlers
					// must change status.
					EULADialogOpen();
				break;


			// 　約款に同意した
			case Status.AgreedEULA:
				// Android,iOS
				if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android ) {
					// 引継ぎ未押下の場合はPlayerPrefsはクリアされている
					// 引継ぎモードフラグが立っていた場合はクリア
					if(PlayerPrefs.GetInt(IsTransferingMode,0) == 1){
						// The flag is still 1 only if a transfer began and never finished, so the
						// partially replaced user info is cleared first.
						nxOnline.ClearUserInfo();
						PlayerPrefs.SetInt(IsTransferingMode,0);
						PlayerPrefs.Save();
					}
					// UserInfoが存在したら
					if(nxOnline.UserIdPassExists()){
						// A returning user logs in with the stored id and password, so no nickname
						// is sent.
						specifiedNickname = string.Empty;
						status = Status.GetSecureTicket;
					} else {
						status = Status.SelectionDialog;
					}
				} else {
					// Non-mobile platforms skip the selection and stored-user checks and go
					// straight to the ticket request unless the static flag is off.
					if (NxWWW.OnlineInitializeEnabled) {
						status = Status.GetSecureTicket;
					} else {
						status = Status.Null;
					}

				// A subclass can route non-mobile platforms to the selection dialog by overriding
				// IsNicknameTest.
				if (IsNicknameTest())
					status = Status.SelectionDialog;

				}
				
				break;
				
			// 　同項メニュー選択ダイアログ
			case Status.SelectionDialog:
					SelectionDialogOpen();
					status = Status.WaitingForSelect;
				break;
			
			// 　メニュー選択待ち
			case Status.WaitingForSelect:
				// NoSelection matches no case, so status stays WaitingForSelect until a choice is
				// made.
				switch(GetSelectionMenu())
				{
	  			case SelectionMenuItem.GameStart:
					status = Status.EnterNickname;
					break;
	  			case SelectionMenuItem.UserTransfer:
					// Transfer still goes through the ticket and game-server login with the
					// sentinel nickname; only after login does it open the transfer-code dialog.
					specifiedNickname = TransferingNickname;
					status = Status.GetSecureTicket;
					break;
				}
				break;
			
			// 　ニックネーム入力
			case Status.EnterNickname:
				// A non-null UseDefaultNickname result bypasses the nickname dialog and the
				// confirmation step.
				string def = UseDefaultNickname();
				if (def == null)
				{
					NicknameDialogOpen();
					status = Status.EnteringNickname;
				}
				else
				{
					Debug.Log("Use default nickname: " + def);
					specifiedNickname = def;
					status = Status.GetSecureTicket;
				}
				break;
				
			// 　ニックネーム入力
			case Status.EnteringNickname:
				break;
			
			// 　ニックネーム確認
			case Status.ConfirmNickname:
					DialogClose();
					// Reopened on every frame that status stays ConfirmNickname; the buttons lead
					// to GetSecureTicket to accept or EnterNickname to re-enter.
					ConfirmationDialogOpen("Msg_ConfirmNickname", specifiedNickname, Status.GetSecureTicket, Status.EnterNickname);
				break;

			// 　ニックネームが不正
			case Status.ErrorEmptyNickname:
					DialogClose();
					ConfirmationDialogOpen("Error_InputNickname", Status.EnterNickname, Status.EnterNickname);
				break;

			// 　SecureTicket要求
			case Status.GetSecureTicket:
				// On other platforms this state does nothing, so the machine stays here.
				if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android ){
					if(isNetworkReachable()){
						ProgressDialogOpen("NowCommunications");
						status = Status.GettingSecureTicket;
						// Status is set before the call so that a callback raised during the call
						// is not overwritten by this assignment.
						nxOnline.GetSecureTicket(specifiedNickname);
						
					}
				} else {
					// エディタはフリーパス
				}				
				break;
			
			// 　SececuteTicket通知受信middle
			case Status.GettingSecureTicket:
				break;

			case Status.LoginAPIServer:
				// Each Do coroutine sets status to its in-progress value before its first yield,
				// so the next frame does not start a second request.
				StartCoroutine(DoAPIServerLogin());
				break;

			// 　API server login
			case Status.LogginInAPIServer:
				break;
			
			// 　Game server login
			case Status.LoginGameServer:
				StartCoroutine(DoGameServerLogin());
				break;
			case Status.LoggingIn:
				break;
			case Status.GetVersionInfo:
				StartCoroutine(DoGetVersionInfo());
				break;
			case Status.GettingVersionInfo:
				break;

			case Status.ErrorNeedToUpdate:
				// The message key depends on the platform; both buttons lead to JumpToStore.
				string msg = (Application.platform == RuntimePlatform.IPhonePlayer) ? "Error_NeedToUpdate_iTunes" : "Error_NeedToUpdate_Google";
				ConfirmationDialogOpen(Localization.instance.Get(msg), Status.JumpToStore, Status.JumpToStore);
				break;
			case Status.JumpToStore:
				// Status is changed before the store opens, so OnApplicationPause finds
				// WaitingForResume when the app comes back and shows the update error again.
				status = Status.WaitingForResume;
				if (Application.platform == RuntimePlatform.IPhonePlayer) {
					Application.OpenURL(NxOnlineConstants.iTunesURL);
				} else if (Application.platform == RuntimePlatform.Android) {
					Application.OpenURL(NxOnlineConstants.GooglePlayURL);
				}
				break;
			
			// signal待ち
			case Status.WaitingForResume:
				break;
			
			// 　同意後プレイヤー情報要求
			case Status.GetUserInfo:
				StartCoroutine(DoGetUserInfo());
				break;
			case Status.GettingUserInfo:
				break;
			
			// 　お知らせ情報要求
			case Status.GetInformation:
				// SkipInformationDialog lets a subclass go straight to the download.
				if(!SkipInformationDialog()){
				StartCoroutine(DoGetInformation());
				} else {
					status = Status.DownloadAssetBundle;
				}
				break;
			
			// 　お知らせ情報要求middle
			case Status.GettingInformation:
				break;
			
			// 　お知らせダイアログ表示
			case Status.DisplayInformation:
				// Example with three notices: indexes 0 and 1 open with DisplayInformation as
				// next, index 2 opens with DownloadAssetBundle, and currentInformation ends at 3.
				DialogClose();
				Debug.Log("information.Count=" + information.Count + "  currentInformation=" + currentInformation);
				if(currentInformation < information.Count - 1){
						InformationDialogOpen(information[currentInformation], Status.DisplayInformation);
					} else {
						InformationDialogOpen(information[currentInformation], Status.DownloadAssetBundle);					
					}
				currentInformation++;
				status = Status.DisplayingInformation;
				break;

			// 　AssetBundleダウンロード
			case Status.DownloadAssetBundle:
				if(isNetworkReachable()){
					ProgressDialogOpen("NowCommunications");
					status = Status.DownloadingAssetBundle;
					// The subclass download coroutine is expected to set status when it finishes;
					// this class never leaves DownloadingAssetBundle itself.
					StartCoroutine(DoAssetBundleDownload());
				}
				break;

			case Status.TransferCodeDialogOpen: 
				// The flag is saved before the dialog opens, so if the app stops mid-transfer the
				// next AgreedEULA clears the user info.
				PlayerPrefs.SetInt(IsTransferingMode,1);
				PlayerPrefs.Save();
				TransferCodeDialogOpen();
				status = Status.WaitingForTransferCode;
				break;
			case Status.WaitingForTransferCode:
				break;
			case Status.ConfirmTransferCode:
					DialogClose();
					ConfirmationDialogOpen("Msg_TransferCode", specifiedTransferCode, Status.TransferUser, Status.TransferCodeDialogOpen);
				break;
			case Status.ErrorEmptyTransferCode:
				DialogClose();
				ConfirmationDialogOpen("Error_TransferCode", Status.TransferCodeDialogOpen, Status.TransferCodeDialogOpen);
				break;
			case Status.TransferUser:
				StartCoroutine(DoTransferUser());
				break;
			case Status.TransferingUser:
				break;

			case Status.InvalidTransferCode:
				DialogClose();
				ConfirmationDialogOpen("Error_InvalidTransferCode", Status.TransferCodeDialogOpen, Status.TransferCodeDialogOpen);
				break;

			case Status.TransferCodeCanceled:
				// Cancelling clears the flag and the stored user before the title scene reloads,
				// so the next run starts as a new user.
				PlayerPrefs.SetInt(IsTransferingMode,0);
				PlayerPrefs.Save();
				nxOnline.ClearUserInfo();
				
				status = Status.Restart;
				break;
				
			case Status.Restart:
					// Reloading the scene creates a fresh instance that starts again from Inital.
					Application.LoadLevel("KJ_Title");
				break;

			case Status.GameStart:
				DialogClose();
				// Game start waits here, retrying each frame, until the network is reachable; Null
				// afterwards stops the machine.
				if(isNetworkReachable()){
					GameStart();
					status = Status.Null;
				}
				break;
			
			case Status.Null:
				DialogClose();
				break;
		}
		
	}
	
	// NxOnlineのイベント処理
	private void gotSecureTicket(string st, string error) {
		// Runs from the NxOnline event; the handling is done in a coroutine started on this
		// component.
		Debug.Log("gotSecureTicket: " + (st != null ? "received" : "null") + " / " + error);
		StartCoroutine(_gotSecureTicket(st, error));
	}
	
	private IEnumerator _gotSecureTicket(string st, string error)
	{
		// On success the ticket goes into the static NxWWW field and the flow jumps to game-server
		// login, bypassing LoginAPIServer.
		if (st != null) {
			if(secureTicketLabel != null){
				secureTicketLabel.text = "SecureTicket:" + st;
			}
			NxWWW.secureTicket = st;

			status = Status.LoginGameServer;

			yield break;
		}

		// Invalid nickname and user-creation errors send the user back to nickname entry, and the
		// invalid case also shows the nickname; any other error is shown as Error_Network and
		// retries the ticket request.
		string msg = error;
		string msg2 = null;
		Status next = Status.Null;
		if (msg == "Error_InvalidNickname") {
			// 異常なニックネーム
			next = Status.EnterNickname;
			msg2 = specifiedNickname;
		} else if (msg == "Error_CannotCreateUser") {
			// エラー
			next = Status.EnterNickname;
		} else {
			// その他エラー（ネットワーク障害）
			next = Status.GetSecureTicket;
			msg = "Error_Network";
		}
		DialogClose();
		if (msg2 == null)
			ConfirmationDialogOpen(msg, next, next);
		else
			ConfirmationDialogOpen(msg, msg2, next, next);
	}

	/// <summary>
	/// Requests the ticket from the API server with the given data; only a reply without error and
	/// with an "st" key sets the ticket and moves to LoginGameServer, otherwise status stays
	/// GettingSecureTicket.
	/// </summary>
	private IEnumerator DoGetSecureTicketOnEditor(string encryptedData)
	{
		status = Status.GettingSecureTicket;
		ProgressDialogOpen("NowCommunications");

		WWW www = nxAPIServer.GetSecureTicketFromAPIServer(encryptedData);
		yield return www;
		
		Debug.Log("DoGetSecureTicketOnEditor(): www.text.Length=" + (www.text != null ? www.text.Length : 0));
		Debug.Log("www.error=" + www.error);
		
		if (www.error == null) {
			Dictionary<string,object> dict = www.text.dictionaryFromJson();
			foreach( var kvp in dict ) {
				Debug.Log("    " + kvp.Key);
				if (kvp.Key == "st") {
					var st = kvp.Value as string;
					Debug.Log("st received");
					
					NxWWW.secureTicket = st;
					if(secureTicketLabel != null){
						secureTicketLabel.text = "SecureTicket:" + st;
					}
					
					status = Status.LoginGameServer;
				}
			}
		}
	}
	
	/// <summary>
	/// Default is to show notices; subclasses override to skip them.
	/// </summary>
	protected virtual bool SkipInformationDialog()
	{
		return false;
	}

	/// <summary>
	/// Null means ask the user; any other value is used as the nickname without a dialog.
	/// </summary>
	protected virtual string UseDefaultNickname()
	{
		return null;
	}
	
	/// <summary>
	/// Only consulted on non-mobile platforms in AgreedEULA.
	/// </summary>
	protected virtual bool IsNicknameTest()
	{
		return false;
	}
	
	/// <summary>
	/// 文字列から絵文字キャラクターのみ削除
	/// </summary>
	/// <param name="original">元の文字列</param>
	/// <returns>絵文字削除済み文字列</returns>
	protected string DeleteEmoji(string original)
	{
	    // Table of single-code-unit symbols removed from the input; characters outside the Basic
	    // Multilingual Plane are handled by the surrogate check instead.
	    char[] EMOJI_CHARS = new char[]{
	        '⌚', '⌛', '⏰', '⏳', '☀', '☁', '☎', '☔', '☕', '☝',
	        '☺', '♨', '⚓', '⚠', '⚡', '⚽', '⚾', '⛄', '⛅', '⛪',
	        '⛲', '⛵', '⛳', '⛺', '⛽', '✂', '✉', '✏', '✒', '✈',
	        '✊', '✋', '✌', '✨', '❄', '❤', '⬆', '⬇', '⬅', '➡',
	        '↗', '↖', '↘', '↙', '↔', '↕', '◀', '▶', '↩', '↪',
	        'ℹ', '⏪', '⏩', '⏫', '⏬', '⤵', '⤴', '♿', 'Ⓜ', '㊙',
	        '㊗', '⛔', '✳', '❇', '❎', '✅', '✴', '➿', '♻', '♈',
	        '♉', '♊', '♋', '♌', '♍', '♎', '♏', '♐', '♑', '♒',
	        '♓', '⛎', '©', '®', '™', '❌', '‼', '⁉', '❗', '❓',
	        '❕', '❔', '⭕', '✖', '➕', '➖', '➗', '♠', '♥', '♣',
	        '♦', '✔', '☑', '➰', '〰', '〽', '◼', '◻', '◾', '◽',
	        '▪', '▫', '⚫', '⚪', '⬜', '⬛', '⭐'
	    };

		string utf = string.Empty;

	    // Works on UTF-16 code units, so a character made of two units is seen as a pair.
	    char[] chars = original.ToCharArray();
	    string ret = string.Empty;
	    for (int i = 0; i < chars.Length; i++)
	    {
			utf += ((int)chars[i]).ToString("x2") + " ";

			// A high surrogate (0xD800–0xDBFF) skips itself and the next unit, dropping every
			// supplementary-plane character. Example: "A", a surrogate pair, "B" gives "AB".
			int ch = (int)chars[i];
			// サロゲート文字判定
			if (0xD800 <= ch && ch <= 0xDBFF) {
				int ch1 = (int)chars[i + 1];
				Debug.Log("skip " + ch.ToString("x2") + "-" + ch1.ToString("x2"));
				i = i + 1;
				continue;
			}
			
			// iPhone5s以降のトップ絵文字入力で∑(=数字)#になる対応
			if ((48 <= ch && ch <= 57) || ch == 35) {
				// A digit or '#' followed by code unit 8419 is removed along with it; at the end
				// of the string 0 stands in for the next unit, so the digit is kept.
				int chi = (i + 1 < chars.Length) ? (int)chars[i + 1] : 0;
				if (chi == 8419) {
					i = i + 1;
					continue;
				}
			}
			
			char wk = (char)ch;

			string wk_str = wk.ToString();
			// A unit is kept only if it is not in the table and is not code 65039.
			if (wk_str.IndexOfAny(EMOJI_CHARS) == -1 && ((int)wk) != 65039)
			{
				ret += wk_str;
			}
	    }
	    return ret;
	}

	/// <summary>
	/// Login call against the API server; on success it moves to LoginGameServer and only logs the
	/// returned userid.
	/// </summary>
	private IEnumerator DoAPIServerLogin()
	{
		status = Status.LogginInAPIServer;

		WWW www = nxAPIServer.Login();
		status = Status.LogginInAPIServer;
		yield return www;

		Debug.Log("@@@API login@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
		Debug.Log("www.error=" + www.error);
		if (www.error == null) {
			Debug.Log("www.text=" + www.text);
			status = Status.LoginGameServer;
			string result = www.text;
			Dictionary<string,object> dict = result.dictionaryFromJson();
			foreach( var kvp in dict ) {
				Debug.Log("    " + kvp.Key + " : " + kvp.Value);
				if (kvp.Key == "userid") {
					var userId = kvp.Value as string;
					Debug.Log("userId=" + userId);
				}
			}
		} else {
			string errorCode = "Error_Unknown";
			// The first three characters of the error text are treated as an HTTP status; 401, 403
			// and 500 get fixed keys and anything else goes through NxWWW.GetErrorCode. Both
			// buttons retry the login.
			switch(www.error.Substring(0,3)) {
			case "401":
				errorCode = "Error_Unauthorized";
				break;
			case "403":
				errorCode = "Error_Forbidden";
				break;
			case "500":
				errorCode = "Error_InternalServerError";
				break;
			default:
				errorCode = NxWWW.GetErrorCode(www.error);
				break;
			}
			ConfirmationDialogOpen(errorCode, Status.LoginAPIServer, Status.LoginAPIServer);
		}
	}

	private IEnumerator DoGameServerLogin()
	{
		status = Status.LoggingIn;
		
		WWW www = norvaNoServer.Login();
		yield return www;
		
		Debug.Log("www.error=" + www.error);

		if (www.error == null) {
			// The reply is decrypted with the shared key and IV constants before it is parsed as
			// JSON.
			Dictionary<string,object> dict = NorvaNoServer.DecryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, www.text).dictionaryFromJson();
			foreach( var kvp in dict ) {
				Debug.Log("    " + kvp.Key);
				if (kvp.Key == "session") {
					var sessionID = kvp.Value as string;
					NxWWW.sessionId = sessionID;					
					if(sessionIdLabel != null){
						sessionIdLabel.text = "SessionID:" + sessionID;
					}
					// The sentinel nickname marks the transfer path, which goes to the
					// transfer-code dialog instead of the version check.
					if(specifiedNickname != TransferingNickname){
						status = Status.GetVersionInfo;
					} else {
						status = Status.TransferCodeDialogOpen;
					}
					// Push registration and data recovery start only after a session id has been
					// stored.
					nxAPIServer.RegisterPushNotification();
					// ゲームdb、マスターdbの復旧
					// アプリ起動時にリクエストを作成し、アプリ終了時やDB更新時に送信する
					NorvaNoAPIRecover.RecoverRequest();
					StartCoroutine(NorvaNoAPIRecover.RecoverSaveData());
				}
			}
		} else {
			string errorCode = "Error_Unknown";
			switch(www.error.Substring(0,3)) {
			case "403":
				errorCode = "Error_Forbidden";
				break;
			case "500":
				errorCode = "Error_InternalServerError";
				break;
			default:
				errorCode = NxWWW.GetErrorCode(www.error);
				break;
			}
			// Next retries the game-server login, while back restarts from the API-server login.
			ConfirmationDialogOpen(errorCode, Status.LoginGameServer, Status.LoginAPIServer);
		}
	}

	private IEnumerator DoTransferUser()
	{
		status = Status.TransferingUser;
			Debug.Log("DoTransferUser(): code=" + specifiedTransferCode);
		// The request uses the entered transfer code; every failure, network or server, reopens
		// the code dialog through InvalidTransferCode.
		WWW www = NorvaNoServer.TransferAccount(specifiedTransferCode);
		yield return www;
		
			if (www.error == null) {
				string json = NorvaNoServer.DecryptRJ256(www.text);
				Debug.Log("DoTransferUser(): " + json);
				// Only the exact string "true" in exe_result counts as success; success clears the
				// transfer flag and reloads the title scene.
				if (NorvaNoServer.GetKeyFromJson(json,"exe_result") == "true") {
					PlayerPrefs.SetInt(IsTransferingMode,0);
					PlayerPrefs.Save();
					status = Status.Restart;
				} else {
					status = Status.InvalidTransferCode;
				}
			} else {
				Debug.Log("DoTransferUser(): " + www.error);
				status = Status.InvalidTransferCode;
			}
	}

	private IEnumerator DoGetVersionInfo()
	{
		status = Status.GettingVersionInfo;

		WWW www = norvaNoServer.GetVersionInfo();
		yield return www;
		Debug.Log("DoGetVersionInfo(): www.text=" + www.text);
		Debug.Log("www.error=" + www.error);
		// Any request error shows a dialog whose buttons both retry the version check.
		if (www.error != null) {
			ConfirmationDialogOpen(NxWWW.GetErrorCode(www.error), Status.GetVersionInfo, Status.GetVersionInfo);
			yield break;
		}
		
		string versionFromServer = string.Empty;

		Dictionary<string,object> dict = NorvaNoServer.DecryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, www.text).dictionaryFromJson();
		foreach( var kvp in dict ) {
			Debug.Log("    " + kvp.Key + " : " + kvp.Value.ToString());
			if (kvp.Key == "entry") {
				// Picks the version listed under the key for the running platform.
				foreach( var kvp2 in kvp.Value as Dictionary<string,object> ) {
					Debug.Log("==== " + kvp2.Key + " : " + kvp2.Value);
					if ((kvp2.Key == "iOS" && Application.platform == RuntimePlatform.IPhonePlayer) ||
					    (kvp2.Key == "Android" && Application.platform == RuntimePlatform.Android)) {  
						versionFromServer = kvp2.Value as string;
					}
				}
			}
		}
			

		Debug.Log("versionFromServer=" + versionFromServer);
		

		
		string versionFromApp = nxOnline.GetAppVersion();
		Debug.Log("versionFromApp=" + versionFromApp);
		// The server value must equal the app version exactly, or be "0" to accept any. Example:
		// server "1.0.1" and app "1.0.0" lead to ErrorNeedToUpdate.
		if (versionFromServer == versionFromApp || versionFromServer == "0") {
			status = Status.GetUserInfo;
		} else {
			status = Status.ErrorNeedToUpdate;
		}
	}

	/// <summary>
	/// Returning to the app after the store opened shows the update error again, so the user cannot
	/// continue with an old version.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus) {
		if (!pauseStatus) {
			Debug.Log("App Resumed");
			if (status == Status.WaitingForResume) {
				DialogClose();
				status = Status.ErrorNeedToUpdate;
			}
		}
	}
	
	private void OnApplicationFocus(bool focusStatus) {
		// Losing focus counts as a pause and regaining it as a resume; if both callbacks fire, the
		// second finds status already changed.
		OnApplicationPause(!focusStatus);
	}

	/// <summary>
	/// Walks the JSON recursively through objects, arrays and "entry" values, storing nickname and
	/// user_id into the static NxOnlineConstants fields.
	/// </summary>
	private void accessData(JSONObject obj) {
		switch(obj.type) {
		case JSONObject.Type.OBJECT:
			for(int i = 0; i < obj.list.Count; i++) {
				string key = (string)obj.keys[i];
				JSONObject j = (JSONObject)obj.list[i];
				if (key == "entry") {
					accessData(j);
				} else if (key == "nickname") {
					Debug.Log("nickname=" + j.str);
					NxOnlineConstants.Nickname = j.str;
				} else if (key == "user_id") {
					Debug.Log("userId=" + j.str);
					NxOnlineConstants.UserId = int.Parse(j.str);
				}
			}
			break;
		case JSONObject.Type.ARRAY:
			foreach(JSONObject j in obj.list) {
				accessData(j);
			}
			break;
		}
	}
	
	private IEnumerator DoGetUserInfo()
	{
		status = Status.GettingUserInfo;

		WWW www = norvaNoServer.GetPerson();
		yield return www;
		Debug.Log("DoGetUserInfo(): www.text=" + www.text);
		Debug.Log("www.error=" + www.error);

		if (www.error == null) {
			// Decrypted the same way as the login and version replies before parsing.
			var jsonString = NorvaNoServer.DecryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, www.text);
			JSONObject json = new JSONObject(jsonString);
			accessData(json);

			status = Status.GetInformation;
			
		} else {
			string errorCode = "Error_Unknown";
			switch(www.error.Substring(0,3)) {
			case "403":
				errorCode = "Error_Forbidden";
				break;
			case "500":
				errorCode = "Error_InternalServerError";
				break;
			default:
				errorCode = NxWWW.GetErrorCode(www.error);
				break;
			}
			ConfirmationDialogOpen(errorCode, Status.GetUserInfo, Status.GetUserInfo);
		}

	}
	
	/// <summary>
	/// Each JSON object adds at most one notice, "title\n\ndescription", and only when either part
	/// is non-empty. Example: {"entry":[{"title":"A","description":"B"}]} adds just "A\n\nB",
	/// because the outer object has neither key.
	/// </summary>
	private void accessInfo(JSONObject obj) {
		string title = string.Empty;
		string desc = string.Empty;

		switch(obj.type) {
		case JSONObject.Type.OBJECT:
			for (int i = 0; i < obj.list.Count; i++) {
				string key = (string)obj.keys[i];
				JSONObject j = (JSONObject)obj.list[i];
				if (key == "entry") {
					accessInfo(j);
				} else if (key == "title") {
					title = j.str;
					Debug.Log("title=" + title);
				} else if (key == "description") {
					desc = j.str;
					Debug.Log("description=" + desc);
				}
			}
			if (title != string.Empty || desc != string.Empty) {
				information.Add(title + "\n\n" + desc);
			}
			break;
		case JSONObject.Type.ARRAY:
			foreach(JSONObject j in obj.list) {
				accessInfo(j);
			}
			break;
		}
	}
	
	private IEnumerator DoGetInformation()
	{
		status = Status.GettingInformation;

		string lang;
		if (currentLanguage == Language.Japanese) {
			lang = "jp";
		} else {
			lang = "en";
		}
		WWW www = norvaNoServer.GetInformation(lang);
		yield return www;
		Debug.Log("DoGetInformation(): www.text=" + www.text);
		Debug.Log("www.error=" + www.error);

		if (www.error == null) {
			Debug.Log("##################################################");
			// The list is rebuilt on every successful reply, so a retry does not duplicate
			// notices.
			currentInformation = 0;
			information = new List<string>();

			var jsonString = NorvaNoServer.DecryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, www.text);
			JSONObject json = new JSONObject(jsonString);
			Debug.Log("info=" + json);

			accessInfo(json);

			// With no notices the dialog step is skipped and the download starts directly.
			if (information.Count > 0) {
				status = Status.DisplayInformation;
			} else {
				status = Status.DownloadAssetBundle;
			}
			
		} else {
			string errorCode = "Error_Unknown";
			switch(www.error.Substring(0,3)) {
			case "403":
				errorCode = "Error_Forbidden";
				break;
			case "500":
				errorCode = "Error_InternalServerError";
				break;
			default:
				errorCode = NxWWW.GetErrorCode(www.error);
				break;
			}
			ConfirmationDialogOpen(errorCode, Status.GetInformation, Status.GetInformation);
		}
	}
	
	/// <summary>
	/// Parses two embedded JSON literals: logs the version for the running platform, then rebuilds
	/// information with one title and description pair per entry.
	/// </summary>
	private void ReadDummyData() {
		string json;
		Dictionary <string, object> dict;
		string versionFromServer = string.Empty;

		json = "{\"result\":\"true\",\"entry\":{\"iOS\":\"1.0.0\",\"Android\":\"1.0.1\"}}";
		dict = json.dictionaryFromJson();
		
		foreach( var kvp in dict ) {
			Debug.Log("    " + kvp.Key + " : " + kvp.Value.ToString());
			if (kvp.Key == "entry") {
				foreach( var kvp2 in kvp.Value as Dictionary<string,object> ) {
					Debug.Log("==== " + kvp2.Key + " : " + kvp2.Value);
					if ((kvp2.Key == "iOS" && Application.platform == RuntimePlatform.IPhonePlayer) ||
					    (kvp2.Key == "Android" && Application.platform == RuntimePlatform.Android)) {  
						versionFromServer = kvp2.Value as string;
					}
				}
			}
		}
	
		Debug.Log("versionFromServer=" + versionFromServer);
		
		information = new List<string>();
		json = "{\"result\":\"true\",\"entry\":[{\"title\":\"■■■■■■■■■■■■■■■■■■■■■■■■■\n　　お　し　ら　せ\n■■■■■■■■■■■■■■■■■■■■■■■■■\",\"description\":\"　サービスがスタートしました！\n　サービスがスタート！\n　サービスがスタート！\n　サービスがスタート！\n　サービスがスタート！\n　サービスがスタート！\n　サービスがスタート！\n　サービスがスタート！\n　サービスがスタート！\n　サービスがスタート！\n　サービスがスタート！\n\n　よろしくね！\",\"create_dt\":\"0000-00-00 00:00:00\"}]}";

		dict = json.dictionaryFromJson();
		
		foreach( var kvp in dict ) {
			Debug.Log("    " + kvp.Key + " : " + kvp.Value.ToString());
			if (kvp.Key == "entry") {
				List<object> entry = kvp.Value as List<object>;
				int i = 0;
				string title;
				string description;
				// Title and description are not reset between entries, so an entry missing a key
				// reuses the previous entry's value.
				title = string.Empty;
				description = string.Empty;
				foreach (object ent in entry) {
					foreach( var kvp2 in ent as Dictionary<string,object> ) {
						Debug.Log("======" + i + " " + kvp2.Key + " : " + kvp2.Value);
						if (kvp2.Key == "title") {
							title = kvp2.Value.ToString();
						} else if (kvp2.Key == "description") {
							description = kvp2.Value.ToString();
						}
					}
					information.Add(title + "\n\n" + description);
					i++;
				}
				
			}
		}
		
	}
	
}
