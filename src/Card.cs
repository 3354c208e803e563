using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A card box: it holds one card of the card master, drawn when it drops.
/// </summary>
public class Card : Drop
{
	public BaseCard Content;

	public override void SetItemInfos(BaseItem infos)
	{
		base.SetItemInfos(infos);
		if (KjUser.Cards != null && KjUser.Cards.Count > 0)
		{
			List<string> ids = new List<string>(KjUser.Cards.Keys);
			Content = new BaseCard(ids[Random.Range(0, ids.Count)]);
		}
	}
}
