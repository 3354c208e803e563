/*
 * Forwards a click to the controller, opening shop ShopID.
 */
using UnityEngine;

public class ShopSelectButton : MonoBehaviour
{
    public ShopController Parent;
    public int ShopID;

    void OnClick()
    {
        Parent.ShopMenuButtonClick(ShopID);
    }
}
