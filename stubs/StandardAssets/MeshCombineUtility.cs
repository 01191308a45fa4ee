// Stand-in for Unity's standard assets: MeshCombineUtility, which merges sub-meshes (each placed by its own
// matrix) into one mesh.
using System.Collections.Generic;
using UnityEngine;

public class MeshCombineUtility
{
	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	// One mesh of the given sub-meshes, their vertices moved by their matrices. Strips are not made: the
	// triangles are always listed as triangles, which is also what the asset recommends.
	public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
	{
		List<Vector3> vertices = new List<Vector3>();
		List<Vector3> normals = new List<Vector3>();
		List<Vector2> uv = new List<Vector2>();
		List<int> triangles = new List<int>();
		foreach (MeshInstance combine in combines)
		{
			if (combine.mesh == null) continue;
			int offset = vertices.Count;
			Vector3[] v = combine.mesh.vertices, n = combine.mesh.normals;
			Vector2[] t = combine.mesh.uv;
			for (int i = 0; i < v.Length; ++i)
			{
				vertices.Add(combine.transform.MultiplyPoint(v[i]));
				normals.Add(i < n.Length ? combine.transform.MultiplyVector(n[i]).normalized : Vector3.zero);
				uv.Add(i < t.Length ? t[i] : Vector2.zero);
			}
			foreach (int index in combine.mesh.GetTriangles(combine.subMeshIndex)) triangles.Add(index + offset);
		}
		Mesh mesh = new Mesh();
		mesh.name = "Combined Mesh";
		mesh.vertices = vertices.ToArray();
		mesh.normals = normals.ToArray();
		mesh.uv = uv.ToArray();
		mesh.triangles = triangles.ToArray();
		return mesh;
	}
}
