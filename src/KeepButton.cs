using UnityEngine;

/// <summary>
/// Keeps its battle card through a shuffle: a tap turns it on or off, and the mark shows it.
/// </summary>
public class KeepButton : MonoBehaviour
{
	public GameObject KeptMark;

	bool kept;

	public bool Kept
	{
		get { return kept; }
		set
		{
			kept = value;
			KeptMark.SetActive(value);
		}
	}

	void OnClick()
	{
		KjSoundMaster.Decide();
		Kept = !kept;
	}
}
