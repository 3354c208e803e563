// The quest screen, the quests, the story scenes, free run, the prologue and sharing (issue: quests).
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its own GameHost inside a using block, so the host is disposed when the test
/// ends, even when an assertion throws first.
/// </summary>
public class QuestTests
{
	/// <summary>
	/// The canned load response; a test edits it before starting to change what the player loads
	/// with, such as stamina.
	/// </summary>
	private const string User = "api/game/load.php.json";

	/// <summary>
	/// A new player into the main menu (no notices, no login bonus), then the quest screen.
	/// </summary>
	private static void StartToQuests(GameHost game)
	{
		RunStartTests.StartToQuests(game);
		// Waits until the quest panel sits at x 0, so the checks read the story and quest made
		// current there rather than a panel still sliding in.
		game.Until(RunStartTests.QuestPanelOpen);
	}

	private static string Sprite(string path)
	{
		// The object at the path must carry a UISprite; without one, GetComponent yields null and
		// reading spriteName throws.
		return GameHost.Find(path).GetComponent<UISprite>().spriteName;
	}

	[Fact]
	public void QuestScreenOpensTheFirstOpenStoryAndSwitchesToTheEvents()
	{
		using (GameHost game = new GameHost())
		{
			StartToQuests(game);
			// The screen opens on story 2, the first open story, not on story 1.
			Assert.Equal("Story 2", GameHost.Text("QuestPanel/Title"));
			// The locked third story is not listed.
			Assert.Equal(1, ActiveChildren("StoryPanel/Grid") - 1);
			Assert.True(GameHost.Shown("StoryPanel/ToButton"));

			// Back first closes the open story; the lists switch only then.
			game.Tap("StoryPanel/ToButton");
			// The event panel is still at x 960 right after the tap, so the tap alone has not
			// switched the lists.
			Assert.Equal(960f, GameHost.Find("Quest/EventPanel").transform.localPosition.x);
			EngineHostKey(game, KeyCode.Escape);
			// The Escape only closed the story: the scene is still Quest.
			Assert.Equal("Quest", Application.loadedLevelName);
			game.Tap("StoryPanel/ToButton");
			// Half a second lets the switch slide in before the event list's button sprite is
			// read.
			game.Run(0.5f);
			Assert.Equal("btn_j01", Sprite("EventPanel/ToButton"));
			game.Tap("EventPanel/Grid/EventItem(Clone)[1]");
			game.Until(RunStartTests.QuestPanelOpen);
			Assert.Equal("Event 1", GameHost.Text("QuestPanel/Title"));
			// Opening an event makes it the current event, checked here by its id.
			Assert.Equal("ev_000002", KjUser.CurrentEvent.Id);

			// Two backs are needed from an opened event before the menu loads.
			EngineHostKey(game, KeyCode.Escape);
			EngineHostKey(game, KeyCode.Escape);
			game.Until(() => Application.loadedLevelName == "MainMenu");
		}
	}

	/// <summary>
	/// Counts only direct children whose own activeSelf is set, so a child counts even while the
	/// grid itself is inactive; an empty grid gives 0.
	/// </summary>
	private static int ActiveChildren(string path)
	{
		Transform t = GameHost.Find(path).transform;
		int count = 0;
		for (int i = 0; i < t.childCount; i++)
		{
			count += t.GetChild(i).gameObject.activeSelf ? 1 : 0;
		}
		return count;
	}

	private static void EngineHostKey(GameHost game, KeyCode key)
	{
		EngineHost.PressKey(key);
		// Half a second of game time after the key lets its effect and any slide settle before the
		// next check.
		game.Run(0.5f);
	}

	[Fact]
	public void AStorysQuestsComeOnceAndTheNewQuestIsShownFirst()
	{
		using (GameHost game = new GameHost())
		{
			StartToQuests(game);
			// At open, the current quest is qu_000202, the story's new quest.
			Assert.Equal("qu_000202", KjUser.CurrentQuest.quest_id);
			Assert.Equal("Pick up 3 items", GameHost.Text("QuestPanel/Main"));
			Assert.Equal("Card 2", GameHost.Text("QuestPanel/BonusReward/Name"));
			Assert.Equal("x3", GameHost.Text("QuestPanel/MainReward/Count"));
			// No best score shows for the quest selected at open; tapping the first item brings
			// one up.
			Assert.False(GameHost.Shown("QuestPanel/BestScore"));
			Assert.Equal("icon_a04_txt", Sprite(QuestItem(1) + "/Type"));

			// The array is taken before the taps and read after, so the same GameObjects must stay
			// in the grid while the selection changes.
			GameObject[] items = QuestItems();
			game.Tap(QuestItem(0));
			Assert.Equal("34567", GameHost.Text("QuestPanel/BestScore/Label"));
			// Only the tapped item has its Outer child active.
			Assert.True(items[0].transform.Find("Outer").gameObject.activeSelf);
			Assert.False(items[1].transform.Find("Outer").gameObject.activeSelf);

			// A locked quest shows nothing and cannot be started.
			game.Tap(QuestItem(2));
			Assert.Equal(string.Empty, GameHost.Text("QuestPanel/Main"));
			// The collider is checked rather than visibility, so the button cannot take a tap at
			// all.
			Assert.False(GameHost.Find("QuestPanel/StartButton").GetComponent<BoxCollider>().enabled);

			EngineHostKey(game, KeyCode.Escape);
			game.Tap("StoryPanel/Grid/StoryItem(Clone)[1]");
			game.Until(RunStartTests.QuestPanelOpen);
			// Reopening the first listed story still leaves one request with this story id, so its
			// quests are fetched once and reused.
			Assert.Equal(1, game.Requests("story_id=so_000002"));
		}
	}

	private static GameObject[] QuestItems()
	{
		// Takes every child of the grid, active or not, in sibling order, so index 0 matches
		// QuestItem(0).
		Transform grid = GameHost.Find("QuestPanel/Scroll/Grid").transform;
		GameObject[] items = new GameObject[grid.childCount];
		for (int i = 0; i < items.Length; i++)
		{
			items[i] = grid.GetChild(i).gameObject;
		}
		return items;
	}

	private static string QuestItem(int index)
	{
		// Turns a zero-based index into the path's one-based form: index 0 gives
		// QuestItem(Clone)[1].
		return "QuestPanel/Scroll/Grid/QuestItem(Clone)[" + (index + 1) + "]";
	}

	[Fact]
	public void StartingAQuestChecksStaminaThenPlaysItsStoryOrGoesToFriendSelect()
	{
		using (GameHost game = new GameHost())
		{
			// The player loads with 7 stamina instead of 10, so the start button brings up the
			// short-stamina dialog.
			game.EditData(User, "\"sta\":10", "\"sta\":7");
			StartToQuests(game);
			game.Tap("QuestPanel/StartButton");
			game.Until(() => GameHost.DialogContent() == "short_Stamina");
			game.TapDialog("CancelButton");
			// Cancel leaves the player on the quest screen.
			Assert.Equal("Quest", Application.loadedLevelName);

			// Stamina is set straight on the loaded user, so the same screen can retry without a
			// reload.
			KjUser.User.sta = 10;
			game.Tap("QuestPanel/StartButton");
			game.Until(() => GameHost.Shown("TextBox/Text") && GameHost.Text("TextBox/Text") != string.Empty);
			// After the cancelled dialog, no dialog id is current.
			Assert.Null(KjUser.CurrentDialogId);
			// Skipping the quest's story goes on to friend select.
			game.Tap("Story/SkipButton");
			game.Until(() => Application.loadedLevelName == "Friend");
		}
	}

	[Fact]
	public void AStoryTypesItsLinesFadesAndEndsAfterItsLastFade()
	{
		using (GameHost game = new GameHost())
		{
			StartToQuests(game);
			game.Tap("QuestPanel/StartButton");
			game.Until(() => GameHost.Shown("Story/SkipButton"));
			// After 0.3 s the line is only partly typed: it begins with its first letters but is
			// not yet whole.
			game.Run(0.3f);
			Assert.StartsWith("Que", GameHost.Text("TextBox/Text"));
			Assert.NotEqual("Quest line 1", GameHost.Text("TextBox/Text"));
			// A touch completes the line, the next one goes on.
			game.Touch();
			Assert.Equal("Quest line 1", GameHost.Text("TextBox/Text"));
			Assert.True(GameHost.Shown("TextBox/Next"));
			game.Touch();
			Assert.True(GameHost.Shown("Story/FadePanel"));
			game.Until(() => GameHost.Text("TextBox/Text") == "Quest line 2");
			Assert.False(GameHost.Shown("Story/FadePanel"));
			// The fade leaves no listener on its tween to fire at the next one.
			Assert.Empty(Object.FindObjectOfType<ScenarioController>().FadePanel.GetComponent<TweenAlpha>().onFinished);

			// One touch completes the last line and the next ends it; only after that does friend
			// select load.
			game.Touch();
			game.Touch();
			game.Until(() => Application.loadedLevelName == "Friend");
		}
	}

	[Fact]
	public void FreeRunAndThePrologueSetTheirQuestAndGoToFriendSelect()
	{
		using (GameHost game = new GameHost())
		{
			StartToQuests(game);
			// Free run skips the quest list and its story and goes straight to friend select.
			game.Tap("Quest/FreeRun");
			game.Until(() => Application.loadedLevelName == "Friend");
			// The current quest is the free-run quest instance itself, not an equal copy.
			Assert.Same(KjUser.FreeRunQuest, KjUser.CurrentQuest);
			Assert.True(KjUser.IsFreeRun());
			// The free run costs 3 stamina.
			Assert.Equal(3, KjUser.CurrentQuest.required_stamina);

			// The prologue is there only while the first-run tutorial is to be played.
			Assert.Equal(1, game.Requests("game/getSpecialQuests.php"));
			// With the tutorial set back to 0, the reloaded quest screen offers the prologue.
			KjUser.User.tutorial = 0;
			ScreenTransition.LoadLevel("Quest");
			game.Until(() => Application.loadedLevelName == "Quest" && RunStartTests.QuestPanelOpen());
			game.Tap("Quest/Prologue");
			game.Until(() => Application.loadedLevelName == "Friend");
			// The prologue makes qu_000001 the current quest.
			Assert.Equal("qu_000001", KjUser.CurrentQuest.quest_id);
		}
	}

	[Fact]
	public void ShareDialogPostsTheQuestsBestScore()
	{
		using (GameHost game = new GameHost())
		{
			StartToQuests(game);
			// The first quest item is selected, so the share text uses its best score.
			game.Tap(QuestItem(0));
			game.Tap("QuestPanel/ShareButton");
			// The share text is the quest's label followed by its best score.
			Assert.Equal("Quest 2-1: 34567", GameHost.Text("ShareDialog/Content"));
			game.Tap("ShareDialog/TwitterButton");
			// The post is checked in the host's log output, and the dialog closes after it.
			Assert.Contains("[SocialConnector] PostMessage Twitter message=Quest 2-1: 34567", game.Output);
			Assert.False(GameHost.Shown("QuestPanel/ShareDialog"));

			game.Tap("QuestPanel/ShareButton");
			game.Tap("ShareDialog/MailButton");
			// The mail button goes out through a mailto URL, seen in the same log output.
			Assert.Contains("OpenURL mailto:?subject=Share&body=Quest_2-1", game.Output);
		}
	}
}
