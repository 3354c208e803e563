/*
 * Reward popup that reads the BaseRankReward held by the scene's RankingInitializer, shows the
 * week's dates and instantiates one RankReward row per tier inside a scroll view. Closing plays
 * the tweener backwards and destroys the popup once the tween finishes.
 */
using UnityEngine;

public class RankRewardList : MonoBehaviour
{
    public UILabel underTextLabel;
    public GameObject RewardParent;
    public GameObject RewardPrefab;
    public UITweener Tweener;
    public RankingInitializer Parent;
    public UILabel weeklyEventDayLabel;

    private BaseRankReward baseReward;
    
    void Start()
    {
        underTextLabel.text = Localization.instance.Get("RankingRewardText");
        Parent = FindObjectOfType(typeof(RankingInitializer)) as RankingInitializer;
        baseReward = Parent.RankRewardList;
        // Passes six arguments (start year, month, day, then end year, month, day) as indices 0 to
        // 5 of the localized format.
        weeklyEventDayLabel.text = string.Format(Localization.instance.Get("RankingWeek"), baseReward.start_dt.Year, baseReward.start_dt.Month, baseReward.start_dt.Day,
                                                baseReward.end_dt.Year, baseReward.end_dt.Month, baseReward.end_dt.Day);
        for (int i = 0; i < baseReward.list.Count; i++)
        {
            GameObject item = Instantiate(RewardPrefab) as GameObject;
            Common.PrefabController.SetParent(item, RewardParent);
            // Rows are spaced 220 units apart going down from y 190, so the third row sits at
            // -250.
            item.transform.localPosition = new Vector3(0, 190 - (i * 220));

            item.GetComponent<RankReward>().BaseRewardData = baseReward.list[i];
	
            item.GetComponentInChildren<UIDragScrollView>().scrollView = RewardParent.GetComponent<UIScrollView>();
            
        }
        RewardParent.GetComponent<UIScrollView>().ResetPosition();

    }

    void Update()
    {
    }

    private void CloseButtonClick()
    {
        EventDelegate.Add(Tweener.onFinished, () => { DestroyObject(gameObject); }, true);
        Tweener.PlayReverse();
    }
}
