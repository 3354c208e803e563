public enum CardViewType
{
	CardViewByIcon,
	CardViewByDetail,
}

/// <summary>
/// Each Up value and its Down value sit four apart. For example, CardSortByRareUp is 1 and
/// CardSortByRareDown is 5.
/// </summary>
public enum CardSortType
{
	CardSortByUniqIdUp,
	CardSortByRareUp,
	CardSortByCdTypeUp,
	CardSortByLvUp,
	CardSortByUniqIdDown,
	CardSortByRareDown,
	CardSortByCdTypeDown,
	CardSortByLvDown,
}

public enum CardType
{
	//以下の4カテゴリはサーバー的に決められたカード属性
	
	Education,	//教育：combo add
	Active,		//アクティブ：効果範囲指定可能
	Passive,	//パッシブ：効果範囲指定不可能
	Leader,		//リーダー：その他
	Member = Education,	// the education card, as the gacha names it
}

/// <summary>
/// Declaration order differs from the names: type03 is 1 and type02 is 2.
/// </summary>
public enum MigyTypeSprite
{
	type01,
	type03,
	type02,
}

/// <summary>
/// A card's rare value (0 to 8, in RareTextEffect.Rare's order): SR is the super rare one.
/// </summary>
public enum Card_Rarity
{
	SR = 6,
}
