/*
 * Scene initializer for choosing a story or an event. Awake clears resources and removes the
 * Prologue when no tutorial is needed. Start links the QuestPanel into both panels, shows the
 * story panel and loads the story and event lists. It then opens the current event if there is
 * one, or the first open story. NextPanel switches between the story and event panels. Back first
 * closes an open quest list and otherwise falls through to the base back handling.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StoryInitializer : BaseInitializer
{
	public StoryPanel StoryPanel;
	public EventPanel EventPanel;
	public QuestPanel QuestPanel;
	private UISprite tobutton;

	// 現在表示しているpanel
	GameObject currentpanel;
	GameObject lastpanel;

	protected override void Awake()
	{
		base.Awake();
		ResourceLoader.CleanResources( true );

		if (!KjTutorial.IsNeedTutorial())
		{
			var prologue = FindObjectOfType<Prologue>();
			if (prologue)
			{
				DestroyImmediate(prologue.gameObject);
			}
		}
	}

	void Start()
	{
		// The black overlay covers the screen until InitStoryEventRoutine hides it after both
		// lists have loaded.
		CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_BLACK);
		KjSoundMaster.LoopBGM4();
		currentpanel = StoryPanel.gameObject;
		// Both panels need the QuestPanel before Init, because the items they create copy it.
		EventPanel.QuestPanel = QuestPanel;
		StoryPanel.QuestPanel = QuestPanel;

		// Both panels are parked off-screen to the right, and then only the story panel is faded
		// to the centre.
		Move(EventPanel.gameObject, DockType.OutsideRight, 0.0f);
		Move(StoryPanel.gameObject, DockType.OutsideRight, 0.0f);
		FadeMove(StoryPanel.gameObject, DockType.Center, 0.0f );
		
		StartCoroutine( InitStoryEventRoutine() );
	}

	IEnumerator InitStoryEventRoutine()
	{
		// ストーリーデータの取得
		yield return StartCoroutine(KjUser.GetStoryListRoutine());
		// イベントデータの取得
		yield return StartCoroutine(KjUser.GetEventListRoutine());

		// StoryPanel.Init reverses KjUser.Storys in place.
		StoryPanel.Init(KjUser.Storys);
		EventPanel.Init(KjUser.Events);
		// イベントが一つも無い場合はEVENTボタンを表示しない
		if (KjUser.Events.Count == 0)
		{
			StoryPanel.ToButton.gameObject.SetActive(false);
		}


		if (KjUser.CurrentEvent != null)
		{
			// イベントパネル表示
			EventItem item = EventPanel.GetComponentsInChildren<EventItem>(true).ToList().Find(i => i.Event.Id == KjUser.CurrentEvent.Id);
			if(item)
			{
				NextPanel();
				item.OnClick();
			}
		}
		else
		{
			// Inactive items are included, but the filter still keeps only stories that are
			// neither cleared nor locked. The first one in child order is opened.
			var openItems = StoryPanel.GetComponentsInChildren<StoryItem>(true).Where(si => !si.Story.Cleared && !si.Story.Locked).ToList();

			// とりあえず、空いてる中の最新のプレイ画面を開く
			if (openItems.Count > 0)
			{
				openItems[0].OnClick();
			}
		}

		// ローディング表示を消す
		CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);

		// 戻ってきた感を出すためにStart処理の最後にフェードインをかける
		ScreenTransition.Instance.ForceFadeOut(0.5f);
	}

	/// <summary>
	/// ボタンの有効無効
	/// </summary>
	private void SetPanelButtonsState(GameObject panel,bool active)
	{
		// Only active BoxColliders are found here, since no include-inactive flag is passed.
		BoxCollider[] boxColliders = panel.GetComponentsInChildren<BoxCollider>();
		foreach(BoxCollider bc in boxColliders)
		{
			bc.enabled = active;
		}


	}

	/// <summary>
	/// NEXT ボタン処理
	/// </summary>
	void NextPanel()
	{
		// Does nothing while a story's quest list is open in QuestPanel.
		if(QuestPanel.Story != null)return;

		GameObject nextpanel = null;
		// From story to event, the event panel's button gets "btn_j01". From event to story, the
		// story panel's button gets "btn_j02".
		if(currentpanel == StoryPanel.gameObject)
		{
			tobutton = EventPanel.ToButton;
			tobutton.spriteName = "btn_j01";
			nextpanel = EventPanel.gameObject;
		}
		else if(currentpanel == EventPanel.gameObject)
		{
			tobutton = StoryPanel.ToButton;
			tobutton.spriteName = "btn_j02";
			nextpanel = StoryPanel.gameObject;
		}

		if (nextpanel)
		{
			// Colliders on the outgoing panel are switched off so it takes no clicks while it
			// slides away.
			SetPanelButtonsState(currentpanel,false);
			SetPanelButtonsState(nextpanel,true);
			KjSoundMaster.OpenMenu();
			FadeMove(currentpanel, DockType.OutsideLeft, 0.0f);
			// The incoming panel is first placed off-screen to the right, so it enters from the
			// right while the old one fades out to the left.
			Move(nextpanel, DockType.OutsideRight, 0.0f);
			FadeMove(nextpanel, DockType.Center, 0.0f);
			currentpanel = nextpanel;
		}
	}

	/// <summary>
	/// Back ボタン処理
	/// </summary>
	void RePosition(bool forward)
	{
		// Only the backward direction does anything. If a quest list is open, it reactivates the
		// current panel, clears QuestPanel.Story and stops there; otherwise it runs the base back
		// handling.
		if(!forward)
		{
			if(QuestPanel.Story != null)
			{
				currentpanel.SetActive(true);
				QuestPanel.Story = null;
				return;
			}
			base.OnBackButtonClick();		
		}
	}
	
	protected override void OnBackButtonClick()
	{
		KjSoundMaster.Cancel();
		RePosition(false);
	}
}
