/*
 * Builds a flat grid mesh filling bounds, plus a polygon collider around its rim, and the setters
 * reshape bounds before GenerateMesh runs. Vertices are stored column by column, so vertex x *
 * height + y sits at column x, row y, and the triangle and outline steps depend on that order.
 */
using UnityEngine;
using System.Collections.Generic;

public class SquareMeshGenerator : MeshGenerator {
	public Bounds bounds;
	public float gridSize = 1f;
	public float meshVertexDistance = 1f;
	public float UVScale = 1f;
	public float vOffset = 0f;
	public bool no0V = false;

	public void SetCenter(Vector2 s){
		bounds.center = s;
	}

	public void SetSize(Vector2 s) {
		bounds.size = s;
	}

	public void SetGridSize(float size){
		this.gridSize = size;
	}
	[ContextMenu ("Generate Mesh")]
	public override void GenerateMesh() {
		// Counts come from size times gridSize over meshVertexDistance, plus one for the far edge;
		// size 4, gridSize 1 and distance 0.5 give 9 points, spaced 0.5 apart.
		int width = Mathf.FloorToInt (bounds.size.x * (gridSize/meshVertexDistance)) + 1;
		int height = Mathf.FloorToInt (bounds.size.y * (gridSize/meshVertexDistance)) + 1;
		Vector3 oldPosition = transform.position;
		Mesh generatedMesh = new Mesh();
		List<Vector3> vertices = new List<Vector3> ();
		List<Vector3> meshNormals = new List<Vector3> ();
		List<Vector2> meshPoints = new List<Vector2> ();
		Vector2 min = bounds.min;
		Debug.Log (min);
		for (int x = 0; x < width; x++) {
			for (int y = 0; y < height; y++) {
				vertices.Add (new Vector3(x * meshVertexDistance + min.x, y * meshVertexDistance + min.y));
				meshNormals.Add (Vector3.back);
				float v = y;
				// With no0V set, the bottom row's V becomes 0.02 instead of 0 before scaling and
				// vOffset.
				Vector2 UV = new Vector2(x, no0V && v == 0 ? .02f : v) * meshVertexDistance * UVScale;
				UV.y += vOffset;
				meshPoints.Add (UV);
			}
		}

		List<int> triangles = new List<int> ();
		for (int x = 0; x < width - 1; x++) {
			for (int y = 0; y < height - 1; y++) {
				// Each cell becomes two triangles sharing the diagonal from (x, y + 1) to (x + 1,
				// y).
				triangles.Add (x * height + y + 1);
				triangles.Add (x * height + y + height);
				triangles.Add (x * height + y);

				triangles.Add (x * height + y + 1);
				triangles.Add (x * height + y + height + 1);
				triangles.Add (x * height + y + height);
			}
		}
		generatedMesh.vertices = vertices.ToArray ();
		generatedMesh.triangles = triangles.ToArray ();
		generatedMesh.normals = meshNormals.ToArray ();
		generatedMesh.uv = meshPoints.ToArray ();
		GetComponent<MeshFilter> ().mesh = generatedMesh;

		PolygonCollider2D edgeCollider = GetComponent<PolygonCollider2D>();
		if (edgeCollider == null) {
			edgeCollider = gameObject.AddComponent<PolygonCollider2D> ();
		}
		List<Vector2> colliderPoints = new List<Vector2> ();
		// The outline runs along the bottom row, up the last column, back along the top row and
		// down the first column, skipping corners already added; a 3 by 3 grid gives 0, 3, 6, 7,
		// 8, 5, 2, 1.
		AddPoints (0, height, width, vertices, colliderPoints);
		AddPoints (width * height - height + 1, 1, height - 1, vertices, colliderPoints);
		AddPoints (width * height - height - 1, -height, width - 1, vertices, colliderPoints);
		AddPoints (height - 2, -1, height - 2, vertices, colliderPoints);


		edgeCollider.SetPath (0, colliderPoints.ToArray ());
		transform.position = oldPosition;
	}
}
