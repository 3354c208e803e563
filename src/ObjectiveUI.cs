/*
 * Mirrors the main and bonus quests from QuestWatcher into labels and sliders every frame. Labels
 * are written only when their text changes, and sliders ease toward the completion ratio instead
 * of jumping. Awake hides the bonus block when there is no bonus quest. In free run, Awake also
 * disables the component so Update does not run.
 */
using UnityEngine;
using Common;

public class ObjectiveUI : MonoBehaviour
{

    #region Quests
    public UILabel MainObjectiveLabel;
    public UISlider MainObjectiveSlider;

    public GameObject BonusQuestRoot;
    public GameObject BonusQuestUpdatableRoot;
    public GameObject BonusQuestFGRoot; //The 'Failure text'
    public UILabel BonusObjectiveLabel;
    public UISlider BonusObjectiveSlider;
    #endregion

    private void HideBonusQuest()
    {
        BonusQuestRoot.SetActive(false);
        BonusQuestUpdatableRoot.SetActive(false);
        BonusQuestFGRoot.SetActive(false);
    }

    private void Awake()
    {
        if (KjUser.IsFreeRun())
        {
            HideBonusQuest();
            enabled = false;
            return;
        }


        // This check happens only once; a bonus quest that appears later still gets its labels
        // updated in Update, but its roots stay hidden.
        if (QuestWatcher.instance.GetBonusQuest() == null)
        {
            HideBonusQuest();
        }
    }

    // Update is called once per frame
    void Update()
    {
        AQuest mainQuest = QuestWatcher.instance.GetMainQuest();
        if (mainQuest != null)
        {
            string statusText = mainQuest.GetCurrentStatusText();
            float completionRatio = mainQuest.GetCurrentCompletionRatio();

            if (MainObjectiveLabel.text != statusText)
            {
                MainObjectiveLabel.text = statusText;
            }

            // Once within 0.01 the slider is left alone, so it can settle just short of the exact
            // ratio.
            if (Mathf.Abs(MainObjectiveSlider.value - completionRatio) >= 0.01f)
            {
                // Lerping by deltaTime*5 covers a fraction of the gap each frame. At 60 fps that
                // is about 8%, so 0.2 heading to 1.0 becomes about 0.27.
                MainObjectiveSlider.value = Mathf.Lerp(MainObjectiveSlider.value, mainQuest.GetCurrentCompletionRatio(), Time.deltaTime * 5);
            }
        }

        AQuest bonusQuest = QuestWatcher.instance.GetBonusQuest();
        if (bonusQuest != null)
        {
            bool missionFailed = false;
            // For the SUP and INF_OR_EQUAL comparators, any bonus quest not yet completed shows
            // the failure text instead of its status.
            if (bonusQuest.Comparator == AQuest.QuestComparators.SUP || bonusQuest.Comparator == AQuest.QuestComparators.INF_OR_EQUAL)
            {
                if (!bonusQuest.IsQuestCompleted())
                {
                    missionFailed = true;
                }
            }

            string statusText = (missionFailed) ? Localization.instance.Get("Objective_Failed") : bonusQuest.GetCurrentStatusText();
            // The slider keeps tracking the ratio even while the failure text is shown.
            float completionRatio = bonusQuest.GetCurrentCompletionRatio();

            if (BonusObjectiveLabel.text != statusText)
            {
                BonusObjectiveLabel.text = statusText;
            }

            if (Mathf.Abs(BonusObjectiveSlider.value - completionRatio) >= 0.01f)
            {
                BonusObjectiveSlider.value = Mathf.Lerp(BonusObjectiveSlider.value, bonusQuest.GetCurrentCompletionRatio(), Time.deltaTime * 5);
            }
        }
    }

}
