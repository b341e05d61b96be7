/*
 * Builds a flat disc mesh as a fan of triangles around a centre vertex, coloured from innerColor
 * at the centre to outerColor at the rim. It assigns the mesh to the MeshFilter and, if present,
 * the MeshCollider, and rebuilds it on enable and on component reset, also in the editor.
 */
using UnityEngine;

// Required components
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]

// To draw in editor
[ExecuteInEditMode]

public class Circle : MonoBehaviour {

	Mesh mesh;
	Vector3[] vertices;
	int[] triangles;
	Color[] colors;
    Vector3[] normals;
	[SerializeField] private Vector3 normal = Vector3.back;
	[SerializeField] private float radius = 1.0f;
	[SerializeField] private int numberOfPoints = 32;
	[SerializeField] private Color innerColor = Color.white;
	[SerializeField] private Color outerColor = Color.white;

	void OnEnable(){
		UpdateMesh();
	}

	void OnDisable(){
		if (Application.isEditor){
			GetComponent<MeshFilter>().mesh = null;
			DestroyImmediate(mesh);
		}
	}

    void Reset()
    {
		UpdateMesh();
	}

	public void UpdateMesh(){
		mesh = new Mesh();
		mesh.name = "Generated Triangle Mesh";
		mesh.hideFlags = HideFlags.HideAndDontSave;
		vertices = new Vector3[numberOfPoints + 1];
		colors = new Color[vertices.Length];
        normals = new Vector3[vertices.Length];
		triangles = new int[numberOfPoints * 3];
		for (int i = 0; i < vertices.Length; i++){
			colors[i] = outerColor;
            normals[i] = normal;
		}
		colors[0] = innerColor;
		// Example with numberOfPoints 4: a step of -90 degrees gives rim points (r,0), (0,-r),
		// (-r,0), (0,r) and triangles (0,1,2), (0,2,3), (0,3,4), (0,4,1). The centre index comes
		// from the zero left in every third entry, and the last entry is reset to 1 to close the
		// fan.
		float angle = -360.0f / numberOfPoints;
		Vector3 dir = new Vector3(radius, 0.0f);
		for (int i = 1, j = 1; i < vertices.Length; i++){
			vertices[i] = (Quaternion.Euler(0, 0, angle * (i-1)) * dir);
			triangles[j] = i;
			triangles[j+1] = i+1;
			j += 3;
		}
		triangles[triangles.Length-1] = 1;
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = new Vector2[vertices.Length];
		mesh.colors = colors;
        mesh.normals = normals;
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter != null){
			filter.mesh = mesh;
		}
        MeshCollider collider = GetComponent<MeshCollider>();
        if (collider != null)
        {
            collider.sharedMesh = mesh;
        }
	
	}
}
