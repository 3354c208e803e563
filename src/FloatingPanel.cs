/*
 * Shows a floating sprite at a given spot and sets its tween to bob 20 units below and above it; a
 * call while it is already visible changes nothing.
 */
using UnityEngine;

public class FloatingPanel : MonoBehaviour 
{
	public UISprite FloatingImage;

	public void Show(Vector3 pos, Vector3 offset)
	{
		if(!FloatingImage.gameObject.activeSelf)
		{
			// The world position is applied first, then the offset is added in local space, so the
			// offset is measured in the parent's units.
			FloatingImage.transform.position = pos;
			Vector3 offsetPosition = FloatingImage.transform.localPosition;
			offsetPosition += offset;
			FloatingImage.transform.localPosition = offsetPosition;

			
			TweenPosition tween = FloatingImage.GetComponent<TweenPosition>();
			Vector3 from = offsetPosition;
			from.y -= 20;
			Vector3 to = offsetPosition;
			to.y += 20;

			tween.from = from;
			tween.to = to;
			
			FloatingImage.gameObject.SetActive(true);
		}
	}

	public void Hide()
	{
		FloatingImage.gameObject.SetActive(false);
	}
}
