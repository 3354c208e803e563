/*
 * Drives the post-battle result screen. Start gathers the run's results, plus a weighted score for
 * free runs, and then starts displayScore, which launches counting coroutines for cards, score,
 * coins and experience. Each counter raises waitLock before its first yield and lowers it when
 * done, so displayScore can poll until every animation has finished before choosing which of the
 * back, retry and card-open buttons to show. The experience counter pauses at each level crossing
 * until the rank-up window closes. The click handlers set the next scene and load it through the
 * asset-download scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;

/// <summary>
/// リザルト画面のUI表示（スコア表示、ボタンの表示）やスコアに対する計算を行うスクリプト
/// </summary>
public class BattleResult : MonoBehaviour
{
    int distance = 0; //記録したmの記録
    int kills = 0;    //倒した数
    int combos = 0;   //最大コンボ

    int card_num = 0; //獲得カード数

    int score = 0;
    int getExp = 0;
    int getcoin = 0;

    float levelUpValue = 0;

    //青いバーでゲージを表示するのに必要な変数
    float nowExpValue = 0;
    float targetExpValue = 0;

    public static int best_distance = 0;
    public static int best_kills = 0;
    public static int best_combos = 0;
    public static int best_card_num = 0;

    //指数
    public static int best_weekly = 0;

    public UILabel StoryNameLabel, GetExpLabel, UserRankLabel, PlayerExpLabel;
    public UILabel dropCardLabel, dropCoinLabel;

    public UISprite expbarImage;

    public GameObject BackButton, RetryButton, CardOpenButton;

    public RankUpUI RankUpWindow;

    public GameObject ScorePanel;
    public UILabel ScoreTextLabel, RetryRankingLabel, RetryStoryLabel;

    /// <summary>
    /// Count of running counter coroutines; displayScore resets it to 0 and waits until it drops
    /// back to 0.
    /// </summary>
    int waitLock = 0;

    void Awake()
    {
        ResourceLoader.CleanResources(true);
    }

    void Start()
    {
        BackButton.SetActive(false);
        RetryButton.SetActive(false);
        CardOpenButton.SetActive(false);

        // Only one retry caption is visible: the ranking one for a free run, the story one
        // otherwise.
        RetryRankingLabel.gameObject.SetActive(KjUser.IsFreeRun());
        RetryStoryLabel.gameObject.SetActive(!KjUser.IsFreeRun());
        if (!KjUser.IsFreeRun())
        {
            RetryStoryLabel.gameObject.SetActive(true);
            // With no current story the caption reads Next_Event; with a story but no event it
            // reads Next_Story; with both set it keeps its scene text.
            if (KjUser.CurrentStory == null)
            {
                RetryStoryLabel.text = Localization.instance.Get("Next_Event");
            }
            else if (KjUser.CurrentEvent == null)
            {
                RetryStoryLabel.text = Localization.instance.Get("Next_Story");
            }
        }

        //★クエストかフリーランか
        if (KjUser.IsFreeRun())
        {
            ScorePanel.SetActive(true);
            distance = (int)DistanceManager.instance.CurrentTotalDistance;
            kills = DistanceManager.instance.CurrentTotalKill;
            combos = DistanceManager.instance.HighestComboCount;
            int hightDamage = DistanceManager.instance.HighestDamage;
            int cumDamage = DistanceManager.instance.CumulatedDamage;
            int civilKills = DistanceManager.instance.CivilKills;

            // The score weights are setting strings; a non-numeric value makes int.Parse throw
            // here and ends Start before the counters begin.
            int scKills = int.Parse(KjUser.GetSettingValue("kKills"));
            int scCombos = int.Parse(KjUser.GetSettingValue("kCombos"));
            int scDist = int.Parse(KjUser.GetSettingValue("kDistance"));
            int scMaxAtk = int.Parse(KjUser.GetSettingValue("kMaxDamage"));
            int scTotalAtk = int.Parse(KjUser.GetSettingValue("kTotalDamage"));
            int scCivilKill = int.Parse(KjUser.GetSettingValue("kCivilKills"));

            // Each statistic is multiplied by its weight, and civilian kills are subtracted. For
            // example, with 10 kills at weight 100, 500 m at weight 2 and 3 civilian kills at
            // weight 200, and other weights 0, the score is 1000 + 1000 - 600 = 1400.
            score = (kills * scKills) + (combos * scCombos) + (distance * scDist) + (hightDamage * scMaxAtk) + (cumDamage * scTotalAtk) - (civilKills * scCivilKill);
            // Heavy civilian penalties can push the sum below zero, so it is clamped to 0.
            if (score < 0) score = 0;

            RetryButton.SetActive(false);
        }
        else
        {
            ScorePanel.SetActive(false);
        }

        card_num = DropManager.instance.ReceivedCards.Count;
        // Experience is a running total, so the gain is the current total minus the total saved
        // before the battle.
        getExp = KjUser.User.pexp - KjUser.LastExp;

        StoryNameLabel.text = KjUser.CurrentQuest.title;
        UserRankLabel.text = KjUser.User.plv.ToString();

        // The coroutine is started before the bar values below are set, and it runs up to its
        // first yield immediately.
        StartCoroutine(displayScore());

        nowExpValue = KjUser.GetExpPercent(KjUser.LastPlv, KjUser.LastExp);
        targetExpValue = KjUser.GetExpPercent(KjUser.User.plv, KjUser.User.pexp);
    }

    void updateExpDisplay(int currentExp)
    {
        // The level, the experience left and the bar fill are all derived from one running total,
        // so any intermediate value can be drawn.
        int lvl = KjUser.GetLvlForExp(currentExp);
        int remain = KjUser.GetExpMinus(lvl, currentExp);
        float expFactor = KjUser.GetExpPercent(lvl, currentExp);

        expbarImage.fillAmount = expFactor;
        UserRankLabel.text = lvl.ToString();
        PlayerExpLabel.text = remain.ToString();
    }

    IEnumerator updateExp(int expFrom, int expTo)
    {
        waitLock++;

        GetExpLabel.text = "0";
        updateExpDisplay(expFrom);

        // A float accumulator is used because frame steps are fractional; it is rounded up
        // whenever it is shown.
        float currValue = expFrom;
        while (currValue < expTo)
        {
            updateExpDisplay(Mathf.CeilToInt(currValue));
            yield return new WaitForEndOfFrame();

            int prevValueLvl = KjUser.GetLvlForExp(Mathf.CeilToInt(currValue));
            // Experience rises about 50 points per second, so a gain of 120 takes about 2.4 s, and
            // it is capped so the count never passes expTo.
            currValue = Mathf.Min(currValue + 50 * Time.deltaTime, expTo);
            int currValueLvl = KjUser.GetLvlForExp(Mathf.CeilToInt(currValue));

            GetExpLabel.text = (Mathf.CeilToInt(currValue) - expFrom).ToString();

            // Comparing the levels before and after the step catches a crossing even when one step
            // spans several levels; one window then shows the whole jump.
            if (prevValueLvl < currValueLvl)
            {
                yield return StartCoroutine(callRankUpAnim(prevValueLvl, currValueLvl));
            }

            // A tap skips straight to the final value; the loop then ends and the updateExpDisplay
            // after it draws the final state.
            if (Input.GetMouseButtonDown(0))
            {
                currValue = expTo;
            }
        }

        updateExpDisplay(expTo);
        GetExpLabel.text = (expTo - expFrom).ToString();
        waitLock--;
    }

    IEnumerator updateText(UILabel label, int targetValue)
    {
        waitLock++;

        int currValue = 0;
        while (currValue < targetValue)
        {
            label.text = currValue.ToString();
            yield return new WaitForEndOfFrame();
            // The step is about 1/50 of the target, so the count finishes in about 50 frames. A
            // target of 1234 steps by 24 and takes 52 frames; a target under 50 steps by 1.
            currValue += Mathf.Max(1, (int)(targetValue / 50f));

            if (Input.GetMouseButtonDown(0))
            {
                currValue = targetValue;
            }
        }

        label.text = targetValue.ToString();
        waitLock--;
    }

    /// <summary>
    /// 獲得コインを集計
    /// </summary>
    /// <returns></returns>
    IEnumerator displayCoins()
    {
        // All of this runs before any yield, so it completes within the StartCoroutine call.
        int total = 0;
        string type;

        while (DropManager.instance.ReceivedCoins.Count > 0)
        {
            type = DropManager.instance.ReceivedCoins[0].Id;
            int itemCount = DropManager.instance.ReceivedCoins.FindAll(delegate (DropManager.CoinValues x)
            {
                return x.Id == type;
            }).Count;

            // The value of the first entry of each Id is applied to every entry with that Id.
            // Three entries of one Id worth 10 each add 30.
            total += itemCount * DropManager.instance.ReceivedCoins[0].Value;
            // Removing every entry of the handled Id shrinks the shared list until the loop ends,
            // so the list is left empty and a second pass would total 0.
            DropManager.instance.ReceivedCoins.RemoveAll(delegate (DropManager.CoinValues x)
            {
                return x.Id == type;
            });
        }

        getcoin = total;
        // There is no yield before this point, so the method finishes inside StartCoroutine and
        // getcoin is set before displayScore reads it.
        yield break;
    }

    //ベストの結果記録を更新する
    public static void SetLastBest()
    {
        // Copies the user's stored bests into the static fields.
        best_weekly = KjUser.User.best_score_weekly;

        best_kills = KjUser.User.best_kills;
        best_distance = KjUser.User.best_distance;
        best_combos = KjUser.User.best_combos;
        best_card_num = KjUser.User.best_card_num;
    }

    /// <summary>
    /// Fills and opens the rank-up window, then polls every 0.1 s until the window deactivates
    /// itself. The TweenAlpha on this object plays forward while the window is open and plays in
    /// reverse afterwards.
    /// </summary>
    IEnumerator callRankUpAnim(int beforeLevel, int afterLevel)
    {
        RankUpWindow.RankFrom.text = beforeLevel.ToString();
        RankUpWindow.RankTo.text = afterLevel.ToString();
        RankUpWindow.InitLabels();
        RankUpWindow.gameObject.SetActive(true);
        GetComponent<TweenAlpha>().PlayForward();
        while (RankUpWindow.gameObject.activeSelf)
        {
            yield return new WaitForSeconds(0.1f);
        }
        GetComponent<TweenAlpha>().PlayReverse();
    }

    IEnumerator displayScore()
    {
        // The counters below each increment waitLock synchronously on start, so the count is set
        // before the wait loop first checks it.
        waitLock = 0;
        StartCoroutine(updateText(dropCardLabel, card_num));
        StartCoroutine(updateText(ScoreTextLabel, score));

        // displayCoins must come before the coin counter, because the counter captures getcoin as
        // its target when it starts.
        StartCoroutine(displayCoins());
        StartCoroutine(updateText(dropCoinLabel, getcoin));

        // The card list routine is not counted in waitLock, so the wait loop does not wait for it.
        StartCoroutine(KjUser.GetUserCardListRoutine());
        StartCoroutine(updateExp(KjUser.LastExp, KjUser.User.pexp));

        while (waitLock > 0) yield return new WaitForSeconds(0.1f);

        // The tutorial shows only the back button, moved to x = 0 while keeping its y.
        if (KjUser.CurrentQuest == KjUser.TutorialQuest)
        {
            BackButton.SetActive(true);
            RetryButton.SetActive(false);
            Vector3 pos = BackButton.transform.localPosition;
            BackButton.transform.localPosition = new Vector3(0, pos.y);
        }
        else if (card_num > 0)
        {
            CardOpenButton.SetActive(true);
            BackButton.SetActive(true);
            RetryButton.SetActive(true);
        }
        else
        {
            CardOpenButton.SetActive(false);

            // With no cards to open, the back and retry buttons are placed symmetrically at x =
            // -200 and x = 200.
            BackButton.transform.localPosition = new Vector3(-200, -280);
            BackButton.SetActive(true);

            RetryButton.transform.localPosition = new Vector3(200, -280);
            RetryButton.SetActive(true);
        }
    }

    //--------SE押した時-------//

    public void OnBackClick()
    {
        KjSoundMaster.Decide();
        // Every handler sets the stage and target scene before loading the AssetDownloading scene.
        ManagedAssetBundle.stageName = "game";
        ManagedAssetBundle.nextLevel = "MainMenu";
        ScreenTransition.LoadLevel("AssetDownloading", 1.0f);
    }

    public void OnRetryClick()
    {
        KjSoundMaster.Decide();
        ManagedAssetBundle.stageName = "game";
        // A free-run retry goes to Ranking; any other retry goes to Quest.
        if (KjUser.IsFreeRun())
        {
            ManagedAssetBundle.nextLevel = "Ranking";
        }
        else
        {
            ManagedAssetBundle.nextLevel = "Quest";
        }
        ScreenTransition.LoadLevel("AssetDownloading", 1.0f);
    }

    public void OnCardOpenClick()
    {
        KjSoundMaster.Decide();
        ManagedAssetBundle.stageName = "game";
        ManagedAssetBundle.nextLevel = "CardOpen";
        ScreenTransition.LoadLevel("AssetDownloading", 1.0f);
    }
}
