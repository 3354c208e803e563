using UnityEngine;

/// <summary>
/// The card detail's button rows: with the leader buttons, and without them.
/// </summary>
public class CardDetailDialog : MonoBehaviour
{
	public GameObject LeaderPanel;
	public GameObject NoLeaderPanel;
}
