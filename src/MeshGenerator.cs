/*
 * Builds a fixed wavy strip mesh of 100 rows of 3 points, plus a polygon collider around its rim,
 * and subclasses override GenerateMesh and reuse AddPoints. Point j of row i is vertex i *
 * pointsPerRow + j, and the triangle and outline steps depend on that indexing.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshGenerator : MonoBehaviour {
	[ContextMenu ("Generate Mesh")]
	public virtual void GenerateMesh() {
		int rowCount = 100;
		int pointsPerRow = 3;
		Vector3 oldPosition = transform.position;
		Mesh generatedMesh = new Mesh();
		List<Vector3> vertices = new List<Vector3> ();
		float v = 0;
		for (int i = 0; i < rowCount; i++) {
			// The offset repeats every 10 rows: i % 10 of 0 gives 25 / 12.5 = 2, and of 5 gives 0.
			v = Mathf.Pow((i % 10) - 5, 2) / 12.5f;
			Debug.Log (v);
			for (int j = 0; j < pointsPerRow; j++) {
				vertices.Add (new Vector3 (i * 0.5f - rowCount / 4f, (pointsPerRow / 2f) - (j * 0.5f) + v));
			}
		}

		List<int> triangles = new List<int> ();
		for (int i = 0; i < rowCount - 1; i++) {
			for (int j = 0; j < pointsPerRow - 1; j++) {
				triangles.Add (i * pointsPerRow + j);
				triangles.Add (i * pointsPerRow + j + pointsPerRow);
				triangles.Add (i * pointsPerRow + j + 1);

				triangles.Add (i * pointsPerRow + j + pointsPerRow);
				triangles.Add (i * pointsPerRow + j + pointsPerRow + 1);
				triangles.Add (i * pointsPerRow + j + 1);
			}
		}
		generatedMesh.vertices = vertices.ToArray ();
		generatedMesh.triangles = triangles.ToArray ();
		GetComponent<MeshFilter> ().mesh = generatedMesh;

		PolygonCollider2D edgeCollider = GetComponent<PolygonCollider2D> ();
		if (edgeCollider == null) {
			edgeCollider = gameObject.AddComponent<PolygonCollider2D> ();
		}
		List<Vector2> colliderPoints = new List<Vector2> ();
		// The rim takes point 0 of every row, the last row, then point 2 of every row backward and
		// the first row's middle; here that is 0, 3 ... 297, 298, 299, 296 ... 2, 1.
		AddPoints (0, pointsPerRow, rowCount, vertices, colliderPoints);
		AddPoints (rowCount * pointsPerRow - pointsPerRow + 1, 1, pointsPerRow - 1, vertices, colliderPoints);
		AddPoints (rowCount * pointsPerRow - pointsPerRow - 1, -pointsPerRow, rowCount - 1, vertices, colliderPoints);
		AddPoints (pointsPerRow - 2, -1, pointsPerRow - 2, vertices, colliderPoints);


		edgeCollider.SetPath (0, colliderPoints.ToArray ());
		transform.position = oldPosition;
	}

	/// <summary>
	/// Collects number vertices from start, stepping by increment, as Vector2 so z is dropped.
	/// </summary>
	protected void AddPoints(int start, int increment, int number, List<Vector3> source, List<Vector2> toAdd){
		for (int i = 0; i < number; i++)
			toAdd.Add (source [start + increment * i]);
	}
}
