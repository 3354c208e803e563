/*
 * Runs the title screen's side of a status-driven login. Each override opens a panel or dialog.
 * When the player answers, it writes the next value into the inherited status, or first stores
 * nextStatus and backStatus and sets status from them later. The title panel's buttons only set
 * flags (tapStartClicked, selectedMenu), and IsTapStartClicked and GetSelectionMenu hand these
 * back. One InputDialog is created on first use and shown again for both the nickname and the
 * transfer code. Agreement to the terms is kept in PlayerPrefs, so later starts can skip the
 * dialog.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The title scene's login flow: the title panel's buttons, the agreement, the first-start
/// selection, the nickname and transfer-code input, and the dialogs of NxOnlineInitialize.
/// </summary>
public class KjOnlineInitialize : NxOnlineInitialize
{
	private const string PrefabEULADialog = "Prefabs/EULADialog";
	private const string PrefabInputDialog = "Prefabs/InputDialog";
	/// <summary>
	/// PlayerPrefs key; 1 means agreed, and a missing key reads as 0.
	/// </summary>
	private const string AgreedEULAKey = "AgreedEULA";

	public TitlePanel TitlePanel;

	private bool tapStartClicked;
	/// <summary>
	/// Stays NoSelection until a title button picks a menu.
	/// </summary>
	private SelectionMenuItem selectedMenu = SelectionMenuItem.NoSelection;
	private bool confirmationOpen;
	private EULADialog eulaDialog;
	private InputDialog inputDialog;

	// Dialog表示
	protected override void DialogClose()
	{
		if (CommunicatingPanel.IsActive())
		{
			CommunicatingPanel.SetPanelActive(false);
		}
	}

	// 警告ダイアログ: OK goes to next; a dialog whose back differs from next also offers Cancel.
	protected override void ConfirmationDialogOpen(string msg, Status next, Status back)
	{
		OpenConfirmation(Localization.instance.Get(msg), next, back);
	}

	protected override void ConfirmationDialogOpen(string msg1, string msg2, Status next, Status back)
	{
		OpenConfirmation(Localization.instance.Get(msg1) + "\n" + msg2, next, back);
	}

	private void OpenConfirmation(string content, Status next, Status back)
	{
		// The dialog states ask again every frame until the dialog is answered.
		if (confirmationOpen)
		{
			return;
		}
		nextStatus = next;
		backStatus = back;
		// When next equals back, both answers would lead to the same status, so only OK is
		// offered.
		KjConfirmDialog dialog = KjConfirmDialog.Show(next == back ? KjConfirmDialog.DialogMode.OK : KjConfirmDialog.DialogMode.OKCancel);
		// A null dialog leaves confirmationOpen false, so the next request tries to open it again.
		if (dialog == null)
		{
			return;
		}
		confirmationOpen = true;
		dialog.Title = Localization.instance.Get("Common_Dialog_Title");
		dialog.Content = content;
		// Either answer clears confirmationOpen, so a later confirmation can open.
		dialog.Confirmd = ConfirmationConfirmButtonClicked;
		dialog.Cancelled = ConfirmationCloseButtonClicked;
	}

	protected override bool IsConfirmationDialog()
	{
		return confirmationOpen;
	}

	// 利用規約・同意ダイアログ
	protected override void EULADialogOpen()
	{
		// A second call while the dialog exists does nothing.
		if (eulaDialog != null)
		{
			return;
		}
		GameObject go = Instantiate(AssetLoader.LoadAsset<GameObject>(PrefabEULADialog)) as GameObject;
		Common.PrefabController.SetParent(go, FindObjectOfType<UIRoot>().gameObject);
		eulaDialog = go.GetComponent<EULADialog>();
		eulaDialog.target = gameObject;
		// These strings are the names of the overrides below, so renaming those methods means
		// changing these too.
		eulaDialog.agreeFunction = "EulaAgreeClicked";
		eulaDialog.disagreeFunction = "EulaDisagreeClicked";
		eulaDialog.EnableAgreeButtons();
	}

	// 通信中ダイアログ
	protected override void ProgressDialogOpen(string msg)
	{
		CommunicatingPanel.SetPanelActive(true);
	}

	protected override void ConfirmationConfirmButtonClicked()
	{
		confirmationOpen = false;
		status = nextStatus;
	}

	protected override void ConfirmationCloseButtonClicked()
	{
		confirmationOpen = false;
		status = backStatus;
	}

	// タイトル　Tapを開始ボタン押下待ち
	protected override void WaitForTapStart()
	{
		// Reset on each return to the title so that an earlier tap is not counted again.
		tapStartClicked = false;
		TitlePanel.TapStartButtonClicked = () => tapStartClicked = true;
		TitlePanel.FirstTimeButtonClicked = () => selectedMenu = SelectionMenuItem.GameStart;
		TitlePanel.UserTranferButtonClicked = () => selectedMenu = SelectionMenuItem.UserTransfer;
		TitlePanel.ShowTapToStart(true);
	}

	protected override bool IsTapStartClicked()
	{
		return tapStartClicked;
	}

	// 約款ダイアログ　同意ボタン押下
	protected override void EulaAgreeClicked()
	{
		// Saved at once, so the agreement is kept even if the game is left before the login ends.
		PlayerPrefs.SetInt(AgreedEULAKey, 1);
		PlayerPrefs.Save();
		status = Status.AgreedEULA;
	}

	// 約款ダイアログ　拒否ボタン押下: back to the title, so a tap asks again.
	protected override void EulaDisagreeClicked()
	{
		status = Status.WaitForTapStart;
	}

	// 選択ダイアログ
	protected override void SelectionDialogOpen()
	{
		// Cleared so that a choice left over from an earlier pass is not taken as the answer.
		selectedMenu = SelectionMenuItem.NoSelection;
		TitlePanel.SelectPanel.SetActive(true);
	}

	protected override SelectionMenuItem GetSelectionMenu()
	{
		// The panel closes as soon as a choice is read; while NoSelection it stays open.
		if (selectedMenu != SelectionMenuItem.NoSelection)
		{
			TitlePanel.SelectPanel.SetActive(false);
		}
		return selectedMenu;
	}

	// ニックネーム入力ダイアログ: cancel goes back to the selection.
	protected override void NicknameDialogOpen()
	{
		OpenInputDialog("Title_Nickname", "Msg_InputNickname", "Msg_NicknameLength", NicknameConfirmClicked,
			() => status = Status.SelectionDialog, NicknameLength);
	}

	protected override void NicknameConfirmClicked()
	{
		// Emoji are removed before trimming, so a name of only emoji and spaces ends up empty and
		// is refused.
		string nickname = DeleteEmoji(CloseInputDialog()).Trim();
		if (nickname.Length == 0)
		{
			status = Status.ErrorEmptyNickname;
			return;
		}
		// Longer names are cut, not refused: if NicknameLength were 10, a 12-character name would
		// keep its first 10 characters.
		specifiedNickname = nickname.Length > NicknameLength ? nickname.Substring(0, NicknameLength) : nickname;
		status = Status.ConfirmNickname;
	}

	// お知らせダイアログ
	protected override void InformationDialogOpen(string info, Status next)
	{
		nextStatus = next;
		KjConfirmDialog dialog = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OK);
		dialog.Title = Localization.instance.Get("Information_Title");
		dialog.Content = info;
		dialog.Confirmd = InformationCloseClicked;
	}

	protected override void InformationCloseClicked()
	{
		status = nextStatus;
	}

	protected override bool IsAgreedEULA()
	{
		return PlayerPrefs.GetInt(AgreedEULAKey, 0) == 1;
	}

	// AssetBundleダウンロード: the master data and the user; the bundles come on the next screen.
	// Without a user (the server is in maintenance) the title waits for the maintenance screen.
	protected override IEnumerator DoAssetBundleDownload()
	{
		yield return KjUser.instance.StartCoroutine(KjUser.InitRoutine());
		if (KjUser.User != null)
		{
			status = Status.GameStart;
		}
	}

	// 移行コード入力ダイアログ: cancel clears the transfer and restarts the title.
	protected override void TransferCodeDialogOpen()
	{
		OpenInputDialog("Title_TransferCode", "Msg_InputTransferCode", "Msg_TransferCodeLength", TransferCodeConfirmClicked,
			() => status = Status.TransferCodeCanceled, TransferCodeLength);
	}

	protected override void TransferCodeConfirmClicked()
	{
		// Unlike nicknames, codes are only trimmed; emoji are not removed.
		string code = CloseInputDialog().Trim();
		if (code.Length == 0)
		{
			status = Status.ErrorEmptyTransferCode;
			return;
		}
		specifiedTransferCode = code;
		status = Status.ConfirmTransferCode;
	}

	// ゲーム開始: the asset download screen, which opens ManagedAssetBundle.nextLevel (MainMenu).
	protected override void GameStart()
	{
		ScreenTransition.LoadLevel("AssetDownloading");
	}

	private void OpenInputDialog(string title, string key1, string key2, System.Action confirmed, System.Action cancelled, int charLimit)
	{
		if (inputDialog == null)
		{
			// Created once under the UI root; later calls only show it again.
			GameObject go = Instantiate(AssetLoader.LoadAsset<GameObject>(PrefabInputDialog)) as GameObject;
			Common.PrefabController.SetParent(go, FindObjectOfType<UIRoot>().gameObject);
			inputDialog = go.GetComponent<InputDialog>();
		}
		inputDialog.gameObject.SetActive(true);
		// Cleared so the previous entry, such as a nickname, does not show up in the transfer-code
		// field.
		inputDialog.TextInput.value = string.Empty;
		// The cancel callback is wrapped so the dialog hides before the caller's status change;
		// confirm handlers hide it through CloseInputDialog.
		inputDialog.InputDialogOpen(title, key1, key2, confirmed, () =>
		{
			inputDialog.gameObject.SetActive(false);
			cancelled();
		}, charLimit);
	}

	private string CloseInputDialog()
	{
		// The text is read before the dialog hides and returned untrimmed; each caller trims it
		// itself.
		string value = inputDialog.TextInput.value;
		inputDialog.gameObject.SetActive(false);
		return value;
	}
}
