/*
 * Runs the first-play battle tutorial as a step machine shared with TutorialCore.
 * RunTutorialRoutine drives BattleTutorialRoutine, which polls TutorialCore.Step about every 0.1 s
 * and, for the current step and scene, shows a message or highlights a target. TutorialCore's
 * SetNextStep and AddTutorialTarget park Step at -1 and register a click that later writes the
 * next step. Once the step passes 80, the user's tutorial value is saved to the server and the
 * returned rewards are stored on KjUser. Three PlayerPrefs flags separately record whether other
 * screen tutorials are still needed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class KjTutorial : MonoBehaviour {

	/// <summary>
	/// Member names become localization keys through ToString, so renaming a member changes which
	/// text is shown.
	/// </summary>
	private enum BattleTutorialMessage{
		Menu_Tutorial_Step_000,
		Menu_Tutorial_Step_001,
		Menu_Tutorial_Step_002,
		Menu_Tutorial_Step_003,
		Menu_Tutorial_Step_004,
		Menu_Tutorial_Step_005,
		Menu_Tutorial_Step_006,
		Menu_Tutorial_Step_007,
		Menu_Tutorial_Step_008,
		Menu_Tutorial_Step_009,
		Menu_Tutorial_Step_010,
		Menu_Tutorial_Step_011,
		Menu_Tutorial_Step_012,
		Menu_Tutorial_Step_013,
		Menu_Tutorial_Step_014
	}

	/// <summary>
	/// These values are shared with TutorialCore.Step: -1 means waiting for a click, and NoNeed is
	/// the value written to the user once the tutorial ends.
	/// </summary>
	public enum TutorialStep{
		BeforeTutorial = -1,
		NoNeed = 15,
		Reward = 99
	}

    const float waitforclick = 0.1f;
	const float waitforfade = 0.5f;
	const float waitforframe = 0.1f;
    /// <summary>
    /// Set only just before the start button becomes the target in step 63; nothing in this file
    /// sets it back to false.
    /// </summary>
    public static bool isStartable = false;

    #region Need Tutorial Pref

    const string NeedCardOpenTutorialPref = "NeedCardOpenTutorial";
    const string NeedFuseTutorialPref = "NeedFuseTutorial";
    const string NeedEducateTutorialPref = "NeedEducateTutorial";
    public static bool NeedCardOpenTutorial
    {
        set
        {
            PlayerPrefs.SetInt(NeedCardOpenTutorialPref, value ? 1: 0);
        }
        get
        {
            // An unset key reads as 1, so each of these flags is true until something stores
            // false.
            return PlayerPrefs.GetInt(NeedCardOpenTutorialPref, 1) != 0;
        }
    }
    public static bool NeedFuseTutorial
    {
        set
        {
            PlayerPrefs.SetInt(NeedFuseTutorialPref, value ? 1: 0);
        }
        get
        {
            return PlayerPrefs.GetInt(NeedFuseTutorialPref, 1) != 0;
        }
    }
    public static bool NeedEducateTutorial
    {
        set
        {
            PlayerPrefs.SetInt(NeedEducateTutorialPref, value ? 1: 0);
        }
        get
        {
            return PlayerPrefs.GetInt(NeedEducateTutorialPref, 1) != 0;
        }
    }

    #endregion
     
	public static bool IsNeedTutorial() {
        if (KjUser.User == null)
           return false; 
		// Only the value 0 counts as needing the tutorial; with no user, no tutorial runs.
		return KjUser.User.tutorial == 0;  
	}
	
	public static IEnumerator RunTutorialRoutine() {
		if (IsNeedTutorial()) {
			// Network error dialogs stay off for the whole tutorial and its save, and are turned
			// back on after the save.
			KjUser.ShowDialogInNetworkError = false;
			DebugHelper.Log("RunTutorialRoutine()");
			yield return TutorialCore.instance.StartCoroutine (BattleTutorialRoutine()); 
			// Marks the tutorial as done locally before the save, so NoNeed is the value sent.
			KjUser.User.tutorial = (int)TutorialStep.NoNeed;
			yield return TutorialCore.instance.StartCoroutine(SaveTutorialRoutine(KjUser.User.tutorial));
			KjUser.ShowDialogInNetworkError = true;
            // Finish removes both panels before the singleton's own object is destroyed.
            TutorialCore.instance.Finish();
            GameObject.DestroyImmediate(TutorialCore.instance.gameObject);
		}
	}

	public static IEnumerator SaveTutorialRoutine(int tutorial) {
		yield return KjUser.instance.StartCoroutine (KjUser.CallAPIRoutine (   
		     () => NorvaNoServerKJ.SaveTutorial(tutorial), (string json) => {    
			DebugHelper.Log("SaveTutorial(): " + json);
            // Replaces any earlier reward list with the rewards parsed from the save reply; a
            // reply without rewards gives an empty list.
            KjUser.TutorialRewards = BaseReward.JsonToList(json);
		}	, true));
	}

	private static IEnumerator BattleTutorialRoutine(){
		ScreenTransition transition = null;
		GamePrev gamePrev = null;
		TutorialCore tutorial = TutorialCore.instance;

		tutorial.Step = 0;
		// Only case 80 sets step 81, so the loop ends only once the battle result scene is
		// reached.
		while(tutorial.Step < 81){
			// Panels are recreated per scene, so wait while the new scene's panel is still
			// missing; step 80 goes on through the battle scenes, which have none.
			if(tutorial.TutorialPanel == null && tutorial.Step != 80){
				yield return new WaitForSeconds(waitforframe);
				continue;
			}

			// The transition is looked up until it is found and then kept; while its panel is
			// showing, the loop waits one extra tick.
			if(transition == null)
				transition = GameObject.FindObjectOfType<ScreenTransition>();
			if(transition != null && transition.Panel.activeSelf)
				yield return new WaitForSeconds(waitforframe);

			MainMenuController mainmenu = null;
			if(Application.loadedLevelName == "MainMenu"){
				mainmenu = GameObject.FindObjectOfType<MainMenuController>();
				if(mainmenu != null){
					// Relocks the free run button on every pass while the main menu is loaded.
					MainMenuController.LockButton(mainmenu.FreeRunButton, true);
				}
			}

			//	prevent step skip;
			if(tutorial.Step == -2 && Application.loadedLevelName != "MainMenu")
				tutorial.Step = 0;

			switch(tutorial.Step){
				//	waiting for a click;
			case (int)TutorialStep.BeforeTutorial:					//	-1;
				if(Application.loadedLevelName == "MainMenu" ||
				   Application.loadedLevelName == "Friend" ||
				   Application.loadedLevelName == "Quest" ||
				   Application.loadedLevelName == "GamePrev"
				   ){

					// ClickEnable false turns the forbid collider on in the four tutorial scenes
					// while waiting.
					tutorial.TutorialPanel.ClickEnable = false;
				}

				break;
			// Each step acts only in its own scene, so in another scene the step is kept and
			// checked again on the next tick.
			case 0:	// tap menu message
				if(Application.loadedLevelName == "MainMenu"){
					tutorial.TutorialPanel.ClickEnable = false;
					tutorial.TutorialPanel.FadeEnable = false;
					tutorial.TutorialPanel.Message = Localization.instance.Get(BattleTutorialMessage.Menu_Tutorial_Step_000.ToString());
					tutorial.TutorialPanel.IntroduceEnable = true;
					yield return new WaitForSeconds(waitforframe);
					// The message stays up until the back panel is clicked, which moves the step
					// to 2.
					tutorial.SetNextStep(2);
				}
				break;
			case 2:	//	menu message 1
				if(Application.loadedLevelName == "MainMenu"){
					tutorial.TutorialPanel.ClickEnable = false;
					tutorial.TutorialPanel.FadeEnable = false;
					tutorial.TutorialPanel.Message = Localization.instance.Get(BattleTutorialMessage.Menu_Tutorial_Step_001.ToString());
					tutorial.TutorialPanel.IntroduceEnable = true;
					yield return new WaitForSeconds(waitforframe);
					tutorial.SetNextStep(3);
				}
				break;
			case 3:	//	menu message 2
				if(Application.loadedLevelName == "MainMenu"){
					tutorial.TutorialPanel.ClickEnable = false;
					tutorial.TutorialPanel.FadeEnable = false;
					tutorial.TutorialPanel.Message = Localization.instance.Get(BattleTutorialMessage.Menu_Tutorial_Step_002.ToString());
					tutorial.TutorialPanel.IntroduceEnable = true;
					yield return new WaitForSeconds(waitforframe);
					tutorial.SetNextStep(4);
				}
				break;
			case 4:	//	menu mesasge point friends;
				if(Application.loadedLevelName == "MainMenu"){
					if(mainmenu == null)
						break;
					// Step 5 is set directly, with no click to wait for; ClickEnable true turns
					// the forbid collider off so the pointed-at button can be tapped.
					mainmenu.Finger.SetActive(true);
					tutorial.TutorialPanel.ClickEnable = true;

					tutorial.Step = 5;
				}
				break;
			case 5:	//	quest -> firstmap;
				if(Application.loadedLevelName == "Quest"){
					Prologue prolog = GameObject.FindObjectOfType<Prologue>();
					if(prolog == null)
						break;
					// Clicking the prologue object moves the step to 10, which acts only in the
					// Friend scene.
					tutorial.AddTutorialTarget(prolog.gameObject, 10);
					tutorial.TutorialPanel.FadeEnable = false;
					tutorial.TutorialPanel.HighlightPanel.gameObject.SetActive(false);
				}
				break;
			case 10:	//	friendSelect message 1;
				if(Application.loadedLevelName == "Friend"){
					tutorial.TutorialPanel.ClickEnable = false;
					tutorial.TutorialPanel.FadeEnable = true;

					tutorial.TutorialPanel.Message = Localization.instance.Get(BattleTutorialMessage.Menu_Tutorial_Step_003.ToString());
					tutorial.TutorialPanel.IntroduceEnable = true;
					yield return new WaitForSeconds(waitforframe);
					tutorial.SetNextStep(21);
				}
				break;
			case 21:	//	friendSelect message 2;
				if(Application.loadedLevelName == "Friend"){
					FriendSellectPanel friendSelect = GameObject.FindObjectOfType<FriendSellectPanel>();
					if(friendSelect == null)
						break;
					// Waits until the friend list has at least one entry; the first friend's
					// select button then becomes the target for step 31.
					if(friendSelect.FriendsObjects.Count < 1)
						break;
					UISprite button = friendSelect.FriendsObjects[0].GetComponent<FriendPanel>().SelectButton;
					tutorial.AddTutorialTarget(button.gameObject, 31);
				}
				break;
			case 31:	//	GamePrev panel fade in;
				//	tooltip
				if(Application.loadedLevelName == "GamePrev"){
					if(gamePrev == null)
						gamePrev = GameObject.FindObjectOfType<GamePrev>();
					if(gamePrev == null)
						break;
					gamePrev.TipPanel.gameObject.SetActive(true);
					// The tip panel stays up for one second and is hidden by step 32 after the
					// next back panel click.
					yield return new WaitForSeconds(1.0f);
					tutorial.SetNextStep(32);
				}
				break;
			case 32:
				if(Application.loadedLevelName == "GamePrev"){
					if(gamePrev == null)
						gamePrev = GameObject.FindObjectOfType<GamePrev>();
					if(gamePrev == null)
						break;
					gamePrev.TipPanel.gameObject.SetActive(false);
					tutorial.TutorialPanel.ClickEnable = false;
					tutorial.TutorialPanel.FadeEnable = true;

					tutorial.TutorialPanel.Message = Localization.instance.Get(BattleTutorialMessage.Menu_Tutorial_Step_005.ToString());
					tutorial.TutorialPanel.IntroduceEnable = true;
					yield return new WaitForSeconds(waitforframe);
					tutorial.SetNextStep(33);
				}
				break;
			case 33:	//	GamePrev message 0;
				if(Application.loadedLevelName == "GamePrev"){
					tutorial.TutorialPanel.ClickEnable = false;
					tutorial.TutorialPanel.FadeEnable = true;

					tutorial.TutorialPanel.Message = Localization.instance.Get(BattleTutorialMessage.Menu_Tutorial_Step_006.ToString());
					tutorial.TutorialPanel.IntroduceEnable = true;
					yield return new WaitForSeconds(waitforframe);
					tutorial.SetNextStep(35);
				}
				break;
			case 35:	//	GamePrev message 1;
				if(Application.loadedLevelName == "GamePrev"){
					tutorial.TutorialPanel.ClickEnable = false;
					tutorial.TutorialPanel.FadeEnable = true;

					tutorial.TutorialPanel.Message = Localization.instance.Get(BattleTutorialMessage.Menu_Tutorial_Step_007.ToString());
					tutorial.TutorialPanel.IntroduceEnable = true;
					yield return new WaitForSeconds(waitforframe);
					tutorial.SetNextStep(50);
				}
				break;
			case 50:	//	GamePrev keep card message 0;	
				if(Application.loadedLevelName == "GamePrev"){
					tutorial.TutorialPanel.ClickEnable = false;
					tutorial.TutorialPanel.FadeEnable = true;
					if(gamePrev == null)
						gamePrev = GameObject.FindObjectOfType<GamePrev>();
					if(gamePrev == null)
						break;
					// The keep card step waits until the shuffle button is enabled before showing
					// its message.
					if(!gamePrev.ShufflePanel.ShuffleButton.Enabled)
						break;
					
					tutorial.TutorialPanel.Message = Localization.instance.Get(BattleTutorialMessage.Menu_Tutorial_Step_008.ToString());
					tutorial.TutorialPanel.IntroduceEnable = true;
					yield return new WaitForSeconds(waitforframe);
					KeepButton button = gamePrev.ShufflePanel.BattleCards[0].KeepButton;
					// With finger and clickable both false, the first card's keep button is
					// highlighted without the finger, and a back panel click, not the button
					// itself, moves the step to 60.
					tutorial.AddTutorialTarget(button.gameObject, 60, false, false);
				}
				break;
			case 60:	//	GamePrev keep card message 1;
				if(Application.loadedLevelName == "GamePrev"){
					tutorial.TutorialPanel.ClickEnable = false;
					tutorial.TutorialPanel.FadeEnable = true;

					tutorial.TutorialPanel.Message = Localization.instance.Get(BattleTutorialMessage.Menu_Tutorial_Step_009.ToString());
					tutorial.TutorialPanel.IntroduceEnable = true;
					yield return new WaitForSeconds(waitforframe);
					tutorial.SetNextStep(61);
				}
				break;
			case 61:
				if(Application.loadedLevelName == "GamePrev"){
					tutorial.TutorialPanel.ClickEnable = false;
					tutorial.TutorialPanel.FadeEnable = true;

					tutorial.TutorialPanel.Message = Localization.instance.Get(BattleTutorialMessage.Menu_Tutorial_Step_010.ToString());
					tutorial.TutorialPanel.IntroduceEnable = true;
					yield return new WaitForSeconds(waitforframe);
					tutorial.SetNextStep(62);
				}
				break;
			case 62:	
				if(Application.loadedLevelName == "GamePrev"){
					tutorial.TutorialPanel.ClickEnable = false;
					tutorial.TutorialPanel.FadeEnable = true;

					tutorial.TutorialPanel.Message = Localization.instance.Get(BattleTutorialMessage.Menu_Tutorial_Step_011.ToString());
					tutorial.TutorialPanel.IntroduceEnable = true;
					yield return new WaitForSeconds(waitforframe);
					tutorial.SetNextStep(63);
				}

				break;
			case 63:	//	GamePrev battle message 0;
				if(Application.loadedLevelName == "GamePrev"){
					tutorial.TutorialPanel.ClickEnable = false;
					tutorial.TutorialPanel.FadeEnable = true;

					tutorial.TutorialPanel.Message = Localization.instance.Get(BattleTutorialMessage.Menu_Tutorial_Step_012.ToString());
					tutorial.TutorialPanel.IntroduceEnable = true;
					yield return new WaitForSeconds(waitforframe);

					if(gamePrev == null)
						gamePrev = GameObject.FindObjectOfType<GamePrev>();
					if(gamePrev == null)
						break;	
					UISprite button = gamePrev.ShufflePanel.StartButton;
					// Set just before the start button becomes the target; tapping it moves the
					// step to 80.
					isStartable = true;
					tutorial.AddTutorialTarget(button.gameObject, 80);
				}
				break;
			case 80:	//	finish at battle result;
				if(Application.loadedLevelName == "BattleResult"){
					// Battle scenes have no tutorial panel, so step 80 skips the panel wait above
					// and ends the loop once the result scene loads.
					tutorial.Step = 81;
				}

				break;
			}
			
			// Every pass ends with this wait, so steps are polled at most about ten times a
			// second.
			yield return new WaitForSeconds(waitforframe);
		}
	}
}
