/// <summary>
/// The fuse screen's first list: a tap on a card that can evolve chooses it as the base card.
/// </summary>
public class FuseBaseInventoryPanel : InventoryPanel
{
}
