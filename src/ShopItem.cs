/*
 * Holds the product catalog for the three currency shops: ShopItemCode names fifteen products, and
 * the static Map built on first use of ShopItem ties each code to an item. Each item carries its
 * count, price, sprite and format strings. The label and confirm properties fill those formats
 * with the item's numbers, and CrystalShopItem swaps the integer price for PriceString, the store
 * text that MainShop writes into gold items.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ShopItem
{
    /// <summary>
    /// Five codes per currency in the slot order MainShop uses; they serve as Map keys.
    /// </summary>
    public enum ShopItemCode
    {
        GoldItem1,

        GoldItem5,

        GoldItem9,

        GoldItem20,

        GoldItem39,

        SilverItem1,

        SilverItem10,

        SilverItem100,

        SilverItem500,

        SilverItem1000,

        GlassItem1,

        GlassItem2,

        GlassItem3,

        GlassItem4,

        GlassItem5
    }

    /// <summary>
    /// MainShop's UpdateInfo overrides overwrite Count for every shop and Price for silver and
    /// glass.
    /// </summary>
    public int Price;
    public int Count;
    /// <summary>
    /// Set for the coin and glass items; crystal items leave it false.
    /// </summary>
    public bool PriceIconEnabled;
    public string SpriteName;
    /// <summary>
    /// CountLabelFormat and PriceLabelFormat take one argument; ConfirmFormat takes the price as
    /// {0} and the count as {1}.
    /// </summary>
    public string CountLabelFormat;
    public string PriceLabelFormat;
    public string ConfirmFormat;

    /// <summary>
    /// Runs once before the first use of ShopItem, and InitMap reads the confirm formats through
    /// Localization.instance, so localization must be ready by then.
    /// </summary>
    static ShopItem()
    {
        if (Map == null) {
            InitMap();
        }
    }

    /// <summary>
    /// For example, CountLabelFormat "{0}枚" with Count 10 gives "10枚".
    /// </summary>
    public string CountLabel
    {
        get
        {
            return string.Format(this.CountLabelFormat, this.Count);
        }
    }

    /// <summary>
    /// Virtual so CrystalShopItem can print its text price; here Price 500 with "{0}" gives "500".
    /// </summary>
    public virtual string PriceLabel
    {
        get
        {
            return string.Format(this.PriceLabelFormat, this.Price);
        }
    }

    public virtual string ConfirmText
    {
        get
        {
            return string.Format(this.ConfirmFormat, this.Price, this.Count);
        }
    }

    public static IDictionary<ShopItem.ShopItemCode, ShopItem> Map;

    #region private method

    /// <summary>
    /// Builds all fifteen entries, and Dictionary.Add throws on a repeated key, so each code can
    /// appear only once. Crystal items cost 100 per unit (39 for 3900), coin items 1 per unit and
    /// glass items 1000 per unit. For coins and glass these prices are replaced once UpdateInfo
    /// runs.
    /// </summary>
    private static void InitMap()
    {
        Map = new Dictionary<ShopItemCode, ShopItem>();

        var sprite_crystal = "crystal";

        #region ================ 課金 ================

        var confirm = Localization.instance.Get("SHOP_BUYCRYSTAL_FORMAT");
        // This count format is reassigned per group, while price_f is shared by all three groups.
        var countLabel_f = "{0}個";
        var price_f = "{0}";

        var shopItem = new CrystalShopItem { Count = 1, Price = 100, SpriteName = sprite_crystal, CountLabelFormat = countLabel_f, PriceLabelFormat = price_f, ConfirmFormat = confirm };
        Map.Add(ShopItemCode.GoldItem1, shopItem);

        shopItem = new CrystalShopItem { Count = 5, Price = 500, SpriteName = sprite_crystal, CountLabelFormat = countLabel_f, PriceLabelFormat = price_f, ConfirmFormat = confirm };
        Map.Add(ShopItemCode.GoldItem5, shopItem);

        shopItem = new CrystalShopItem { Count = 9, Price = 900, SpriteName = sprite_crystal, CountLabelFormat = countLabel_f, PriceLabelFormat = price_f, ConfirmFormat = confirm };
        Map.Add(ShopItemCode.GoldItem9, shopItem);

        shopItem = new CrystalShopItem { Count = 20, Price = 2000, SpriteName = sprite_crystal, CountLabelFormat = countLabel_f, PriceLabelFormat = price_f, ConfirmFormat = confirm };
        Map.Add(ShopItemCode.GoldItem20, shopItem);

        shopItem = new CrystalShopItem { Count = 39, Price = 3900, SpriteName = sprite_crystal, CountLabelFormat = countLabel_f, PriceLabelFormat = price_f, ConfirmFormat = confirm };
        Map.Add(ShopItemCode.GoldItem39, shopItem);

        #endregion ================ 課金 ================

        var sprite_coin = "icon_03";
        #region ================ マナコイン ================

        confirm = Localization.instance.Get("SHOP_BUYCOIN_FORMAT");
        // Only the confirm text and count format change for this group; each item keeps the values
        // the variables held when it was built.
        countLabel_f = "{0}枚";

        ShopItem coinItem = new ShopItem { Count = 1, Price = 1, SpriteName = sprite_coin, CountLabelFormat = countLabel_f, PriceLabelFormat = price_f, ConfirmFormat = confirm, PriceIconEnabled = true };
        Map.Add(ShopItemCode.SilverItem1, coinItem);

        coinItem = new ShopItem { Count = 10, Price = 10, SpriteName = sprite_coin, CountLabelFormat = countLabel_f, PriceLabelFormat = price_f, ConfirmFormat = confirm, PriceIconEnabled = true };
        Map.Add(ShopItemCode.SilverItem10, coinItem);

        coinItem = new ShopItem { Count = 100, Price = 100, SpriteName = sprite_coin, CountLabelFormat = countLabel_f, PriceLabelFormat = price_f, ConfirmFormat = confirm, PriceIconEnabled = true };
        Map.Add(ShopItemCode.SilverItem100, coinItem);

        coinItem = new ShopItem { Count = 500, Price = 500, SpriteName = sprite_coin, CountLabelFormat = countLabel_f, PriceLabelFormat = price_f, ConfirmFormat = confirm, PriceIconEnabled = true };
        Map.Add(ShopItemCode.SilverItem500, coinItem);

        coinItem = new ShopItem { Count = 1000, Price = 1000, SpriteName = sprite_coin, CountLabelFormat = countLabel_f, PriceLabelFormat = price_f, ConfirmFormat = confirm, PriceIconEnabled = true };
        Map.Add(ShopItemCode.SilverItem1000, coinItem);

        #endregion ================ マナコイン ================

        var sprite_glass = "icon_01";

        #region ================ しずくの欠片 ================

        confirm = Localization.instance.Get("SHOP_BUYGLASS_FORMAT");
        countLabel_f = "{0}個";

        coinItem = new ShopItem { Count = 1, Price = 1000, SpriteName = sprite_glass, CountLabelFormat = countLabel_f, PriceLabelFormat = price_f, ConfirmFormat = confirm, PriceIconEnabled = true };
        Map.Add(ShopItemCode.GlassItem1, coinItem);

        coinItem = new ShopItem { Count = 2, Price = 2000, SpriteName = sprite_glass, CountLabelFormat = countLabel_f, PriceLabelFormat = price_f, ConfirmFormat = confirm, PriceIconEnabled = true };
        Map.Add(ShopItemCode.GlassItem2, coinItem);

        coinItem = new ShopItem { Count = 3, Price = 3000, SpriteName = sprite_glass, CountLabelFormat = countLabel_f, PriceLabelFormat = price_f, ConfirmFormat = confirm, PriceIconEnabled = true };
        Map.Add(ShopItemCode.GlassItem3, coinItem);

        coinItem = new ShopItem { Count = 4, Price = 4000, SpriteName = sprite_glass, CountLabelFormat = countLabel_f, PriceLabelFormat = price_f, ConfirmFormat = confirm, PriceIconEnabled = true };
        Map.Add(ShopItemCode.GlassItem4, coinItem);

        coinItem = new ShopItem { Count = 5, Price = 5000, SpriteName = sprite_glass, CountLabelFormat = countLabel_f, PriceLabelFormat = price_f, ConfirmFormat = confirm, PriceIconEnabled = true };
        Map.Add(ShopItemCode.GlassItem5, coinItem);

        #endregion ================ しずくの欠片 ================
    }

    #endregion
}

public class CrystalShopItem : ShopItem
{
    /// <summary>
    /// Set by MoneyShop_UpdateInfo from the store; until then it is null and formats as empty text.
    /// </summary>
    public string PriceString;

    public override string PriceLabel
    {
        get
        {
            return string.Format(this.PriceLabelFormat, this.PriceString);
        }
    }

    /// <summary>
    /// Same argument order as the base: price text as {0}, Count as {1}.
    /// </summary>
    public override string ConfirmText
    {
        get
        {
            return string.Format(this.ConfirmFormat, this.PriceString, this.Count);
        }
    }
}
