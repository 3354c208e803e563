/*
 * Displays one quest: its title, stamina cost, lock, clear and new state, and a type icon. Presses
 * and clicks are passed on to the Pressed and Clicked callbacks that its owner sets.
 */
using System;
using UnityEngine;

public class QuestItem : MonoBehaviour
{
	/// <summary>
	/// Member names become sprite names through ToString, so they must match the sprites' names.
	/// </summary>
	private enum QuestTypeSprite
	{
		icon_a03_txt,
		icon_a04_txt,
		icon_a05_txt,
		icon_a06_txt
	}

	public GameObject Outer;

	public UILabel TitleLabel;

	public UILabel StaminaLabel;

	public GameObject LockPanel;

	public GameObject StaminaPanel;

	public GameObject ClearPanel;

	public GameObject NewPanel;

	public UISprite TypeImage;

	public Action Pressed;

	public Action Clicked;

	private BaseQuest quest;

	public BaseQuest Quest
	{
		get
		{
			return quest;
		}
		set
		{
			quest = value;
			TitleLabel.text = quest.title;
			StaminaLabel.text = quest.required_stamina.ToString();
			LockPanel.SetActive(quest.Locked);
			// The stamina panel shows only for unlocked quests, in place of the lock panel.
			StaminaPanel.SetActive(!quest.Locked);
			ClearPanel.SetActive(quest.Cleard);
			NewPanel.SetActive(quest.IsNew);
			// Item counter and jump counter quests share one icon; a type not listed here keeps
			// the previous sprite.
			switch (quest.QuestType)
			{
			case AQuest.QuestTypes.Distance:
				TypeImage.spriteName = QuestTypeSprite.icon_a05_txt.ToString();
				break;
			case AQuest.QuestTypes.Extermination:
				TypeImage.spriteName = QuestTypeSprite.icon_a06_txt.ToString();
				break;
			case AQuest.QuestTypes.ItemCounter:
				TypeImage.spriteName = QuestTypeSprite.icon_a04_txt.ToString();
				break;
			case AQuest.QuestTypes.JumpCounter:
				TypeImage.spriteName = QuestTypeSprite.icon_a04_txt.ToString();
				break;
			case AQuest.QuestTypes.None:
				TypeImage.spriteName = QuestTypeSprite.icon_a03_txt.ToString();
				break;
			}
		}
	}

	private void OnPress(bool isdown)
	{
		if (isdown && Pressed != null)
		{
			Pressed();
		}
	}

	private void OnClick()
	{
		if (Clicked != null)
		{
			Clicked();
		}
	}
}
