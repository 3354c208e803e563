/*
 * Plays a one-shot show-and-hide animation. LaunchAnim activates the object and starts a coroutine
 * that plays both tweens forward, holds, plays them in reverse and then deactivates the object.
 * IsInAnim blocks a second launch while one is running.
 */
using UnityEngine;
using System.Collections;

public class GoAnimUI : MonoBehaviour
{

    public bool IsInAnim
    {
        get;
        private set;
    }

    public TweenScale ScaleTweener;
    public TweenAlpha AlphaTweener;

    void Awake()
    {
        IsInAnim = false;
    }

    public void LaunchAnim()
    {
        if (!IsInAnim)
        {
            IsInAnim = true;
            gameObject.SetActive(true);
            StartCoroutine(PlayAnim());
        }
    }

    IEnumerator PlayAnim()
    {
        // The wait uses the longer duration: with scale at 0.5 s and alpha at 0.3 s, it holds 1.5
        // s after the forward play and 0.5 s after the reverse.
        float waitTime = System.Math.Max(ScaleTweener.duration, AlphaTweener.duration);
        ScaleTweener.PlayForward();
        AlphaTweener.PlayForward();
        yield return new WaitForSeconds(1f + waitTime);

        ScaleTweener.PlayReverse();
        AlphaTweener.PlayReverse();
        yield return new WaitForSeconds(waitTime);

        IsInAnim = false;
        gameObject.SetActive(false);
    }

}
