using UnityEngine;

/// <summary>
/// When clicked it moves the hiliteObj to the same position as the button, then plays its TweenAlpha.
/// hiliteObj is a GameObject typically named "hilite", it is the child of the page.
/// </summary>
public class ButtonHighlight : MonoBehaviour
{
	#region "edit in inspector"
	
	public GameObject hiliteObj;
	#endregion
	
	/// <summary>
	/// Moves the shared highlight to this button and plays its fade from the start, so quick clicks
	/// restart it.
	/// </summary>
	void OnClick()
	{
		//move the hilite object to the button position, and start the tween.
		hiliteObj.transform.position = transform.position;
		hiliteObj.GetComponent<TweenAlpha>().ResetToBeginning();
		hiliteObj.GetComponent<TweenAlpha>().PlayForward();
	}
}
