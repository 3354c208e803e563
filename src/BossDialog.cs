/*
 * Runs a fixed four-line boss conversation, passing one line at a time to BossDialogUI.
 * StartDialog resets the index and shows the first line. Update then advances once the typewriter
 * text has finished and either the two-second timer runs out or the player clicks; a click during
 * typing only skips to the full text. After the last line the UI fades out and IsDialogFinished
 * becomes true, which BossPhaseManager polls.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossDialog : MonoBehaviour
{
	class BossDialogElement
	{
		public bool isLeftSide;
		public string SpriteName = string.Empty;
		public string LocalKey = string.Empty;
	}

	List<BossDialogElement> DialogElements;
	const float MaxTime = 2f;
	readonly string baseTexturePath;
	bool isDisplayingDialog;
	bool isDialogFinished;
	int currDialogId;
	float timer;

	public BossDialog()
	{
		List<BossDialogElement> list = new List<BossDialogElement>();
		list.Add(new BossDialogElement(){isLeftSide = true, SpriteName = "story_chara_0101", LocalKey = "this is an\ninteresting text"});
		list.Add(new BossDialogElement(){isLeftSide = false, SpriteName = "story_chara_0401", LocalKey = "no bug here"});
		list.Add(new BossDialogElement(){isLeftSide = true, SpriteName = "story_chara_0301", LocalKey = "boss battle ?"});
		list.Add(new BossDialogElement(){isLeftSide = false, SpriteName = "story_chara_0401", LocalKey = "bleh !"});
		DialogElements = list;
		baseTexturePath = "Textures_Game/";

	}

	void Awake()
	{
	}

	public void StartDialog()
	{
		isDisplayingDialog = true;
		// Starts at -1 because displayNextDialog increments before indexing, so the first call
		// shows element 0.
		currDialogId = -1;
		UIManager.GetInstance.BossDialogUI.EnableDialog();
		displayNextDialog();
	}

	public bool IsDialogFinished()
	{
		return isDialogFinished;
	}

	void endDialog()
	{
		isDisplayingDialog = false;
		isDialogFinished = true;
		UIManager.GetInstance.BossDialogUI.DeactivateDialog();
	}

	void displayNextDialog()
	{
		currDialogId++;
		if (currDialogId >= DialogElements.Count)
		{
			endDialog();
			return;
		}

		timer = MaxTime;
		UIManager.GetInstance.BossDialogUI.SetText(DialogElements[currDialogId].isLeftSide, AssetLoader.LoadAsset<Texture>(baseTexturePath + DialogElements[currDialogId].SpriteName, true),
		                                           DialogElements[currDialogId].LocalKey);
	}

	// Update is called once per frame
	void Update ()
	{
		if (isDisplayingDialog)
		{
			if (!UIManager.GetInstance.BossDialogUI.IsDisplayingText)
			{
				if (Input.GetMouseButtonDown(0))
				{
					timer = 0f;
				}
				// The timer counts down only after the text is fully shown, so each line stays on
				// screen for two seconds after typing ends unless the player clicks.
				timer -= Time.deltaTime;
			}else if (Input.GetMouseButtonDown(0)){
				UIManager.GetInstance.BossDialogUI.SkipText = true;
			}
			if (timer <= 0)
			{
				displayNextDialog();
			}
		}
	}
}
