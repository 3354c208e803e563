/*
 * Volume dialog: Start loads Common.SoundMaster's BGM and SE volumes into two sliders and
 * registers onChange handlers that write each slider back.
 */
using UnityEngine;

public class SoundDialog : MonoBehaviour
{
    public UISlider BGMSlider;
    public UISlider SESlider;

    TweenScale tweenScale;

    void Start()
    {
        tweenScale = GetComponent<TweenScale>();
        BGMSlider.value = Common.SoundMaster.BGMVolume;
        SESlider.value = Common.SoundMaster.SEVolume;

        EventDelegate.Add(BGMSlider.onChange, () => { Common.SoundMaster.BGMVolume = BGMSlider.value; });
        EventDelegate.Add(SESlider.onChange, () => { Common.SoundMaster.SEVolume = SESlider.value; });
    }

    /// <summary>
    /// Plays the scale tween backward and destroys the dialog 0.25 seconds later, giving the tween
    /// time to shrink it.
    /// </summary>
    void closeButtonClick()
    {
        KjSoundMaster.CloseMenu();

        tweenScale.PlayReverse();

        GameObject.Destroy(this.gameObject, 0.25f);
    }

    /// <summary>
    /// Sets both sliders to 0.5 and also writes 0.5 to SoundMaster directly.
    /// </summary>
    void Set2Defualt()
    {
        var defaultValue = 0.5f;

        BGMSlider.value = defaultValue;
        Common.SoundMaster.BGMVolume = defaultValue;
        defaultValue = 0.5f;
        SESlider.value = defaultValue;
        Common.SoundMaster.SEVolume = defaultValue;

    }

    /// <summary>
    /// Steps by 0.1 and pins the value at 1; the other three buttons work the same way, pinning at
    /// 0 on the way down.
    /// </summary>
    void BGMPlusButtonClick()
    {
        BGMSlider.value += 0.1f;

        if (BGMSlider.value >= 1f) {
            BGMSlider.value = 1f;
        }
    }

    void BGMMinusButtonClick()
    {
        BGMSlider.value -= 0.1f;

        if (BGMSlider.value <= 0f) {
            BGMSlider.value = 0f;
        }
    }

    void SEPlusButtonClick()
    {
        SESlider.value += 0.1f;

        if (SESlider.value >= 1f) {
            SESlider.value = 1f;
        }
    }

    void SEMinusButtonClick()
    {
        SESlider.value -= 0.1f;

        if (SESlider.value <= 0f) {
            SESlider.value = 0f;
        }
    }
}
