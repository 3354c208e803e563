/*
 * Handles the other-menu buttons. Each button handler sets isInAction and starts a coroutine, so
 * taps are ignored until that coroutine clears the flag. Routines that open a dialog instantiate a
 * prefab under ParentPanel, point its ConfirmDialog callbacks back to this object by method name,
 * and clear the flag after a short wait. Follow-up calls such as ChangeName, Submit and
 * DoGetTransferCode read dialog objects made earlier, so they depend on the matching dialog having
 * been opened. Server requests run through KjUser.CallAPIRoutine while CommunicatingPanel is
 * shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Prime31;
using UnityEngine;

public class OherMenuController : MonoBehaviour
{
	/// <summary>
	/// Delay in seconds that follows a menu sound or an opened dialog before the busy flag clears
	/// or the help scene loads.
	/// </summary>
	private const float WaitTimeBeforeNewAction = 0.3f;

	public GameObject confirmPrefabs;

	public GameObject serialcodePrefabs;

	public GameObject ErrorDialog;

	public GameObject soundPrefabs;

	public GameObject getTransferCodePrefab;

	public GameObject InviteDialogPrefab;

	public GameObject EULAPrefab;

	public GameObject NameChangeDialog;

	/// <summary>
	/// Parent for every dialog created here except the error dialog; Start sets it from this
	/// object's parent.
	/// </summary>
	private GameObject ParentPanel;

	/// <summary>
	/// Busy flag checked by every button handler; while it is set, further taps are ignored.
	/// </summary>
	private bool isInAction;

	private GameObject serialcodeObj;

	/// <summary>
	/// Error dialog made by CreateErrorDialog; no second one is made while this one still exists.
	/// </summary>
	private GameObject errorDialog;

	private GameObject titleBackDialog;

	private GameObject getTransferCodeDialog;

	private GameObject soundDialog;

	private GameObject eulaDialog;

	private GameObject commonDialog;

	private void Start()
	{
		if (ParentPanel == null)
		{
			ParentPanel = base.transform.parent.gameObject;
		}
		if (ParentPanel == null)
		{
			ParentPanel = UnityEngine.Object.FindObjectOfType<UIRoot>().gameObject;
		}
	}

	private void Update()
	{
	}

	private void HelpScreen()
	{
		if (!isInAction)
		{
			isInAction = true;
			StartCoroutine(IEHelp());
		}
	}

	private IEnumerator IEHelp()
	{
		KjSoundMaster.OpenMenu();
		// This routine never clears the busy flag, so taps stay ignored from here until the scene
		// changes.
		yield return new WaitForSeconds(WaitTimeBeforeNewAction);
		ScreenTransition.LoadLevel("HelpScreen1");
	}

	private void ChangeUserName()
	{
		if (!isInAction)
		{
			isInAction = true;
			StartCoroutine(IEChangeUserName());
		}
	}

	/// <summary>
	/// commonDialog is shared by name change, serial code, invitation and sound dialogs, so while
	/// another of them still exists no name change dialog opens.
	/// </summary>
	private IEnumerator IEChangeUserName()
	{
		KjSoundMaster.OpenMenu();
		if (!(commonDialog != null))
		{
			commonDialog = (UnityEngine.Object.Instantiate(NameChangeDialog) as GameObject);
			PrefabController.SetParent(commonDialog, ParentPanel);
			ConfirmDialog confirm = commonDialog.GetComponent<ConfirmDialog>();
			// Callbacks are looked up by these names on this object, so ChangeName and No must
			// keep their names.
			confirm.target = base.gameObject;
			confirm.yesFunction = "ChangeName";
			confirm.noFunction = "No";
		}
		yield return new WaitForSeconds(WaitTimeBeforeNewAction);
		isInAction = false;
	}

	private void ChangeName()
	{
		if (!isInAction)
		{
			isInAction = true;
			StartCoroutine(IEChangeName());
		}
	}

	private IEnumerator IEChangeName()
	{
		CommunicatingPanel.SetPanelActive(true);
		DebugHelper.Log(commonDialog);
		DebugHelper.Log(commonDialog.transform.FindChild("InputDialog"));
		// Reads the first UIInput under commonDialog, so commonDialog must still be the name
		// change dialog when yes is pressed.
		UIInput nameInput = commonDialog.GetComponentInChildren<UIInput>();
		yield return new WaitForSeconds(WaitTimeBeforeNewAction);
		bool changed = false;
		// The request runs as a coroutine on KjUser.instance, and this routine waits for it.
		// changed stays false unless the response's result is true.
		yield return KjUser.instance.StartCoroutine(KjUser.CallAPIRoutine(() => NorvaNoServerKJ.SetNickname(nameInput.value), delegate(string json)
		{
			DebugHelper.Log(json);
			changed = (bool)JsonExtensions.dictionaryFromJson(json)["result"];
		}));
		CommunicatingPanel.SetPanelActive(false);
		isInAction = false;
		// The local name is updated only when the server has taken the new one.
		if (changed)
		{
			KjUser.User.Name = nameInput.value;
			KjUser.RefreshStatus();
		}
	}

	private void Contact()
	{
		if (!isInAction)
		{
			isInAction = true;
			StartCoroutine(IEContact());
		}
	}

	private IEnumerator IEContact()
	{
		KjSoundMaster.OpenMenu();
		ScreenTransition.LoadLevel("Support");
		// The routine ends in the same frame it starts, so the flag clears at once.
		isInAction = false;
		yield break;
	}

	private void PrivacyPolicy()
	{
		if (!isInAction)
		{
			isInAction = true;
			StartCoroutine(IEPrivacyPolicy());
		}
	}

	private IEnumerator IEPrivacyPolicy()
	{
		KjSoundMaster.OpenMenu();
		// Opens an external page with Application.OpenURL and clears the flag without waiting.
		Application.OpenURL("http://www.game.example/privacy/");
		isInAction = false;
		yield break;
	}

	private void Riyoukiyaku()
	{
		if (!isInAction)
		{
			isInAction = true;
			StartCoroutine(IERiyoukiyaku());
		}
	}

	private IEnumerator IERiyoukiyaku()
	{
		DebugHelper.Log("IERiyoukiyaku");
		KjSoundMaster.OpenMenu();
		// The EULA dialog has its own field, so it can open while one of the shared dialogs is
		// showing.
		if (!(eulaDialog != null))
		{
			eulaDialog = (UnityEngine.Object.Instantiate(EULAPrefab) as GameObject);
			PrefabController.SetParent(eulaDialog, ParentPanel);
		}
		yield return new WaitForSeconds(WaitTimeBeforeNewAction);
		isInAction = false;
	}

	private void Tokutei()
	{
		if (!isInAction)
		{
			isInAction = true;
			StartCoroutine(IETokutei());
		}
	}

	private IEnumerator IETokutei()
	{
		KjSoundMaster.OpenMenu();
		// Same pattern as IEPrivacyPolicy, with a different page.
		Application.OpenURL("http://www.game.example/specifictrade/");
		isInAction = false;
		yield break;
	}

	private void SerialCode()
	{
		if (!isInAction)
		{
			isInAction = true;
			StartCoroutine(IESerialCode());
		}
	}

	private IEnumerator IESerialCode()
	{
		// Uses the shared commonDialog slot, so nothing opens while another shared dialog exists.
		// Yes calls Submit.
		if (!(commonDialog != null))
		{
			commonDialog = (UnityEngine.Object.Instantiate(serialcodePrefabs) as GameObject);
			PrefabController.SetParent(commonDialog, ParentPanel);
			ConfirmDialog confirm = commonDialog.GetComponent<ConfirmDialog>();
			confirm.target = base.gameObject;
			confirm.yesFunction = "Submit";
			confirm.noFunction = "No";
		}
		yield return new WaitForSeconds(WaitTimeBeforeNewAction);
		isInAction = false;
	}

	private void Submit()
	{
		if (!isInAction)
		{
			isInAction = true;
			StartCoroutine(GetRewardRoutine());
		}
	}

	private IEnumerator GetRewardRoutine()
	{
		CommunicatingPanel.SetPanelActive(true);
		DebugHelper.Log(commonDialog);
		// Expects a child named Input that holds a UIInput.
		UIInput SerialCodeInput = commonDialog.transform.FindChild("Input").GetComponent<UIInput>();
		yield return new WaitForSeconds(WaitTimeBeforeNewAction);
		// Sends the serial code with an empty second argument. The callback shows an error dialog
		// for a listed error code, or an OK dialog with the reward's title and description on
		// success.
		yield return KjUser.instance.StartCoroutine(KjUser.CallAPIRoutine(() => NorvaNoServerFP.GetReward(SerialCodeInput.value, string.Empty), delegate(string json)
		{
			DebugHelper.Log("GetReward : " + json);
			Dictionary<string, object> response = JsonExtensions.dictionaryFromJson(json);
			KjConfirmDialog confirmDialog;
			if (!(bool)response["result"])
			{
				// A missing or null code leaves errorCode empty. That matches neither list, so no
				// dialog appears.
				string errorCode = string.Empty;
				if (response.ContainsKey("code") && response["code"] != null)
				{
					errorCode = response["code"].ToString();
				}
				DebugHelper.Log("ErrorCode : " + errorCode);
				// Both lists open the error dialog; CreateErrorDialog picks a message for each
				// group.
				if (errorCode == "1001" || errorCode == "1004" || errorCode == "1005" || errorCode == "1006")
				{
					CreateErrorDialog(errorCode);
				}
				else if (errorCode == "1002" || errorCode == "1003" || errorCode == "1007")
				{
					CreateErrorDialog(errorCode);
				}
			}
			else
			{
				string title = string.Empty;
				string description = string.Empty;
				string itemId = string.Empty;
				int count = 0;
				Dictionary<string, object> entry = response["entry"] as Dictionary<string, object>;
				if (entry.ContainsKey("title") && entry["title"] != null)
				{
					title = (string)entry["title"];
				}
				if (entry.ContainsKey("description") && entry["description"] != null)
				{
					description = (string)entry["description"];
				}
				if (entry.ContainsKey("item_id") && entry["item_id"] != null)
				{
					itemId = (string)entry["item_id"];
				}
				if (entry.ContainsKey("count") && entry["count"] != null)
				{
					// int.Parse expects count to arrive as a numeric string.
					count = int.Parse((string)entry["count"]);
				}
				CommunicatingPanel.SetPanelActive(false);
				confirmDialog = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OK);
				confirmDialog.Title = title;
				confirmDialog.Content = description;
			}
		}));
		// Whatever the result, the card list and user data are reloaded, and then ShowMailBatch is
		// called on the scene's MainMenuController.
		yield return StartCoroutine(KjUser.GetUserCardListRoutine());
		yield return StartCoroutine(KjUser.LoadRoutine());
		isInAction = false;
		MainMenuController mainMenuController = UnityEngine.Object.FindObjectOfType(typeof(MainMenuController)) as MainMenuController;
		mainMenuController.ShowMailBatch();
		CommunicatingPanel.SetPanelActive(false);
	}

	private void CreateErrorDialog(string errorCode)
	{
		// The dialog is built only once, so a later error keeps the first message while that
		// dialog still exists.
		if (!(errorDialog != null))
		{
			errorDialog = (UnityEngine.Object.Instantiate(ErrorDialog) as GameObject);
			// Parented to the NGUI main camera instead of ParentPanel, then reset to unit scale
			// and placed at the centre.
			errorDialog.transform.parent = UICamera.mainCamera.gameObject.transform;
			errorDialog.transform.localScale = Vector3.one;
			errorDialog.transform.localPosition = Vector3.zero;
			ConfirmDialog dialog = errorDialog.GetComponent<ConfirmDialog>();
			dialog.target = base.gameObject;
			dialog.yesFunction = "Yes";
			dialog.noFunction = "No";
			// Only the yes button stays, moved to x 0, y -150. The Yes method here is empty.
			dialog.transform.FindChild("noButton").gameObject.SetActive(false);
			dialog.transform.FindChild("yesButton").gameObject.transform.localPosition = new Vector3(0f, -150f);
			// The first list uses ErrorCode_Dialog1, the second ErrorCode_Dialog2, and anything
			// else ErrorCode_Success; for example, code 1003 gives ErrorCode_Dialog2.
			if (errorCode == "1001" || errorCode == "1004" || errorCode == "1005" || errorCode == "1006")
			{
				dialog.text.text = Localization.instance.Get("ErrorCode_Dialog1");
			}
			else if (errorCode == "1002" || errorCode == "1003" || errorCode == "1007")
			{
				dialog.text.text = Localization.instance.Get("ErrorCode_Dialog2");
			}
			else
			{
				dialog.text.text = Localization.instance.Get("ErrorCode_Success");
			}
		}
	}

	private void Invitation()
	{
		if (!isInAction)
		{
			isInAction = true;
			StartCoroutine(IEInvitation());
		}
	}

	private IEnumerator IEInvitation()
	{
		KjSoundMaster.OpenMenu();
		// Uses the shared slot like the other dialogs but wires no ConfirmDialog callbacks.
		if (!(commonDialog != null))
		{
			commonDialog = (UnityEngine.Object.Instantiate(InviteDialogPrefab) as GameObject);
			PrefabController.SetParent(commonDialog, ParentPanel);
		}
		yield return new WaitForSeconds(WaitTimeBeforeNewAction);
		isInAction = false;
	}

	private void BGMSE()
	{
		if (!isInAction)
		{
			isInAction = true;
			StartCoroutine(IEBGMSE());
		}
	}

	private IEnumerator IEBGMSE()
	{
		KjSoundMaster.OpenMenu();
		if (!(commonDialog != null))
		{
			commonDialog = (UnityEngine.Object.Instantiate(soundPrefabs) as GameObject);
			PrefabController.SetParent(commonDialog, ParentPanel);
		}
		yield return new WaitForSeconds(WaitTimeBeforeNewAction);
		isInAction = false;
	}

	private void Sikinkessai()
	{
		if (!isInAction)
		{
			isInAction = true;
			StartCoroutine(IESikinkessai());
		}
	}

	private IEnumerator IESikinkessai()
	{
		KjSoundMaster.OpenMenu();
		Application.OpenURL("http://www.game.example/kessai/");
		isInAction = false;
		yield break;
	}

	private void GetUserTransferCode()
	{
		if (!isInAction)
		{
			isInAction = true;
			StartCoroutine(IEGetUserTransferCode());
		}
	}

	private IEnumerator IEGetUserTransferCode()
	{
		// Kept in its own field because DoGetTransferCode reads this dialog after its yes button
		// calls back.
		if (!(getTransferCodeDialog != null))
		{
			getTransferCodeDialog = (UnityEngine.Object.Instantiate(getTransferCodePrefab) as GameObject);
			PrefabController.SetParent(getTransferCodeDialog, ParentPanel);
			GetTransferCodeDialog dialog = getTransferCodeDialog.GetComponent<GetTransferCodeDialog>();
			dialog.target = base.gameObject;
			dialog.yesFunction = "DoGetTransferCode";
			dialog.yesFunctionClose = false;
			dialog.noFunction = "No";
		}
		yield return new WaitForSeconds(WaitTimeBeforeNewAction);
		isInAction = false;
	}

	private void DoGetTransferCode()
	{
		if (!isInAction)
		{
			isInAction = true;
			StartCoroutine(IEDoGetTransferCode());
		}
	}

	private IEnumerator IEDoGetTransferCode()
	{
		string code = string.Empty;
		// Needs the dialog opened by IEGetUserTransferCode; StartAPI is called on it before the
		// request.
		GetTransferCodeDialog dialog = getTransferCodeDialog.GetComponent<GetTransferCodeDialog>();
		dialog.StartAPI();
		// On success, the entry's code goes into the dialog's input field; on failure, the
		// localized OTHER_MENU_ERROR text does. A success without a code leaves the field
		// unchanged.
		yield return KjUser.instance.StartCoroutine(KjUser.CallAPIRoutine(NorvaNoServer.GetTransferCode, delegate(string json)
		{
			Dictionary<string, object> response = JsonExtensions.dictionaryFromJson(json);
			if ((bool)response["result"])
			{
				Dictionary<string, object> entry = response["entry"] as Dictionary<string, object>;
				if (entry.ContainsKey("code") && entry["code"] != null)
				{
					code = entry["code"].ToString();
					dialog.SetInputField(code);
				}
			}
			else
			{
				dialog.SetInputField(Localization.instance.Get("OTHER_MENU_ERROR"));
			}
		}));
		isInAction = false;
	}

	private void BackTitle()
	{
		if (!isInAction)
		{
			isInAction = true;
			StartCoroutine(IEBackTitle());
		}
	}

	private IEnumerator IEBackTitle()
	{
		// Yes runs ToTitle; No runs the empty No method.
		if (!(titleBackDialog != null))
		{
			titleBackDialog = (UnityEngine.Object.Instantiate(confirmPrefabs) as GameObject);
			PrefabController.SetParent(titleBackDialog, ParentPanel);
			ConfirmDialog dialog = titleBackDialog.GetComponent<ConfirmDialog>();
			dialog.target = base.gameObject;
			dialog.yesFunction = "ToTitle";
			dialog.noFunction = "No";
			dialog.text.text = Localization.instance.Get("OTHER_MENU_BACK_TITLE");
		}
		yield return new WaitForSeconds(WaitTimeBeforeNewAction);
		isInAction = false;
	}

	private void ToTitle()
	{
		ScreenTransition.LoadLevel("KJ_Title", 0.5f);
	}

	/// <summary>
	/// Empty: choosing yes on the error dialog, or no on any dialog, runs no code here.
	/// </summary>
	private void Yes()
	{
	}

	private void No()
	{
	}

	private void OnClickCloseButton()
	{
		// Sets the busy flag and calls DummyCollisionTap on MainMenuController when one is found.
		if (!isInAction)
		{
			isInAction = true;
			MainMenuController mainMenuController = UnityEngine.Object.FindObjectOfType<MainMenuController>();
			if (mainMenuController != null)
			{
				mainMenuController.DummyCollisionTap();
			}
		}
	}
}
