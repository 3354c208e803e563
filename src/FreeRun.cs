/*
 * On click, selects the free-run quest and loads the Friend scene.
 */
using UnityEngine;

public class FreeRun : MonoBehaviour
{
	private void OnClick()
	{
		KjSoundMaster.OpenMenu();
		KjUser.CurrentQuest = KjUser.FreeRunQuest;
		ScreenTransition.LoadLevel("Friend");
	}
}
