using UnityEngine;

/// <summary>
/// Draws new battle cards for those not kept; it can be used once the cards are dealt.
/// </summary>
public class ShuffleButton : MonoBehaviour
{
	public bool Enabled;
}
