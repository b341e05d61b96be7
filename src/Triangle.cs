/*
 * Builds a flat fan mesh from the serialized points, in the editor as well. The points' centroid
 * is vertex 0, and each point forms a triangle with the centroid and the next point, the last
 * wrapping back to the first. The mesh is given to the MeshFilter and to any MeshCollider, and the
 * editor destroys it on disable.
 */
using UnityEngine;
using System.Linq;

[RequireComponent(typeof (MeshFilter), typeof (MeshRenderer))]
[ExecuteInEditMode]
public class Triangle : MonoBehaviour {

	
	Mesh mesh;
	Vector3[] vertices;
	int[] triangles;
	Color[] colors;
	Vector3[] normals;
	
	[SerializeField]
	Vector3 normal = Vector3.back;
	
	[SerializeField]
	Vector3[] points = new Vector3[3];
	
	void OnEnable() {
		UpdateMesh();
	}
	
	void OnDisable() {
		if (Application.isEditor) {
			GetComponent<MeshFilter>().mesh = null;
			DestroyImmediate(mesh);
		}
	}
	
	void Reset() {
		UpdateMesh();
	}
	
	public void UpdateMesh() {
		mesh = new Mesh();
		mesh.name = "Generated Triangle Mesh";
		mesh.hideFlags = HideFlags.HideAndDontSave;
		
		// There is one extra vertex for the centroid, and three indices for each triangle.
		vertices = new Vector3[points.Length + 1];
		colors = new Color[vertices.Length];
		normals = new Vector3[vertices.Length];
		triangles = new int[points.Length * 3];
		
		for (int i = 0; i < vertices.Length; i++) {
			colors[i] = Color.white;
			normals[i] = normal;
		}
		
		Vector3 centroid = new Vector3();
		// The centroid is the mean of the points.
		centroid = points.Aggregate(centroid, (Vector3 current, Vector3 point) => current+point) / points.Length;
		vertices[0] = centroid;
		
		int v = 1;
		int t = 1;
		// Indices 0, 3, 6… stay 0, the centroid. For three points the result is 0,1,2, 0,2,3,
		// 0,3,1, after the final wrap below.
		while (v < vertices.Length) {
			vertices[v] = points[v-1];
			triangles[t+0] = v;
			triangles[t+1] = v+1;
			v++;
			t += 3;
		}
		
		// Point triangles[i] is the last point of the triangle, the first one is the origin/centroid (0)
		// This line makes the last triangle join up with the first point (1)
		triangles[triangles.Length - 1] = 1;
		
		// Every vertex gets the same normal and white colour, and all UVs are zero.
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = new Vector2[vertices.Length];
		mesh.colors = colors;
		mesh.normals = normals;
		
		MeshFilter mf = GetComponent<MeshFilter>();
		if (mf != null) {
			mf.mesh = mesh;
		}
		MeshCollider mc = GetComponent<MeshCollider>();
		if (mc != null) {
			mc.sharedMesh = mesh;
		}
	}
}
