/*
 * Dialog that shows the player's own user ID and searches for another player by the ID typed into
 * it. Confirm, Cancel and Close each fire their own callback, register a one-shot handler that
 * destroys the dialog when the reverse tween finishes, play the close sound and play the tween in
 * reverse. Confirm also starts the search coroutine. The coroutine shows the loading overlay,
 * sends the search request through the KjUser singleton and then either opens a result panel or
 * shows an error dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Prime31;
using UnityEngine;

public class SearchFriend : MonoBehaviour
{
	public System.Action Confirmed;
	public System.Action Canceled;
	public System.Action Closed;
	public GameObject SearchFriendPanelPrefab;
	public UITweener Tweener;
	public UILabel UserID;
	private GameObject SearchFriendPanel;

	// Use this for initialization
	void Start()
	{
		UserID.text = NxOnlineConstants.UserId.ToString();
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}

	public void Confirm()
	{
		if(Confirmed != null) Confirmed();
		// The true argument makes the handler one-shot, so it destroys the dialog once, at the end
		// of the closing tween.
		EventDelegate.Add(Tweener.onFinished, new EventDelegate.Callback(delegate 
		{
			DestroyObject(this.gameObject);
		}), true);
		KjSoundMaster.CloseMenu();
		Tweener.PlayReverse();
		// The search starts while the closing tween is already playing.
		StartCoroutine(IESearchFriend());
	}

	public void Cancel()
	{
		if(Canceled != null) Canceled();
		EventDelegate.Add(Tweener.onFinished, new EventDelegate.Callback(delegate 
		{
			DestroyObject(this.gameObject);
		}), true);
		KjSoundMaster.CloseMenu();
		Tweener.PlayReverse();
	}

	public void Close()
	{
		if(Closed != null) Closed();
		EventDelegate.Add(Tweener.onFinished, new EventDelegate.Callback(delegate 
		{
			DestroyObject(this.gameObject);
		}), true);
		KjSoundMaster.CloseMenu();
		Tweener.PlayReverse();
	}

	IEnumerator IESearchFriend()
	{
		CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
		
		// The ID comes from the first UIInput found under this dialog.
		var idInput = GetComponentInChildren<UIInput>();
		int value = 0;
		// The request is sent only for a non-empty value that parses as an int. For example, "abc"
		// or an empty field skips the request and shows SearchFriendText3.
		if (idInput.value != string.Empty && int.TryParse(idInput.value, out value))
		{
			yield return MonoSingleton<KjUser>.instance.StartCoroutine(KjUser.CallAPIRoutine(
			() =>
			{
				return NorvaNoServerKJ.SearchFriend(int.Parse(idInput.value));
			},
			(string json) =>
			{
				DebugHelper.Log(json);
				var results = JsonExtensions.dictionaryFromJson(json);
				// A false result shows SearchFriendText3. A true result without a non-null
				// friend_id in entry shows SearchFriendText4, and one with a friend_id opens the
				// result panel.
				if ((bool)results["result"])
				{
					var entry = results["entry"] as Dictionary<string, object>;
					//プレイヤーデータ見つかったか
					if (entry.ContainsKey("friend_id") && entry["friend_id"] != null)
					{
						var friendData = new BaseFriend(entry);

						//プレイヤー見つかった
						CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
						FindFriend(friendData);
					}
					else
					{
						CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
						var confirm = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OK);
						confirm.Title = Localization.instance.Get("Common_Dialog_Title");
						confirm.Content = Localization.instance.Get("SearchFriendText4");
					}        
				}
				else
				{
					CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
					var confirm = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OK);
					confirm.Title = Localization.instance.Get("Common_Dialog_Title");
					confirm.Content = Localization.instance.Get("SearchFriendText3");
				}
			}, true));
		}
		else
		{
			CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
			var confirm = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OK);
			confirm.Title = Localization.instance.Get("Common_Dialog_Title");
			confirm.Content = Localization.instance.Get("SearchFriendText3");
		}
	}

	/// <summary>
	/// Opens the result panel only if this dialog has not opened one yet.
	/// </summary>
	private void FindFriend(BaseFriend friendData)
	{
		//初回のみロード
		if (SearchFriendPanel == null)
		{
			SearchFriendPanel = Instantiate(SearchFriendPanelPrefab) as GameObject;
			//親をプレイヤーの親にする
			PrefabController.SetParent(SearchFriendPanel, UICamera.mainCamera.gameObject);
			SearchFriendPanel.GetComponentInChildren<FriendData>().Friend = friendData;
			// These values are set in the same frame as Instantiate, before the new panel's Start
			// runs, so Start sees FriendUserID.
			SearchFriendPanel.GetComponentInChildren<SearchFriendResult>().FriendUserID = friendData.FriendID;
		}
	}
}
