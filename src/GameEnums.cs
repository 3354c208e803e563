/// <summary>
/// Small game enums: a wait/start flag and a union item kind.
/// </summary>
public enum SupportFinishFlag
{
	Wait,
	Start,
}

public enum UnionItemType
{
	None,
	Item,
	Card,
}
