/*
 * Builds one gacha's display data from a parsed dictionary whose numeric values arrive as strings.
 * Fields are copied only when their key holds a non-null value. The price comes from first-play,
 * second-play or regular keys chosen by the user's play count, preferring submoney (gold) over
 * money (crystal) and setting the icon name and cost type to match. Each count_price entry becomes
 * a BaseGachaMoney that repeats this tier choice.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ガシャポンのベースクラス
/// </summary>
public class BaseGacha {
  public int GachaID;
  public string discription;
  public string GachaTitleText;
  public string image_prefix;
  public string bannerPath;
  public int Sale;
  public int Money;
  /// <summary>
  /// Defaults to 0 when user_gacha_count is absent, so first-play prices are chosen.
  /// </summary>
  public int GachaCount = 0;
  public string costIconName;
  
  public List<BaseGachaMoney> countPrice = new List<BaseGachaMoney>();
  public enum UseCostType
  {
  	Crystal,
  	Gold,
  	Glass,
  }
  public UseCostType usecosttype;
	
  public BaseGacha(Dictionary<string, object> dict) 
  {
    // A null dictionary leaves every field at its default and countPrice empty.
    if (dict == null) return;

    if (dict.ContainsKey("gacha_id") && dict["gacha_id"] != null)
    {
      // Values are cast to string before parsing, so a boxed number throws InvalidCastException
      // and non-numeric text throws FormatException.
      this.GachaID = int.Parse((string)dict["gacha_id"]);
    }

    if (dict.ContainsKey("title") && dict["title"] != null)
    {
      this.GachaTitleText = (string)dict["title"];
    }

    if (dict.ContainsKey("description") && dict["description"] != null)
    {
      this.discription = (string)dict["description"];
    }

    if (dict.ContainsKey("sale") && dict["sale"] != null)
    {
      this.Sale = int.Parse((string)dict["sale"]);
    }

    if (dict.ContainsKey("image_prefix") && dict["image_prefix"] != null)
    {
      this.image_prefix = (string)dict["image_prefix"];
    }

    if (dict.ContainsKey("banner") && dict["banner"] != null)
    {
      this.bannerPath = (string)dict["banner"];
    }

    //ガチャボタンに表示する値段を切り替えるのに、
    //残りのガチャ回数が取れていないとダメなので今回取得できるように
    if(dict.ContainsKey("user_gacha_count") && dict["user_gacha_count"] != null)
    {
		GachaCount = int.Parse((string)dict["user_gacha_count"]);
    }

    //初回・2回目のガチャであれば通常価格が返ってくるはずなのでそちらで判定
	DebugHelper.Log("user_gacha_count : "+GachaCount);
  // Example: count 1 with submoney_2nd_price "300" and money_2nd_price "50" gives Money 300, icon
  // "gold" and Gold. If neither key of the tier exists, Money stays 0, costIconName stays null and
  // usecosttype stays Crystal, the enum's zero value.
  if (GachaCount == 0)
    {
      if (dict.ContainsKey("submoney_1st_price") && dict["submoney_1st_price"] != null)
      {
        this.Money = int.Parse((string)dict["submoney_1st_price"]);
        costIconName = "gold";
        usecosttype = UseCostType.Gold;
      }
      else if(dict.ContainsKey("money_1st_price") && dict["money_1st_price"] != null)
      {
          this.Money = int.Parse((string)dict["money_1st_price"]);
          costIconName = "crystal";
          usecosttype = UseCostType.Crystal;
      }
    }
    else if(GachaCount == 1)
    {
      if (dict.ContainsKey("submoney_2nd_price") && dict["submoney_2nd_price"] != null)
      {
        this.Money = int.Parse((string)dict["submoney_2nd_price"]);
        costIconName = "gold";
        usecosttype = UseCostType.Gold;
      }
      else if(dict.ContainsKey("money_2nd_price") && dict["money_2nd_price"] != null)
      {
          this.Money = int.Parse((string)dict["money_2nd_price"]);
          costIconName = "crystal";
          usecosttype = UseCostType.Crystal;
      }
    }
    else
    {
      // Any count other than 0 or 1 uses the regular prices.
      if (dict.ContainsKey("submoney") && dict["submoney"] != null)
      {
        this.Money = int.Parse((string)dict["submoney"]);
        costIconName = "gold";
        usecosttype = UseCostType.Gold;
      }
      else if(dict.ContainsKey("money") && dict["money"] != null)
      {
          this.Money = int.Parse((string)dict["money"]);
          costIconName = "crystal";
          usecosttype = UseCostType.Crystal;
      }
    }

    if(dict.ContainsKey("count_price") && dict["count_price"] != null)
    {
      List<object> countPrices = dict["count_price"] as List<object>;
      foreach(var countPrice in countPrices)
      {
        // A non-dictionary entry yields null here, so BaseGachaMoney returns early and a
        // zero-valued price is still added.
        Dictionary<string,object> priceDict = countPrice as Dictionary<string,object>;
        var price = new BaseGachaMoney(priceDict);
        this.countPrice.Add(price);
      }
    }
  }
}
