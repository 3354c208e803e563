using UnityEngine;

/// <summary>
/// Sits on a scroll view's grid and keeps the child nearest the top as the centred one. The scroll
/// views here do not scroll, so nothing moves.
/// </summary>
public class UITopOnChild : MonoBehaviour
{
	public GameObject centeredObject;

	public void Recenter()
	{
		Transform top = null;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf && (top == null || child.localPosition.y > top.localPosition.y))
			{
				top = child;
			}
		}
		centeredObject = top != null ? top.gameObject : null;
	}
}
