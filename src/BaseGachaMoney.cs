/*
 * Holds one count-based price option for a gacha, parsed from a dictionary. Values go through
 * ToString before int.Parse, so they may be strings or boxed numbers. Money is chosen by its own
 * user_gacha_count, using the same three tiers and submoney-first order as BaseGacha, but no
 * currency type is recorded.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseGachaMoney {
  public int count;
  public int money;
  public int gachaCount = 0;

  public BaseGachaMoney(Dictionary<string, object> dict) 
  {
    // Null input leaves count, money and gachaCount at 0.
    if (dict == null) return;

    if (dict.ContainsKey("count") && dict["count"] != null)
    {
      this.count = int.Parse(dict["count"].ToString());
			DebugHelper.Log("count : "+count);
    }

    //ガチャボタンに表示する値段を切り替えるのに、
    //残りのガチャ回数が取れていないとダメなので今回取得できるように
    if(dict.ContainsKey("user_gacha_count") && dict["user_gacha_count"] != null)
    {
	gachaCount = int.Parse(dict["user_gacha_count"].ToString());
    }
    
    // Example: with no user_gacha_count and only money_1st_price 100, money becomes 100. With no
    // matching key, money stays 0.
    if(gachaCount == 0)
    {
    	if (dict.ContainsKey("submoney_1st_price") && dict["submoney_1st_price"] != null)
    	{
        	money = int.Parse(dict["submoney_1st_price"].ToString());
			DebugHelper.Log("money : "+money);
    	}
	    else if(dict.ContainsKey("money_1st_price") && dict["money_1st_price"] != null)
	    {
	    	money = int.Parse(dict["money_1st_price"].ToString());
			DebugHelper.Log("money : "+money);
	    }
    }
    else if(gachaCount == 1)
    {
    	if (dict.ContainsKey("submoney_2nd_price") && dict["submoney_2nd_price"] != null)
    	{
        	money = int.Parse(dict["submoney_2nd_price"].ToString());
			DebugHelper.Log("money : "+money);
    	}
	    else if(dict.ContainsKey("money_2nd_price") && dict["money_2nd_price"] != null)
	    {
	    	money = int.Parse(dict["money_2nd_price"].ToString());
			DebugHelper.Log("money : "+money);
	    }
    }
    else
    {
    	if (dict.ContainsKey("submoney") && dict["submoney"] != null)
    	{
        	money = int.Parse(dict["submoney"].ToString());
			DebugHelper.Log("money : "+money);
    	}
	    else if(dict.ContainsKey("money") && dict["money"] != null)
	    {
	    	money = int.Parse(dict["money"].ToString());
			DebugHelper.Log("money : "+money);
	    }
    }
  }
}
