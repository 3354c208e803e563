/*
 * Menu button handlers for the inventory area. Each non-empty handler plays the open-menu sound,
 * then loads its scene through ScreenTransition: Inventory, InventoryFuse, InventorySell, CardOpen
 * or LeaderSet.
 */
using UnityEngine;

public class InventoryMenu : MonoBehaviour
{

    public UISprite CardOpenButton;

    private void InventoryButtonClick()
    {
        KjSoundMaster.OpenMenu();
        ScreenTransition.LoadLevel("Inventory");
    }

    private void InventoryFuseButtonClick()
    {
        KjSoundMaster.OpenMenu();
        ScreenTransition.LoadLevel("InventoryFuse");
    }

    private void InventorySellButtonClick()
    {
        KjSoundMaster.OpenMenu();
        ScreenTransition.LoadLevel("InventorySell");
    }

    private void InventoryMigiPoweUpButtonClick()
    {
    }
    private void InventoryCardOpenButtonClick()
    {
        KjSoundMaster.OpenMenu();
        ScreenTransition.LoadLevel("CardOpen");
    }

    private void InventorySetLeaderButtonClick()
    {
        KjSoundMaster.OpenMenu();
        ScreenTransition.LoadLevel("LeaderSet");
    }
}
