/*
 * Shows a card's cost and owned count as labels prefixed with "x" and forwards clicks to Clicked;
 * assigning null keeps the old text.
 */
using System;
using UnityEngine;
using Common;

public class TCard : MonoBehaviour
{
	public UILabel useGlassLabel;
	public UILabel haveTreasureLabel;

	public Action Clicked;

	BaseTCard tcard;
	public BaseTCard Card
	{
		set
		{
			tcard = value;

			if(tcard != null) {
				useGlassLabel.text = "x" + tcard.Cost;
				haveTreasureLabel.text = "x" + tcard.Count;
			}
		}
		get
		{
			return tcard;
		}
	}

	void OnClick()
	{
		if (Clicked != null)
			Clicked();
	}
}
