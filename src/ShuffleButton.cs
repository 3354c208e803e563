using UnityEngine;

/// <summary>
/// Draws new battle cards for those not kept; it can be used once the cards are dealt, and not
/// while a request is on its way.
/// </summary>
public class ShuffleButton : MonoBehaviour
{
	public bool Enabled;
	public ShufflePanel Panel;

	void OnClick()
	{
		if (Enabled)
		{
			KjSoundMaster.Decide();
			Panel.StartCoroutine(Panel.ShuffleRoutine());
		}
	}
}
