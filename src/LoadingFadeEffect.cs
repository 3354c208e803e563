using UnityEngine;

/// <summary>
/// The black screen of the runner between levels: fades in (to black) before a level is left and
/// out (to the level) once it is built; IsEffectDone tells when a fade has ended.
/// </summary>
public class LoadingFadeEffect : MonoBehaviour
{
	// The black sprite over the screen, and the label that names the next level.
	public UIWidget FadeWidget;
	public UILabel LevelLabel;

	public bool IsEffectDone = true;

	static LoadingFadeEffect instance;

	float from;
	float to;
	float duration;
	float elapsed;

	public static LoadingFadeEffect GetInstance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<LoadingFadeEffect>();
			}
			return instance;
		}
	}

	/// <summary>
	/// Fades to black; from clear when resetAlpha, else from where it is. showNextLevel shows the
	/// next level's label.
	/// </summary>
	public void LaunchFadeIn(float fadeDuration, bool resetAlpha, bool showNextLevel)
	{
		Launch(resetAlpha ? 0f : FadeWidget.alpha, 1f, fadeDuration, showNextLevel);
	}

	/// <summary>
	/// Fades from black to the level; from black when resetAlpha, else from where it is.
	/// </summary>
	public void LaunchFadeOut(float fadeDuration, bool resetAlpha, bool showNextLevel)
	{
		Launch(resetAlpha ? 1f : FadeWidget.alpha, 0f, fadeDuration, showNextLevel);
	}

	void Launch(float fromAlpha, float toAlpha, float fadeDuration, bool showNextLevel)
	{
		from = fromAlpha;
		to = toAlpha;
		duration = fadeDuration;
		elapsed = 0f;
		IsEffectDone = false;
		FadeWidget.alpha = from;
		FadeWidget.gameObject.SetActive(true);
		if (LevelLabel != null)
		{
			LevelLabel.gameObject.SetActive(showNextLevel);
		}
	}

	void Update()
	{
		if (IsEffectDone)
		{
			return;
		}
		elapsed += Time.unscaledDeltaTime;
		float factor = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		FadeWidget.alpha = Mathf.Lerp(from, to, factor);
		if (factor >= 1f)
		{
			IsEffectDone = true;
			if (to <= 0f)
			{
				FadeWidget.gameObject.SetActive(false);
				if (LevelLabel != null)
				{
					LevelLabel.gameObject.SetActive(false);
				}
			}
		}
	}

	void OnDestroy()
	{
		instance = null;
	}
}
