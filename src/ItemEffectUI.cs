/*
 * Shows icons for the items currently in effect in a fixed row of sprites, where slot i shows
 * DisplayedItems[i]. StartEffect appends an item and lights the next free slot. StopEffect removes
 * an item and redraws the slots, so the icons after it shift one slot left.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemEffectUI : MonoBehaviour
{

    public UISprite[] Sprites; //把ItemPanel中放置道具图标的Sprite拖给它

    class ItemIcon
    {
    }

    /// <summary>
    /// 目前ItemElement所代表的道具的集合
    /// </summary>
    List<Item.ItemElement> DisplayedItems = new List<Item.ItemElement>();

    /// <summary>
    /// 有使用道具时，把响应的道具图标放到ItemPanel中
    /// </summary>
    /// <param name="itemToAdd">道具代号</param>
    public void StartEffect(Item.ItemElement itemToAdd)
    {
        // Duplicates are ignored, so each item appears at most once; adding more distinct items
        // than there are sprites throws an index error.
        if (!DisplayedItems.Contains(itemToAdd))
        {
            DisplayedItems.Add(itemToAdd);
            // The sprite name is the prefix followed by the item's integer value, so value 3 gives
            // "it_000003".
            Sprites[DisplayedItems.Count - 1].spriteName = "it_00000" + (int)itemToAdd;
            Sprites[DisplayedItems.Count - 1].enabled = true;
        }
    }

    void updateDisplay()
    {
        for (int i = 0; i < Sprites.Length; i++)
        {
            if (i < DisplayedItems.Count)
            {
                Sprites[i].spriteName = "it_00000" + (int)DisplayedItems[i];
                Sprites[i].enabled = true;
            }
            else
            {
                // Slots past the end of the list are hidden.
                Sprites[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// 道具效果结束时，把响应的道具图标从ItemPanel中去掉
    /// </summary>
    /// <param name="itemToRemove">道具代号</param>
    public void StopEffect(Item.ItemElement itemToRemove)
    {
        if (DisplayedItems.Contains(itemToRemove))
        {
            int index = DisplayedItems.FindIndex(x => x == itemToRemove);
            // The removed icon is hidden at its old slot, then updateDisplay rewrites the
            // remaining slots. Removing the second of three items moves the third into slot 1 and
            // hides slot 2.
            Sprites[index].enabled = false;
            DisplayedItems.RemoveAt(index);
            updateDisplay();
            
        }
    }

}
