/*
 * Builds the story list: Init creates one StoryItem per story under the child UIGrid and asks the
 * grid to reposition. Start hides the switch button in offline mode or while the tutorial is
 * needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StoryPanel : MonoBehaviour
{
	public UISprite ToButton;
	public GameObject StoryItemPrefab;
	public UISprite ComingSoonButton;
	[HideInInspector]
	public QuestPanel QuestPanel;

	public System.Action NextButtonClicked;

	void Start()
	{
		if(KjUser.OfflineMode || KjTutorial.IsNeedTutorial())
		{
			ToButton.gameObject.SetActive(false);
		}
	}

	public void Init( List<BaseStory> storys )
	{
		UIGrid grid = GetComponentInChildren<UIGrid>();
		// Reverses the caller's list in place, so calling Init again on the same list flips the
		// order back.
		storys.Reverse();

		// The coming-soon button is shown only when there is at least one story and all are
		// cleared. For example, 3 cleared stories show it, while 0 stories or any uncleared one
		// hide it.
		ComingSoonButton.gameObject.SetActive(storys.Count != 0 && storys.Count(s => !s.Cleared) == 0);

		foreach(BaseStory s in storys)
		{
			GameObject storyItem = Instantiate(StoryItemPrefab) as GameObject;
			Common.PrefabController.SetParent(storyItem, grid.gameObject);

			StoryItem item = storyItem.GetComponent<StoryItem>();
			// Gives each item a non-null, empty Clicked action.
			item.Clicked = () => { };
			item.Story = s;
			// QuestPanel must already be set on this panel, since each item copies the reference
			// now.
			item.QuestPanel = QuestPanel;
		}
		grid.repositionNow = true;
	}
}
