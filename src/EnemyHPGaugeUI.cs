/*
 * Wraps the fill sprite of an enemy HP bar to set, read and recolor it; setting and reading
 * tolerate a missing sprite.
 */
using UnityEngine;

public class EnemyHPGaugeUI : MonoBehaviour
{
    public UISprite HPFillerGauge;

    public void ForceColor(Color newColor)
    {
        HPFillerGauge.color = newColor;
    }

    public void SetHPRatio(float ratio)
    {
        if (HPFillerGauge != null)
        {
            // Differences under 0.001 are skipped, so the fill is not reassigned for tiny changes.
            if (Mathf.Abs(HPFillerGauge.fillAmount - ratio) > 0.001f)
            {
                HPFillerGauge.fillAmount = ratio;
            }
        }
    }

    public float GetHPRatio()
    {
        // Stays 0 when no sprite is assigned.
        float ratio = 0;
        if (HPFillerGauge != null)
        {
            ratio = HPFillerGauge.fillAmount;
        }
        return ratio;
    }

}
