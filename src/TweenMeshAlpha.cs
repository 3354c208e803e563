using UnityEngine;

/// <summary>
/// Tweens the alpha of the materials of the renderers on the object and below it.
/// </summary>
public class TweenMeshAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	float alpha = 1f;

	public float value
	{
		get { return alpha; }
		set
		{
			alpha = value;
			foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
			{
				if (r.material != null)
				{
					Color c = r.material.color;
					c.a = alpha;
					r.material.color = c;
				}
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	/// <summary>
	/// Stops where it is; playing goes on from there.
	/// </summary>
	public void Pause()
	{
		enabled = false;
	}
}
