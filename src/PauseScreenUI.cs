/*
 * Switches between the pause window and an exit confirmation window, playing the decide sound on
 * each switch; IsOnPauseWindow reports whether the pause window itself is showing.
 */
using UnityEngine;

public class PauseScreenUI : MonoBehaviour
{

    public GameObject PauseWindow;
    public GameObject ExitConfirmationWindow;


    public bool IsOnPauseWindow()
    {
        return PauseWindow.activeSelf;
    }

    public void OnClickExitFromPause()
    {
        KjSoundMaster.Decide();

        // One window is activated and the other hidden, so only one is visible after each call.
        ExitConfirmationWindow.SetActive(true);
        PauseWindow.SetActive(false);
    }

    public void OnCancelExit()
    {
        KjSoundMaster.Decide();

        PauseWindow.SetActive(true);
        ExitConfirmationWindow.SetActive(false);
    }
}
