/*
 * Builds a flat hexagon mesh as a fan. A center vertex and six rim vertices are spaced 60 degrees
 * apart starting straight up, and each UV maps the rim direction from -1..1 into 0..1.
 */
using UnityEngine;

public class ProceduralGeometry
{
	public static Mesh CreateCircle(float radius)
	{
		int vertexCount = 7;
		Mesh mesh = new Mesh();
		Vector3[] vertices = new Vector3[vertexCount];
		Vector2[] uvs = new Vector2[vertexCount];
		int[] triangles = new int[vertexCount * 3];
		vertices[0] = Vector3.zero;
		uvs[0] = new Vector2(0.5f, 0.5f);
		float angleStep = 360f / (vertexCount - 1);
		for (int i = 1; i < vertexCount; i++)
		{
			Vector3 direction = Quaternion.AngleAxis(angleStep * (i - 1), Vector3.back) * Vector3.up;
			vertices[i] = direction * radius;
			float x = (direction.x + 1f) * 0.5f;
			float y = (direction.y + 1f) * 0.5f;
			uvs[i] = new Vector2(x, y);
		}
		for (int j = 0; j + 2 < vertexCount; j++)
		{
			int index = j * 3;
			triangles[index] = 0;
			triangles[index + 1] = j + 1;
			triangles[index + 2] = j + 2;
		}
		// The closing triangle joins rim vertex 6 back to vertex 1 around the center.
		int last = triangles.Length - 3;
		triangles[last] = 0;
		triangles[last + 1] = vertexCount - 1;
		triangles[last + 2] = 1;
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uvs;
		mesh.RecalculateNormals();
		return mesh;
	}
}
