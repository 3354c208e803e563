/// <summary>
/// The educate screen's list: the cards to feed Migi, with the cost of the selection and a
/// confirm button that goes back to the educate panel.
/// </summary>
public class EducateInventoryPanel : InventoryPanel
{
}
