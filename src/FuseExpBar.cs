using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The base card's level beside the number of materials chosen for it, as "+n" (shown only when
/// there are any).
/// </summary>
public class FuseExpBar : MonoBehaviour
{
	public UILabel LvLabel;
	public UILabel GainedLabel;

	public BaseCard Origin
	{
		set
		{
			LvLabel.text = value != null ? string.Format("Lv.{0}", value.lv) : string.Empty;
			FuseCards = new List<BaseCard>();
		}
	}

	public List<BaseCard> FuseCards
	{
		set
		{
			GainedLabel.text = "+" + value.Count;
			GainedLabel.gameObject.SetActive(value.Count > 0);
		}
	}
}
