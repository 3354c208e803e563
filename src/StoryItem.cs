/*
 * One story entry in the story list. Assigning Story sets the title, hides the entry when the
 * story is locked and shows the clear icon when it is cleared. A click, accepted only while
 * QuestPanel shows no story, records the story as current and clears the current event. It then
 * fetches quest details if none are loaded, puts the story into QuestPanel, hides the overlay and
 * fires Clicked.
 */
using System.Collections;
using UnityEngine;

public class StoryItem : MonoBehaviour
{
	public UILabel TitleLabel;
	public UISprite ClearIcon;

	BaseStory story;
	[HideInInspector]
	public QuestPanel QuestPanel;

	public System.Action Clicked;

	public BaseStory Story
	{
		get
		{
			return story;
		}

		set
		{
			story = value;
			TitleLabel.text = story.Title;
			// Locked stories deactivate their own entry, so they cannot be clicked.
			gameObject.SetActive(!story.Locked);
			ClearIcon.gameObject.SetActive(story.Cleared);
		}
	}


	/// <summary>
	/// Quest パネル初期化
	/// </summary>
	IEnumerator InitQuestPanelRoutine()
	{
		// Details are fetched only when the story has no quests, so one with none loaded is
		// fetched again on each click.
		if(story.Quests.Count == 0)
		{
			yield return StartCoroutine(KjUser.GetStoryDetailsRoutine(story));
		}
		QuestPanel.Story = story;
		CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);

		if(Clicked != null)
		{
			Clicked();
		}
	}

	public void OnClick()
	{
		if(QuestPanel.Story == null)
		{
			CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
			KjUser.CurrentStory = story;
			KjUser.CurrentEvent = null;
			StartCoroutine(InitQuestPanelRoutine());
		}
	}
}
