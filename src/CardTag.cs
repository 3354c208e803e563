using UnityEngine;

/// <summary>
/// The number on a selected card tile: its place in the order the cards were chosen.
/// </summary>
public class CardTag : MonoBehaviour
{
	public UILabel NumberLabel;

	int number;

	public int Number
	{
		get { return number; }
		set
		{
			number = value;
			NumberLabel.text = number.ToString();
		}
	}
}
