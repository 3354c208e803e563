/*
 * Shows one bonus entry. The setter stores the bonus, and a null bonus changes no visuals. For
 * today's bonus it plays the check image's scale tween with a one-shot sound when the tween ends,
 * and it shows the frame. The check image is shown according to Checked. The frame and check image
 * are optional.
 */
using UnityEngine;

public class BonusSlot : MonoBehaviour
{
    public UISprite SelectedFrame, ContentImage, CheckImage;
    public UILabel CountLabel;

    BaseBonus bonus;
    public BaseBonus Bonus
    {
        set
        {
            bonus = value;
            if (bonus == null) return;

            CountLabel.text = bonus.count.ToString();

            // チェックイメージ
            if (CheckImage != null)
            {
                if(bonus.IsToday)
                {
                    TweenScale checkTween = CheckImage.GetComponent<TweenScale>();
                    checkTween.enabled = true;
                    EventDelegate.Add(checkTween.onFinished, ()=>{ KjSoundMaster.GameClear(); }, true);
                }
                CheckImage.gameObject.SetActive(bonus.Checked);
            }

            // フレーム
            if (SelectedFrame != null)
            {
                SelectedFrame.gameObject.SetActive(bonus.IsToday);
            }
            ContentImage.spriteName = bonus.SpriteName;
        }
    }

}
