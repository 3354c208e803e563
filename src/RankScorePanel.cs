/*
 * Popup showing the player's own weekly stats, taken from RankingInitializer.UserRankData at
 * Start. Closing plays the tween in reverse and destroys the popup when it finishes.
 */
using UnityEngine;

public class RankScorePanel : MonoBehaviour
{
	public UITweener Tweener;
	public RankingInitializer Parent;
	public RankUserInfo Info;
	
	// Use this for initialization
	void Start ()
	{
		Parent = FindObjectOfType(typeof(RankingInitializer)) as RankingInitializer;
		Info.Rank = Parent.UserRankData;
	}

	void Update()
	{

	}
	
	private void CloseButtonClick()
	{
		EventDelegate.Add(Tweener.onFinished, () => { DestroyObject(gameObject); }, true);
		Tweener.PlayReverse();
	}
}
