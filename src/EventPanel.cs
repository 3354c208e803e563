/*
 * Fills a grid with one EventItem per event, then runs a loop, started in Start, that shows one
 * event's description and banner at a time. Each banner is downloaded from the Info_Banner_URL
 * setting's value joined with the event's texture path, then cached in the item's Texture field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventPanel : MonoBehaviour
{
	public GameObject EventItemPrefab;

	public UISprite ToButton;

	public UITexture EventTexture;

	public UILabel DescriptionLabel;

	[HideInInspector]
	public QuestPanel QuestPanel;

	public void Init(List<BaseEvent> events)
	{
		UIGrid grid = GetComponentInChildren<UIGrid>();
		foreach (BaseEvent baseEvent in events)
		{
			GameObject itemObject = UnityEngine.Object.Instantiate(EventItemPrefab) as GameObject;
			Common.PrefabController.SetParent(itemObject, grid.gameObject);
			EventItem eventItem = itemObject.GetComponent<EventItem>();
			// An empty handler, so EventItem's null check passes and nothing extra runs after the
			// panel is filled.
			eventItem.Clicked = delegate
			{
			};
			eventItem.Event = baseEvent;
			eventItem.QuestPanel = QuestPanel;
		}
		grid.repositionNow = true;
	}

	private void Start()
	{
		StartCoroutine(EventFocusLoopRoutine());
	}

	private IEnumerator EventFocusLoopRoutine()
	{
		int index = 0;
		while (true)
		{
			// Items are re-read on each pass. Locked events deactivate themselves, and
			// GetComponentsInChildren skips inactive objects, so locked events never come up in
			// the rotation.
			EventItem[] items = GetComponentsInChildren<EventItem>();
			if (items.Length == 1)
			{
				DescriptionLabel.text = items[0].Event.Description;
				if (!items[0].Texture)
				{
					Dictionary<string, string> pathDict = KjUser.Settings["Info_Banner_URL"];
					string path = pathDict["value"];
					WWW www = new WWW(path + items[0].Event.TexturePath);
					yield return www;
					// After a failed download the item still has no texture, so the download is
					// tried again the next time that item comes up.
					if (www.error == null)
					{
						items[0].Texture = www.texture;
					}
				}
				EventTexture.mainTexture = items[0].Texture;
				yield return new WaitForSeconds(4f);
			}
			else if (items.Length > 1)
			{
				// Wraps the rotation back to the start; for example, with 3 items index 3 becomes
				// 0.
				if (index >= items.Length)
				{
					index -= items.Length;
				}
				DescriptionLabel.text = items[index].Event.Description;
				if (!items[index].Texture)
				{
					Dictionary<string, string> pathDict = KjUser.Settings["Info_Banner_URL"];
					string path = pathDict["value"];
					WWW www = new WWW(path + items[index].Event.TexturePath);
					yield return www;
					if (www.error == null)
					{
						items[index].Texture = www.texture;
					}
				}
				EventTexture.mainTexture = items[index].Texture;
				index++;
				yield return new WaitForSeconds(4f);
			}
			// This 1 second pause follows the 4 second one, so each event stays about 5 seconds.
			// With no items, the loop just checks again every second.
			yield return new WaitForSeconds(1f);
		}
	}
}
