/*
 * Adds weight-scaled vertex offsets into a shared composite array at the listed indices, caching
 * the scaled offsets between calls.
 */
using UnityEngine;
using System.Linq;

public class VertexMorph : MorphBase
{
	public MorphManager.PanelType panel;

	public int[] indices;
	public Vector3[] values;

	float   prev_weight_ = 0.0f;
	Vector3[] values_cache_;

	public VertexMorph ()
	{
	}

	public bool Compute(Vector3[] composite)
	{
		bool changed = false;
		float weight = GetWeight(transform);

		if (prev_weight_ != weight || values_cache_ == null)
		{
			// For example, weight 0.5 scales the offset (2,0,4) to (1,0,2), which is kept until
			// the weight differs.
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
