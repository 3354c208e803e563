/*
 * Panel that shows a player found by the search and lets the user send that player a friend
 * invitation. Start turns the select button of the child FriendData view into an invitation button
 * that calls FriendInvitation. FriendInvitation shows the loading overlay and sends the invitation
 * through the KjUser singleton. The response is then shown in an OK dialog, and the panel is
 * closed by playing its tween in reverse and destroying itself when the tween ends.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using Prime31;
using UnityEngine;

public class SearchFriendResult : MonoBehaviour
{
	public UILabel FindFriendUserIDLabel;
	public UITweener Tweener;

	/// <summary>
	/// Set by SearchFriend.FindFriend before Start reads it; it is the target of the invitation.
	/// </summary>
	public int FriendUserID { get; set; }

	public void CloseButtonClick()
	{
		// Registered as one-shot, so the panel is destroyed once, when the reverse tween finishes.
		EventDelegate.Add(Tweener.onFinished, new EventDelegate.Callback(delegate 
		{
			DestroyObject(this.gameObject);
		}), true);
		KjSoundMaster.CloseMenu();
		Tweener.PlayReverse();
	}

	public void FriendInvitation()
	{
		CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
		StartCoroutine(IESendInvitation());
	}

	IEnumerator IESendInvitation()
	{
		// 友達へのリクエスト
		yield return MonoSingleton<KjUser>.instance.StartCoroutine(KjUser.CallAPIRoutine(
		() =>
		{
			return NorvaNoServerKJ.SendInvitation(FriendUserID);
		},
		(string json) =>
		{
			DebugHelper.Log("SendInvitation() :" + json);
			
			var results = JsonExtensions.dictionaryFromJson(json);
			// On success the dialog shows SearchFriendText5 and the panel starts closing at once,
			// without waiting for OK.
			if ((bool)results["result"])
			{
				CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
				
				// 申請完了。
				var confirm = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OK);
				confirm.Title = Localization.instance.Get("Common_Dialog_Title");
				confirm.Content = Localization.instance.Get("SearchFriendText5");
				CloseButtonClick();
			}
			else
			{
				// The error code is read as text and then parsed, so a code missing from the
				// response or not numeric throws here.
				int code = int.Parse(results["code"].ToString());
				DebugHelper.Log(code);

				CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
				var confirm = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OK);
				confirm.Title = Localization.instance.Get("Common_Dialog_Title");
				// Each of the five known codes has its own text, and OK then closes this panel.
				// Any other code shows the dialog with only its title set, and the panel stays
				// open.
				if(code == (int)ErrorCode.ERROR_CODE_SELF_FRIEND_INVITATION_FULL)
				{
					confirm.Content = Localization.instance.Get("BATTLE_RESULT_TEXT1");
					confirm.Confirmd = () => { CloseButtonClick(); };
				}
				else if(code == (int)ErrorCode.ERROR_CODE_FRIEND_FRIEND_INVITATION_FULL)
				{
					confirm.Content = Localization.instance.Get("BATTLE_RESULT_TEXT2");
					confirm.Confirmd = () => { CloseButtonClick(); };
				}
				else if(code == (int)ErrorCode.ERROR_CODE_FRIEND_NOT_FOUND)
				{
					confirm.Content = Localization.instance.Get("BATTLE_RESULT_TEXT3");
					confirm.Confirmd = () => { CloseButtonClick(); };
				}
				else if (code == (int)ErrorCode.ERROR_CODE_FRIEND_ALREADY_FRIEND)
				{
					confirm.Content = Localization.instance.Get("BATTLE_RESULT_TEXT4");
					confirm.Confirmd = () => { CloseButtonClick(); };
				}
				else if (code == (int)ErrorCode.ERROR_CODE_FRIEND_INVITATION_ALREADY_SENT)
				{
					confirm.Content = Localization.instance.Get("BATTLE_RESULT_TEXT5");
					confirm.Confirmd = () => { CloseButtonClick(); };
				}
			}
		}, true));
	}

	// Use this for initialization
	void Start()
	{
		//「まだ友達がいません？」ボタン生成
		var findFriend = gameObject.GetComponentInChildren<FriendData>().gameObject;
		// Expects a child at "BG/SelectButton" under the FriendData object; GetComponentInChildren
		// returns the first FriendData found.
		var selectButton = findFriend.transform.FindChild("BG/SelectButton").gameObject;
		var selectButtonSetUp = selectButton.GetComponent<UIButtonMessage>();
		// UIButtonMessage sends functionName to target by name, so the button now calls
		// FriendInvitation on this panel.
		selectButtonSetUp.target = gameObject;
		selectButtonSetUp.functionName = "FriendInvitation";
		var buttonLabel = selectButton.GetComponentInChildren<UILabel>();
		buttonLabel.text = Localization.instance.Get("SearchFriend");
		
		FindFriendUserIDLabel.text = Localization.instance.Get("SearchFrinedText2") + FriendUserID.ToString();
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}

}
