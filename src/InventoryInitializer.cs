/*
 * Shows the plain inventory screen: Start titles the InventoryPanel on centerpanel, places it
 * off-screen right, then fades it to the center.
 */
using UnityEngine;
using Prime31;

public class InventoryInitializer : BaseInitializer
{
    private void Start()
    {
        SetCardTable();
    }

    /// <summary>
    /// Cartableの中身を作成
    /// </summary>
    private void SetCardTable()
    {
        var panel = centerpanel.GetComponent<InventoryPanel>();
        panel.Message = Localization.instance.Get("INVENTORY_TITLE");
        Move(centerpanel, DockType.OutsideRight, 0f);
        FadeMove(centerpanel, DockType.Center, 0f);

    }
}
