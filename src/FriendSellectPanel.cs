using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The list of friends and helpers to take into a run (the Friend scene): the helpers
/// (friend/getHelperList.php), then the friends (friend/getFriendList.php), one FriendPanel each.
/// </summary>
public class FriendSellectPanel : MonoBehaviour
{
	public List<GameObject> FriendsObjects = new List<GameObject>();
	public GameObject FriendPanelPrefab;
	public UIGrid Grid;

	IEnumerator Start()
	{
		yield return KjUser.instance.StartCoroutine(KjUser.CallAPIRoutine(NorvaNoServerKJ.GetHelperList, (string json) => AddFriends(json)));
		yield return KjUser.instance.StartCoroutine(KjUser.CallAPIRoutine(NorvaNoServerKJ.GetFriendList, (string json) => AddFriends(json)));
		Grid.Reposition();
	}

	/// <summary>
	/// A panel for each player of the reply's entry list; none when the reply failed.
	/// </summary>
	void AddFriends(string json)
	{
		foreach (Dictionary<string, object> entry in JsonHelper.GetEntryList(json))
		{
			GameObject panel = Instantiate(FriendPanelPrefab) as GameObject;
			Common.PrefabController.SetParent(panel, Grid.gameObject);
			panel.GetComponent<FriendPanel>().Friend = new BaseFriend(entry);
			FriendsObjects.Add(panel);
		}
	}
}
