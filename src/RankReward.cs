/*
 * Shows one reward tier: setting BaseRewardData fills the rank label, and Start then spawns one
 * item view per reward, so the data must be assigned before Start runs.
 */
using UnityEngine;

public class RankReward : MonoBehaviour {
    public UILabel RankText;

    BaseRewardData baseRewardData;
    public GameObject RankRewardItemPrefab;
    public GameObject RankRewardItemParent;
    public BaseRewardData BaseRewardData {
        set {
            baseRewardData = value;
            // A single rank uses the one-argument format; a range passes both bounds.
            if (baseRewardData.rankStart == baseRewardData.rankEnd) {
                RankText.text = string.Format(Localization.instance.Get("RankingOrder2"), baseRewardData.rankStart);
            } else {
                RankText.text = string.Format(Localization.instance.Get("RankingOrder1"), baseRewardData.rankStart, baseRewardData.rankEnd);
            }
        }
    }

    // Use this for initialization
    void Start () {
        for (int i = 0; i < baseRewardData.ItemsList.Count; i++) {
            GameObject go = Instantiate(RankRewardItemPrefab) as GameObject;
            Common.PrefabController.SetParent(go, RankRewardItemParent);
            // Items sit 200 units apart from x = -400, so the third item (i = 2) lands at x = 0.
            go.transform.localPosition = new Vector3(-400 + 200 * i, 0);

            go.GetComponent<RankRewardItem>().RewardItem = baseRewardData.ItemsList[i];
        }
	}
}
