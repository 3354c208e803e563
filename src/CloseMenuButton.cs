using UnityEngine;

/// <summary>
/// Button that closes its parent menu.
/// </summary>
public class CloseMenuButton : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void CloseButonClick()
    {
        // Without a TweenScale in a parent, clicking does nothing.
        TweenScale tween = this.GetComponentInParent<TweenScale>();
        if (tween != null)
        {   // 終了時にオブジェクトを削除
            EventDelegate.Add(tween.onFinished, () =>
            {
                // The object is destroyed only after the reverse tween finishes.
                DestroyObject(tween.gameObject);
            }, true);
            tween.PlayReverse();
        }
    }
}
