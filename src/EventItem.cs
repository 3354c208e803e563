/*
 * Shows one event in a list. On click it makes sure the event's quests are loaded before handing
 * the event to QuestPanel as its story.
 */
using System;
using System.Collections;
using Common;
using UnityEngine;

public class EventItem : MonoBehaviour
{
	public UILabel TitleLabel;

	public UISprite Outer;

	public Texture Texture;

	public UISprite NewIcon;

	[HideInInspector]
	public QuestPanel QuestPanel;

	private BaseEvent bevent;

	public Action Clicked;

	public BaseEvent Event
	{
		get
		{
			return bevent;
		}
		set
		{
			bevent = value;
			// A locked event still stores its value but hides the whole list entry instead of
			// filling in the labels.
			if (!bevent.IsLocked)
			{
				TitleLabel.text = bevent.Title;
				NewIcon.gameObject.SetActive(bevent.IsNew);
			}
			else
			{
				base.gameObject.SetActive(false);
			}
		}
	}

	private IEnumerator InitQuestPanelRoutine()
	{
		// Quests are fetched from the server only while the list is empty, so later opens reuse
		// the loaded quests.
		if (bevent.Quests.Count == 0)
		{
			yield return StartCoroutine(KjUser.GetEventDetailsRoutine(bevent));
		}
		QuestPanel.Story = bevent;
		CommunicatingPanel.SetPanelActive(false);
		if (Clicked != null)
		{
			Clicked();
		}
	}

	public void OnClick()
	{
		if (QuestPanel.Story == null)
		{
			CommunicatingPanel.SetPanelActive(true);
			KjUser.CurrentEvent = bevent;
			KjUser.CurrentStory = null;
			StartCoroutine(InitQuestPanelRoutine());
		}
	}
}
