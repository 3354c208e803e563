/*
 * Gathers the ItemCode children, in hierarchy order, as slots that shops fill by index.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShopItemListPanel : MonoBehaviour
{
    public List<ItemCode> Items = new List<ItemCode>();

    void Awake()
    {
        Initialize();
    }

    public void Initialize()
    {
        Items = this.GetComponentsInChildren<ItemCode>().ToList();
    }
}
