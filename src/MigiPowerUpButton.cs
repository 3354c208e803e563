/*
 * Plays the menu-open sound on click and loads the Educate scene.
 */
using UnityEngine;

public class MigiPowerupButton : MonoBehaviour {

    private void OnClick()
    {
        KjSoundMaster.OpenMenu ();
        ScreenTransition.LoadLevel("Educate", 0.2f);
        
    }
}
