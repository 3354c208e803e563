/*
 * Shows one reward item with its count. It can also stamp it, showing the stamp and playing the
 * scale tween after half a second.
 */
using UnityEngine;

public class Reward : MonoBehaviour
{
	public GameObject StampObject;
	public TweenScale Tweener;
	public UILabel ItemNumLabel;
	public UnionItem UnionItem;

	public void SetReward(BaseUnionItem item, int count)
	{
		UnionItem.Item = item;
		// For example, a count of 3 shows "×3".
		ItemNumLabel.text = "×" + count;
	}

	public void SetStamp()
	{
		StampObject.SetActive(true);
		Tweener.delay = 0.5f;
		Tweener.PlayForward();
	}
}
