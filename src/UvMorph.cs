/*
 * Adds weight-scaled UV offsets into a shared composite array at the listed indices, caching the
 * scaled offsets between calls.
 */
using UnityEngine;
using System.Linq;

public class UvMorph : MorphBase
{
	public MorphManager.PanelType panel;

	public int[] indices;
	public Vector2[] values;

	float   prev_weight_ = 0.0f;
	Vector2[] values_cache_;

	public UvMorph()
	{
	}
	
	public bool Compute(Vector2[] composite)
	{
		bool changed = false;
		float weight = GetWeight(transform);

		// Rebuilds only on a new weight or the first call, and a true result tells the caller that
		// the offsets changed.
		if (prev_weight_ != weight || values_cache_ == null)
		{
			values_cache_ = values.Select((x) => x * weight).ToArray();

			prev_weight_ = weight;
			changed = true;
		}

		for (int i = 0, n = values_cache_.Length; i < n; ++i)
		{
			composite[indices[i]] += values_cache_[i];
		}

		return changed;
	}
}
