/*
 * Wraps an id as a card or an item, chosen by its prefix by the same rule as BaseReward.FromDict,
 * and formats its name with a count for display.
 */
using System;

/// <summary>
/// 対象の既存カードid、item_id 日本語名にのみ対応。
/// </summary>
public class BaseUnionItem {
    public string title;
    public string image;
    public BaseCard Card;
    public BaseItem Item;
    public UnionItemType UnionItemType;
    public string Id;
    public BaseUnionItem(string id) {
        Id = id;
        if (Id.StartsWith("cr_", StringComparison.Ordinal)) {
            UnionItemType = global::UnionItemType.Card;
            Card = new BaseCard(Id);
        }

        if (Id.StartsWith("it_", StringComparison.Ordinal)) {
            UnionItemType = global::UnionItemType.Item;
            Item = new BaseItem(Id);
        }
    }

    /// <summary>
    /// get count item name.
    /// </summary>
    public string GetCountText(int count) {
        switch (UnionItemType) {
            case global::UnionItemType.Card:
                // For a card named X and a count of 2 this yields "X × 2"; a type other than Card
                // or Item gives an empty string.
                return Card.name_jp + " × " + count;

            case global::UnionItemType.Item:
                return Item.title + " × " + count;
        }

        return string.Empty;
    }
}
