/*
 * Sets up the ranking screen. Start fills the localized labels and launches a coroutine that shows
 * the communicating panel and fetches, one after the other, the top-ten weekly ranking with the
 * player's own entry and then the weekly rewards. The ranking callback stores UserRankData and
 * builds a scroll list of RankData rows, or shows a message when the list is empty. The reward and
 * score popups later read RankRewardList and UserRankData. When LastScene is set, back navigation
 * clears it and returns to Quest.
 */
using System.Collections;
using System;
using UnityEngine;

public class RankingInitializer : BaseInitializer
{
	public UIPanel RankingPanel;
	public GameObject RewardPrefab;
	public GameObject ScorePrefab;
	public GameObject Rank;
	public GameObject RankParent;
	public UILabel RankText1, RankText2, RankText3;
	public UILabel StaminaLabel;
	public UILabel UnderText;
	public UILabel AddUpLabel;
	GameObject rankDialog;
    public BaseRank UserRankData { get; private set; }
    public BaseRankReward RankRewardList { get; private set; }
	public DateTime week_start_dt;
	public DateTime week_end_dt;
	/// <summary>
	/// Static, so it survives scene loads; any non-empty value sends the back button to Quest
	/// instead of the base behaviour.
	/// </summary>
	public static string LastScene = string.Empty;

	void Start()
	{
		Initialize();
		RankText1.text = Localization.instance.Get("RankingText1");
		RankText2.text = Localization.instance.Get("RankingText2");
		RankText3.text = Localization.instance.Get("RankingText3");
		StaminaLabel.text = Localization.instance.Get("Common_Stamina") + " " + KjUser.FreeRunQuest.required_stamina.ToString();
		UnderText.text = Localization.instance.Get("RankingUnderText");
	}

	protected override void OnBackButtonClick()
	{
		if (string.IsNullOrEmpty(LastScene))
		{
			base.OnBackButtonClick();

		}else {
			LastScene = string.Empty;
			ScreenTransition.LoadLevel("Quest", .2f, true, false, null);
		}
	}
	
	void Initialize  ()
	{
		StartCoroutine(IEInitialize());
	}

	IEnumerator IEInitialize()
	{
		CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
		
		// Because the yields are sequential, the reward request starts only after the ranking
		// callback has run, and the panel stays up for both requests.
		yield return StartCoroutine(InitializeRankList());
		yield return StartCoroutine(InitializeRankRewardList());

		CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);

	}

	IEnumerator InitializeRankRewardList()
	{
		yield return StartCoroutine(KjUser.CallAPIRoutine(delegate { return NorvaNoServerKJ.GetWeeklyScoreRankingReward(); }, delegate(string json)
		{
			DebugHelper.Log(json);
			RankRewardList = BaseRankReward.JsonToObject(json);
		}, true));

	}
	IEnumerator InitializeRankList()
	{
		yield return StartCoroutine(KjUser.CallAPIRoutine(delegate { return NorvaNoServerKJ.GetWeeklyScoreRankingWithSelf(10); }, delegate(string json)
		{
			DebugHelper.Log("GetWeeklyScoreRanking: " + json);
			BaseRank rank = BaseRank.JsonToObject(json);
			UserRankData = rank;
			if (rank.list.Count >= 1)
			{
				for (int i = 0; i < rank.list.Count; i++)
				{
					GameObject item = Instantiate(Rank) as GameObject;
					Common.PrefabController.SetParent(item, RankParent);
					// Rows stack downward 85 units apart, so index 2 goes to y -170.
					item.transform.localPosition = new Vector3(0, -85 * i);
		
					item.GetComponentInChildren<UIDragScrollView>().scrollView = RankParent.GetComponent<UIScrollView>();

					RankData data = item.GetComponent<RankData>();

					data.BaseRankData = rank.list[i];
					// Server ranks start at 1 while RankData.Rank expects a slot starting at 0, so
					// rank 1 becomes slot 0, the highlighted row.
					data.Rank = rank.list[i].rank - 1;

				}
			}else if(rank.weeklyScore == 0) {
                AddUpLabel.gameObject.SetActive(true);
                AddUpLabel.text = string.Format(Localization.instance.Get("RankScoreiszero"), rank.weeklyScore);
            }else{
                AddUpLabel.gameObject.SetActive(true);
                AddUpLabel.text = Localization.instance.Get("RankListisNull");
            }
			RankParent.GetComponent<UIScrollView>().ResetPosition();
		}, true));

	}
	private void ScoreInfoButtonClick()
	{
		CreateDialog(ScorePrefab);
	}

	private void RewardButtonClick()
	{
		CreateDialog(RewardPrefab);
	}

	private void FreeRunButtonClick()
	{
		KjSoundMaster.OpenMenu();

		KjUser.CurrentQuest = KjUser.FreeRunQuest;

        ScreenTransition.LoadLevel("Friend", .2f, true, false, null);
    }

	private void CreateDialog(GameObject prefab)
	{
		// Only one popup exists at a time: a new one is created only after the current one has
		// been destroyed, which Unity's overloaded null check reports as null.
		if (rankDialog == null)
		{
			rankDialog = Instantiate(prefab) as GameObject;
			Common.PrefabController.SetParent(rankDialog, RankingPanel.transform.parent.gameObject);
		}
	}
}
