/*
 * Fades a timer widget in and out and shows its remaining time and fill ratio. SetVisible and
 * SetInvisible act only on a change of state, which isVisible tracks. Fading out schedules the
 * AutoDisable component to act after one second, and SetVisible sets its AutoDisableObject flag to
 * false before reactivating.
 */
using UnityEngine;

public class MigiTimerUI : MonoBehaviour
{
    public TweenAlpha AlphaTweener;
    public UISprite FillerSprite;
    public UILabel TimerLabel;

    private bool isVisible = false;

    public void SetVisible()
    {
        if (isVisible)
        {
            return;
        }
        isVisible = true;
        GetComponent<AutoDisable>().AutoDisableObject = false;
        gameObject.SetActive(true);
        AlphaTweener.from = 0f;
        AlphaTweener.to = 1f;
        AlphaTweener.duration = 0.5f;
        // Resetting restarts the fade from its start value even if a previous fade is still
        // playing.
        AlphaTweener.ResetToBeginning();
        AlphaTweener.PlayForward();
    }

    public void SetInvisible()
    {
        if (!isVisible)
        {
            return;
        }
        isVisible = false;
        AlphaTweener.from = 1f;
        AlphaTweener.to = 0f;
        AlphaTweener.duration = 0.5f;
        // The one-second timer outlasts the 0.5 s fade.
        GetComponent<AutoDisable>().SetTimedDisable(1f);
        AlphaTweener.ResetToBeginning();
        AlphaTweener.PlayForward();
    }

    public void SetValue(float ratio, float timeRemaining)
    {
        // A negative remaining time shows as 0, and "N2" gives two decimals, so 3.456 becomes
        // 3.46.
        TimerLabel.text = Mathf.Max(timeRemaining, 0).ToString("N2");
        FillerSprite.fillAmount = ratio;
    }

}
