/*
 * Shows a text label briefly and destroys its object two seconds later.
 */
using UnityEngine;
using System.Collections;

public class JumpText : MonoBehaviour {
    public UILabel TextLabel;

    void Start() {

    }

    public void ShowJump(string text) {
        if (TextLabel != null) {
            TextLabel.text = text;
        }
        // Activated first, because a coroutine cannot start on an inactive object.
        gameObject.SetActive(true);
        StartCoroutine(FadeRoutine());
    }

    IEnumerator FadeRoutine() {
        yield return new WaitForSeconds(2f);
        DestroyObject(this.gameObject);
    }
}
