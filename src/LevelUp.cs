/*
 * On Finish, sets the parent MigyEditMovie's state to 30.
 */
using UnityEngine;

public class LevelUp : MonoBehaviour {

    //終わったことの通知
    private void Finish()
    {
        gameObject.GetComponentInParent<MigyEditMovie>().SetState(30);
    }
}
