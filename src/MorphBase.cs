using UnityEngine;

/// <summary>
/// The base of a morph of a MorphManager's mesh. A morph's weight is its slider: the local z of the
/// morph's object (0 leaves the mesh as it is, 1 moves it by the morph's full offsets).
/// </summary>
public abstract class MorphBase : MonoBehaviour
{
	protected float GetWeight(Transform t)
	{
		return t.localPosition.z;
	}
}
