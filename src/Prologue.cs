/*
 * On click, selects the tutorial quest and loads the Friend scene.
 */
using UnityEngine;

public class Prologue : MonoBehaviour
{
	private void OnClick()
	{
		KjSoundMaster.OpenMenu();
		KjUser.CurrentQuest = KjUser.TutorialQuest;
		ScreenTransition.LoadLevel("Friend");
	}
}
