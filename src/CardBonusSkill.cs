/// <summary>
/// The skill of a card that only gives bonuses: its card's target rates count while it is in use
/// (for a leader or passive card, the whole run).
/// </summary>
public class CardBonusSkill : ASkill
{
	public CardBonusSkill(BaseCard cardInfo) : base(cardInfo)
	{
	}
}
