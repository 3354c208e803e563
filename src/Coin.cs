/// <summary>
/// A coin: worth Rate coins (the item's "rate" in the Items table when it has one).
/// </summary>
public class Coin : Drop
{
	public int Rate = 1;

	public override void SetItemInfos(BaseItem infos)
	{
		base.SetItemInfos(infos);
		if (infos != null && infos.rate > 0)
		{
			Rate = infos.rate;
		}
	}
}
