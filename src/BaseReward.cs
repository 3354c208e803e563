/*
 * Turns a server JSON reply into reward entries. JsonToList unwraps the reply and passes each
 * element of its reward list to FromDict, which sets Card or Item from the id prefix and reads the
 * count.
 */
using System;
using System.Collections.Generic;
using Prime31;

public class BaseReward {
    public int Count;
    public BaseItem Item;
    public BaseCard Card;
    public UnionItemType UnionItemType;

    #region parse

    public static List<BaseReward> JsonToList(string json) {
        Dictionary<string, object> dict = json.dictionaryFromJson();
        List<BaseReward> rewards = new List<BaseReward>();
        // Rewards are read only when "result" is true and an "entry" object exists; otherwise the
        // list comes back empty.
        if ((bool)dict["result"] && dict.ContainsKey("entry")) {
            IDictionary<string, object> entry = dict["entry"] as IDictionary<string, object>;
            if (entry.ContainsKey("reward")) {
                List<object> rewardList = entry["reward"] as List<object>;
                foreach (object item in rewardList) {
                    // Elements that are not dictionaries become null in FromDict and are dropped
                    // here.
                    BaseReward reward = FromDict(item as IDictionary<string, object>);
                    if (reward != null) {
                        rewards.Add(reward);
                    }
                }
            }
        }
        return rewards;
    }

    public static BaseReward FromDict(IDictionary<string, object> dict) {
        if (dict == null) {
            return null;
        }
        BaseReward reward = new BaseReward();
        if (dict.ContainsKey("item_id") && dict["item_id"] != null) {
            string id = dict["item_id"].ToString();
            // An id starting with "cr_" fills Card and one starting with "it_" fills Item; any
            // other id leaves both null and UnionItemType unset.
            if (id.StartsWith("cr_", StringComparison.Ordinal)) {
                reward.UnionItemType = global::UnionItemType.Card;
                reward.Card = new BaseCard(id);
            }
            if (id.StartsWith("it_", StringComparison.Ordinal)) {
                reward.UnionItemType = global::UnionItemType.Item;
                reward.Item = new BaseItem(id);
            }
        }
        if (dict.ContainsKey("count") && dict["count"] != null) {
            // TryParse writes 0 on failure, so "3" gives a Count of 3, while "abc" or a missing
            // key gives 0.
            int.TryParse(dict["count"].ToString(), out reward.Count);
        }
        return reward;
    }

    #endregion
}
