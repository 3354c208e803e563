using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The list of friends and helpers to take into a run (the Friend scene).
/// </summary>
public class FriendSellectPanel : MonoBehaviour
{
	public List<GameObject> FriendsObjects = new List<GameObject>();
}
