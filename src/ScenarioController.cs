/*
 * Plays a dialogue scenario frame by frame. Init loads the frames for the dialogue id stored on
 * KjUser, and each Update calls Play, which starts a coroutine that types the current text out. A
 * first click shows the whole line, and a second click, or any click after typing ends, moves to
 * the next frame. A frame whose text is Fade instead runs a tween out and back through the
 * onFinished callbacks. After the last frame, or once Skip has run, End loads the next scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScenarioController : MonoBehaviour
{
	private bool finishFlag = false;


	private bool skipFlag = false;
	private bool talkFlag = false;
	private bool fadeFlag = false;

	/// <summary>
	/// シナリオフェードフラグ
	/// </summary>
	private bool scenarioFadeFlag = false;

	private int length = 0;
	/// <summary>
	/// Counts clicks on the current frame. It is kept between 0 and 2 and cleared by Reset.
	/// </summary>
	private int InputCount;

	public Frame Frame;
	
	/// <summary>
	/// フェード用のパネル。
	/// </summary>
	public GameObject FadePanel;
	/// <summary>
	/// 次のシナリオを読ませるのに使うパネル。
	/// </summary>
	public GameObject NextPanel;
	/// <summary>
	/// テキスト、吹き出しのパネル。
	/// </summary>
	public GameObject TextBox;

	private int currentframe = 0;
	private List<BaseFrame> scenarioDatas = new List<BaseFrame>();

	private string id = string.Empty;

	void Start () 
	{
		Init();
	}

	void Update () 
	{
		Play();
	}

	public void Init()
	{
		id = KjUser.CurrentDialogId;

		scenarioDatas = BaseFrame.ToFrameList(id);
		// The id is cleared after reading, so a second Init without a new id matches no rows and
		// gets an empty list.
		KjUser.CurrentDialogId = null;
        
		if(scenarioDatas.Count > 0)
        {
            Frame.BaseFrame = scenarioDatas[0];
        }
                 
	}
	
	private void End()
	{
		string sceneName = "Friend";
		
		if (KjUser.FirstPlay)
		{
			// save the FirstPlay System.
			KjUser.FirstPlay = false;
			
			sceneName = "MainMenu";
		}
		// show the results for the Battle Quest Scenario.
		else if (KjUser.CurrentQuest.end_dialogue_id == id)
		{
			// BattleResult.
			sceneName = "BattleResult";
		}


        ScreenTransition.LoadLevel(sceneName, 0.5f, false, false, null);
	}
	
	/// <summary>
	/// シナリオ再生
	/// </summary>
	public void Play()
	{

		// Once End has run, fadeFlag stays set, so Play does nothing further and End runs only
		// once.
		if (fadeFlag)
		{
			return;
		}
		if(skipFlag && !fadeFlag)
		{
			fadeFlag = true;
			End();
		}
		if (!talkFlag)
		{
			talkFlag = true;
			StartCoroutine(IEDrawText());
		}
		if (!scenarioFadeFlag)
		{
			if(Input.GetMouseButtonDown(0))
			{
				InputCount++;
				// Example: the first click gives 1 and sets length to the full text length, so the
				// coroutine shows the rest at its next step. The second click gives 2 and
				// advances.
				InputCount = Mathf.Clamp(InputCount, 0, 2);
				if (InputCount >= 2 || finishFlag)
				{
					if (currentframe < scenarioDatas.Count - 1)
					{
						currentframe++;
					}
					else
					{
						if(!fadeFlag)
						{
							fadeFlag = true;
							End();
						}
					}
					// On the last frame the index stays put, so the same frame is reassigned while
					// the scene transition runs.
					Frame.BaseFrame = scenarioDatas[currentframe];
					Reset();
				}
				else if (InputCount == 1)
				{
					length = Frame.BaseFrame.text.Length;
				}
			}
		}
	}

	/// <summary>
	/// リセット
	/// </summary>
	void Reset()
	{
		InputCount = 0;
		length = 0;
		Frame.TextLable.text = string.Empty;
		talkFlag = false;
		finishFlag = false;
		NextPanel.SetActive(false);
		// Stops the typing coroutine. Together with talkFlag being cleared, this lets the next
		// Play call start typing afresh for the new frame.
		StopAllCoroutines();
	}
	
	/// <summary>
	/// コルーチン
	/// </summary>
	/// <returns>これがないと遅延ができないよ！</returns>
	IEnumerator IEDrawText()
	{
			if(Frame.BaseFrame.text == "Fade")
			{
				scenarioFadeFlag = true;
				FadePanel.SetActive(true);
				EventDelegate eve = new EventDelegate(this, "onFinished");
				// Each listener runs once, so none build up on the shared tween.
				eve.oneShot = true;
				FadePanel.GetComponent<TweenAlpha>().onFinished.Add(eve);
				FadePanel.GetComponent<TweenAlpha>().from = 0f;
				FadePanel.GetComponent<TweenAlpha>().to = 1f;
				FadePanel.GetComponent<TweenAlpha>().ResetToBeginning();
				FadePanel.GetComponent<TweenAlpha>().PlayForward();
				if (currentframe < scenarioDatas.Count - 1)
				{
					currentframe++;
				}
				else if (!fadeFlag)
				{
					// A closing fade ends the scenario.
					fadeFlag = true;
					End();
				}
			}
			else
			{
					// Shows one more character every 0.05 s. For text of length 3 it shows 0 to 3
					// characters, then exits when length reaches 4.
					while (Frame.BaseFrame.text.Length >= length)
					{
							Frame.TextLable.text = Frame.BaseFrame.text.Substring(0, length);
							length++;
							yield return new WaitForSeconds(0.05f);
					}
					finishFlag = true;
					NextPanel.SetActive(true);
					Frame.TextLable.text = Frame.BaseFrame.text;
			}
	}

	/// <summary>
	/// もう一回フェード。
	/// </summary>
	void onFinished()
	{
		DebugHelper.Log("onFinished");
		EventDelegate eve = new EventDelegate(this, "onFinished2");
		eve.oneShot = true;
		FadePanel.GetComponent<TweenAlpha>().onFinished.Add(eve);
		FadePanel.GetComponent<TweenAlpha>().from = 1f;
		FadePanel.GetComponent<TweenAlpha>().to = 0f;
		FadePanel.GetComponent<TweenAlpha>().ResetToBeginning();
		FadePanel.GetComponent<TweenAlpha>().PlayForward();
		// currentframe was already advanced when the fade began, where a next frame existed, so
		// the frame shown here follows the Fade frame.
		if (scenarioDatas.Count > currentframe){
		Frame.BaseFrame = scenarioDatas[currentframe];
		}
		Reset();
	}
	/// <summary>
	/// フェード終了時に読んでるあれ
	/// </summary>
	void onFinished2()
	{
		scenarioFadeFlag = false;
		FadePanel.SetActive(false);
	}

	/// <summary>
	/// Skip the scenario.
	/// </summary>
	void Skip()
	{
		DebugHelper.Log("skipFlag : "+skipFlag);
		if(!skipFlag)
		{
			skipFlag = true;
		}
	}
}
