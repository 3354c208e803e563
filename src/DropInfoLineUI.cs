/*
 * Shows the drop results each time the object is enabled. It counts received cards by rarity (0,
 * 1, and 2 or higher) and reads the coins obtained. Each value goes into its own label, which
 * turns green and pulses when it is non-zero.
 */
using UnityEngine;
using Common;

public class DropInfoLineUI : MonoBehaviour
{
    public UILabel BoxALabel;
    public UILabel BoxBLabel;
    public UILabel BoxCLabel;
    public UILabel CoinLabel;

    void UpdateLabel(UILabel label, int value)
    {
        label.text = value.ToString();
        // Only exactly zero stays white, while any other value turns green; only positive values
        // start the tweens below.
        label.color = (value == 0) ? (Color.white) : (Color.green);

        if (value > 0)
        {
            TweenScale tweenS = label.GetComponent<TweenScale>();
            if (tweenS != null)
            {
                tweenS.from = label.transform.localScale;
                // The scale grows from its current value by 0.2 on each axis, so a scale of 1
                // ping-pongs to 1.2 and back over one second.
                tweenS.to = label.transform.localScale + Vector3.one * 0.2f;
                tweenS.duration = 1;
                tweenS.style = UITweener.Style.PingPong;
                tweenS.PlayForward();
            }

            TweenAlpha tweenA = label.GetComponent<TweenAlpha>();
            if (tweenA != null)
            {
                // Alpha ping-pongs between fully opaque and 0.8.
                tweenA.from = 1f;
                tweenA.to = 0.8f;
                tweenA.duration = 1;
                tweenA.style = UITweener.Style.PingPong;
                tweenA.PlayForward();
            }
        }
    }

    void OnEnable()
    {
        // The counts are recomputed on every enable, so reopening the panel reflects cards
        // received since the last time.
        int boxACount = DropManager.instance.ReceivedCards.FindAll(x => x.RarityLevel == 0).Count;
        int boxBCount = DropManager.instance.ReceivedCards.FindAll(x => x.RarityLevel == 1).Count;
        // Box C collects every rarity of 2 and above, not just 2.
        int boxCCount = DropManager.instance.ReceivedCards.FindAll(x => x.RarityLevel >= 2).Count;
        int coinObtained = DropManager.instance.CoinObtained;

        UpdateLabel(BoxALabel, boxACount);
        UpdateLabel(BoxBLabel, boxBCount);
        UpdateLabel(BoxCLabel, boxCCount);

        UpdateLabel(CoinLabel, coinObtained);
    }

}
