/*
 * Outside the editor, this opens the pause flow through UIManager whenever the application is
 * paused or loses focus; resuming or regaining focus does nothing here.
 */
using UnityEngine;

public class ApplicationManager : MonoBehaviour {

	private void OnApplicationPause(bool paused)
	{
		if (Application.isEditor)
		{
			return;
		}

		if(paused)
		{
			UIManager.GetInstance.OnPauseButtonClicked();
		}
	}

	private void OnApplicationFocus(bool focusStatus)
	{
		if (Application.isEditor)
		{
			return;
		}
		if(!focusStatus)
		{
			UIManager.GetInstance.OnPauseButtonClicked();
		}
	}
	
	private void OnApplicationQuit()
	{
	}
}
