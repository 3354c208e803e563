/*
 * Shows a story's quests in a scrolling grid that centres one quest at a time, along with that
 * quest's conditions, rewards and best score. Setting Story reuses QuestItem objects and only adds
 * or destroys the difference. After the grid repositions, it centres a new, open or first quest
 * and plays the tween forward; setting null plays the tween backward instead. Each finished
 * centring calls OnCenterd, which makes that quest KjUser.CurrentQuest and fills the details, and
 * Confirm then loads the Story or Friend scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestPanel : MonoBehaviour
{
	public GameObject QuestItemPrefab;

	public UILabel TitleLabel;

	public UILabel Main;

	public UILabel Bonus;

	public UIGrid QuestsGrid;

	public UISprite StartButton;

	public UITopOnChild TopOnChild;

	public BoxCollider StartButtonCollider;

	public UITweener Tweener;

	public UIScrollView QuestsScroll;

	public UnionItem MainReward;

	public UnionItem BonusReward;

	public UILabel MainRewardCountLabel;

	public UILabel BonusRewardCountLabel;

	public UILabel BestScoreLabel;

	public UISprite BestScorePanel;

	public ShareDialog ShareDialog;

	private BaseStory story;

	private List<QuestItem> questitems = new List<QuestItem>();

	/// <summary>
	/// Set by the first finished centring; Confirm does nothing until then.
	/// </summary>
	private bool selected;

	private BaseQuest currentquest;

	public BaseStory Story
	{
		get
		{
			return story;
		}
		set
		{
			story = value;
			if (story == null)
			{
				Tweener.PlayReverse();
				return;
			}
			TitleLabel.text = story.Title;
			// For example, 2 existing items and 5 quests create 3 more, while 5 items and 2 quests
			// destroy the last 3.
			if (story.Quests.Count >= questitems.Count)
			{
				int addCount = story.Quests.Count - questitems.Count;
				for (int i = 0; i < addCount; i++)
				{
					GameObject itemObject = UnityEngine.Object.Instantiate(QuestItemPrefab) as GameObject;
					Common.PrefabController.SetParent(itemObject, QuestsGrid.gameObject);
					QuestItem item = itemObject.GetComponent<QuestItem>();
					item.Clicked = delegate
					{
						KjSoundMaster.OpenMenu();
						// Tapping a quest other than the current one clears the details until
						// centring on it finishes.
						if (KjUser.CurrentQuest == null || KjUser.CurrentQuest.quest_id != item.Quest.quest_id)
						{
							SetCurrentQuest(null);
						}
						TopOnChild.CenterOn(item.transform);
					};
					questitems.Add(item);
				}
			}
			else if (questitems.Count > story.Quests.Count)
			{
				for (int j = story.Quests.Count; j < questitems.Count; j++)
				{
					UnityEngine.Object.DestroyObject(questitems[j].gameObject);
				}
				// Destroyed objects are also removed from the list, so later counts match the
				// story.
				questitems.RemoveRange(story.Quests.Count, questitems.Count - story.Quests.Count);
			}
			for (int k = 0; k < questitems.Count; k++)
			{
				questitems[k].Quest = story.Quests[k];
			}
			if (questitems.Count == 0)
			{
				SetCurrentQuest(null);
			}
			QuestsScroll.ResetPosition();
			QuestsGrid.repositionNow = true;
			// Runs after layout, so centring uses the items' new positions. The first new quest
			// wins, then the first open one, then the first item.
			QuestsGrid.onReposition = delegate
			{
				TopOnChild.onFinished = OnCenterd;
				QuestItem newItem = questitems.Find((QuestItem qi) => qi.Quest.IsNew);
				QuestItem openItem = questitems.Find((QuestItem qi) => qi.Quest.IsOpen);
				Transform focus = null;
				if (newItem)
				{
					focus = newItem.transform;
				}
				else if (openItem)
				{
					focus = openItem.transform;
				}
				else if (questitems.Count > 0)
				{
					focus = questitems[0].transform;
				}
				if (focus != null)
				{
					TopOnChild.ForceRecenterOn(focus);
				}
				else
				{
					TopOnChild.Recenter();
				}
				Tweener.PlayForward();
			};
		}
	}

	public bool StartButtonEnabled
	{
		set
		{
			if (StartButtonCollider == null)
			{
				StartButtonCollider = StartButton.GetComponent<BoxCollider>();
			}
			StartButtonCollider.enabled = value;
			Color color = StartButton.color;
			// A disabled button loses its collider and is drawn at half alpha.
			StartButton.color = new Color(color.r, color.g, color.b, value ? 1f : 0.5f);
		}
	}

	private void Start()
	{
		SetCurrentQuest(null);
	}

	private void SetCurrentQuest(BaseQuest quest)
	{
		currentquest = quest;
		// A locked or missing quest blanks the details and disables the start button.
		if (quest == null || quest.Locked)
		{
			Main.text = string.Empty;
			Bonus.text = string.Empty;
			MainReward.Item = null;
			BonusReward.Item = null;
			MainRewardCountLabel.text = string.Empty;
			BonusRewardCountLabel.text = string.Empty;
			BestScoreLabel.text = string.Empty;
			StartButtonEnabled = false;
			return;
		}
		Main.text = quest.main_condition;
		Bonus.text = quest.bonus_condition;
		MainReward.Item = quest.main_reward;
		BonusReward.Item = quest.bonus_reward;
		MainRewardCountLabel.text = string.Format("x{0}", quest.main_reward_count);
		BonusRewardCountLabel.text = string.Format("x{0}", quest.bonus_reward_count);
		BestScoreLabel.text = quest.Best;
		BestScorePanel.gameObject.SetActive(!string.IsNullOrEmpty(quest.Best));
		StartButtonEnabled = true;
	}

	private void OnCenterd()
	{
		selected = true;
		if (TopOnChild == null)
		{
			return;
		}
		if (TopOnChild.centeredObject == null)
		{
			return;
		}
		KjSoundMaster.OpenMenu();
		QuestItem centered = TopOnChild.centeredObject.GetComponent<QuestItem>();
		// When the centred quest changes, every other item's outline is hidden before the centred
		// one's is shown.
		if (KjUser.CurrentQuest == null || KjUser.CurrentQuest.quest_id != centered.Quest.quest_id)
		{
			foreach (QuestItem item in questitems)
			{
				if (item.Quest.quest_id != centered.Quest.quest_id)
				{
					item.Outer.SetActive(false);
				}
			}
		}
		KjUser.CurrentQuest = centered.Quest;
		SetCurrentQuest(centered.Quest);
		centered.Outer.SetActive(true);
	}

	private void Confirm()
	{
		if (selected)
		{
			KjSoundMaster.Decide();
			// CheckStamina must pass. A quest with a dialogue id goes to the Story scene first;
			// otherwise it goes straight to Friend.
			if (KjUser.CheckStamina(KjUser.CurrentQuest))
			{
				string sceneName = (!string.IsNullOrEmpty(KjUser.CurrentQuest.dialogue_id)) ? "Story" : "Friend";
				KjUser.CurrentDialogId = KjUser.CurrentQuest.dialogue_id;
				ScreenTransition.LoadLevel(sceneName);
			}
		}
	}

	private void Share()
	{
		// No share dialog opens before a quest has been centred.
		if (currentquest == null)
		{
			return;
		}
		ShareDialog.Quest = currentquest;
		ShareDialog.gameObject.SetActive(value: true);
	}
}
