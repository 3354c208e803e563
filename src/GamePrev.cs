using UnityEngine;

/// <summary>
/// The screen before a run (the GamePrev scene): the tips and the battle cards to keep or shuffle
/// before the start.
/// </summary>
public class GamePrev : MonoBehaviour
{
	public GameObject TipPanel;
	public ShufflePanel ShufflePanel;
}
