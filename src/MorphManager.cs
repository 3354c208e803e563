using UnityEngine;

/// <summary>
/// Morphs the mesh on its object: after each frame's updates the mesh's vertices and uvs are its own
/// ones plus the offsets of every VertexMorph and UvMorph below it, each times its weight. The mesh is
/// written again only when a weight changed.
/// </summary>
public class MorphManager : MonoBehaviour
{
	// The panel a morph is listed on.
	public enum PanelType
	{
		Base,
		EyeBrow,
		Eye,
		Lip,
		Other,
	}

	Mesh mesh;
	Vector3[] sourceVertices;
	Vector2[] sourceUvs;
	VertexMorph[] vertexMorphs;
	UvMorph[] uvMorphs;

	void Start()
	{
		mesh = GetComponent<MeshFilter>().mesh;
		sourceVertices = mesh.vertices;
		sourceUvs = mesh.uv;
		vertexMorphs = GetComponentsInChildren<VertexMorph>();
		uvMorphs = GetComponentsInChildren<UvMorph>();
	}

	void LateUpdate()
	{
		Vector3[] vertices = (Vector3[])sourceVertices.Clone();
		bool changed = false;
		foreach (VertexMorph morph in vertexMorphs)
		{
			changed |= morph.Compute(vertices);
		}
		if (changed)
		{
			mesh.vertices = vertices;
		}

		Vector2[] uvs = (Vector2[])sourceUvs.Clone();
		changed = false;
		foreach (UvMorph morph in uvMorphs)
		{
			changed |= morph.Compute(uvs);
		}
		if (changed)
		{
			mesh.uv = uvs;
		}
	}
}
