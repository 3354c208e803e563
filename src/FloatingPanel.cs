using UnityEngine;

public class FloatingPanel : MonoBehaviour 
{
	public UISprite FloatingImage;

	public void Show(Vector3 pos, Vector3 offset)
	{
		// Does nothing while the image is already shown, so a repeated call does not move it.
		if(!FloatingImage.gameObject.activeSelf)
		{
			FloatingImage.transform.position = pos;
			Vector3 VOffset = FloatingImage.transform.localPosition;
			VOffset += offset;
			FloatingImage.transform.localPosition = VOffset;

			
			TweenPosition TPos = FloatingImage.GetComponent<TweenPosition>();
			Vector3 from = VOffset;
			// The bob runs 20 units below to 20 units above the offset position.
			from.y -= 20;
			Vector3 to = VOffset;
			to.y += 20;

			TPos.from = from;
			TPos.to = to;
			
			FloatingImage.gameObject.SetActive(true);
		}
	}

	public void Hide()
	{
		FloatingImage.gameObject.SetActive(false);
	}
}
