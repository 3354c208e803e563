/*
 * Keeps a timed invincibility flag and its visual feedback. SetInvincible starts or restarts the
 * countdown and the effect, Update counts it down and ends both at zero, and death or a level load
 * clear everything. Of the feedback modes, only Blink has an effect here: a ping-pong on the
 * current model's body alpha tween, stopped by switching it to a single forward play.
 */
using UnityEngine;

public class InvincibilityController : MonoBehaviour
{
    float invincibilityTimer;

    public ParticleSystem CureParticle;
    public ParticleSystem AtkUpParticle;
    public ParticleSystem SpeedUpParticle;
    public ParticleSystem MagnetParticle;
    public ParticleSystem SkyParticle;
    public GameObject[] VisualObjs;

    TweenMeshAlpha bodyAlpha;
    /// <summary>
    /// Remembers which effect to stop later; starts as None.
    /// </summary>
    InvincibleFeedbacks currentFeedback;
    PlayerDeathController deathController;
	ModelController modelController;
    public enum InvincibleFeedbacks
    {
        None,
        Blink,
        Cure,
        Invincible,
        SpeedUp,
        AtkUp,
        Magnet,
        FlyingMode
    }
    public bool IsInvicible
    {
        get;
        private set;
    }
	
	void Awake()
	{
		modelController = GetComponent<ModelController>();
        deathController = GetComponent<PlayerDeathController>();
	}
		
	void OnLevelWasLoaded(int level)
	{
		StopAllEffect();
	}

    public void StopAllEffect()
    {
        // Stops the last effect even if invincibility has already ended.
        stopEffect(currentFeedback);
        IsInvicible = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (deathController.IsDead)
        {
            StopAllEffect();
            return;
        }

        if (IsInvicible)
        {
            invincibilityTimer -= Time.deltaTime;

            // Example: duration 2 counts down by frame time and ends on the first frame the timer
            // reaches 0 or below.
            if (invincibilityTimer <= 0)
            {
                IsInvicible = false;
                stopEffect(currentFeedback);
            }
        }
    }

    void startEffect(InvincibleFeedbacks feedbackMode)
    {
        switch (feedbackMode)
        {
            case InvincibleFeedbacks.Blink:
                StartBlinkEffect();
                break;
            default:
                break;
        }
    }

    void stopEffect(InvincibleFeedbacks feedbackMode)
    {
        switch (feedbackMode)
        {
            case InvincibleFeedbacks.Blink:
                StopBlinkingEffect();
                break;
            default:
                break;
        }
    }

    void StartBlinkEffect()
    {
        // Read again on each call because ModelController can point at a different model by then.
        bodyAlpha = modelController.ModelHelper.BodyAlphaController;
        bodyAlpha.enabled = true;
        bodyAlpha.style = UITweener.Style.PingPong;
        bodyAlpha.PlayForward();
    }

    void StopBlinkingEffect()
    {
		bodyAlpha = modelController.ModelHelper.BodyAlphaController;
        // Switching to Once lets the tween finish one forward pass instead of looping on.
        bodyAlpha.style = UITweener.Style.Once;
        bodyAlpha.PlayForward();
    }

    public void SetInvincible(float duration, InvincibleFeedbacks feedbackMode, bool resetTimer)
    {
        // Without resetTimer, a call during invincibility is ignored: with 3 s left, a call with 1
        // s keeps 3 s and the old effect. With resetTimer, the old effect is stopped before the
        // new one starts.
        if (!IsInvicible || resetTimer)
        {
            if (IsInvicible)
            {
                stopEffect(currentFeedback);
            }
            IsInvicible = true;
            invincibilityTimer = duration;
            currentFeedback = feedbackMode;
            startEffect(currentFeedback);
        }
    }

    /// <summary>
    /// The two-argument form always resets the timer.
    /// </summary>
    public void SetInvincible(float duration, InvincibleFeedbacks feedbackMode)
    {
        SetInvincible(duration, feedbackMode, true);
    }
}
