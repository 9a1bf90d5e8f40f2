/*
 * Fills the part of a rectangle on the normal side of a cubic Bezier curve with a mesh and
 * outlines it with a polygon collider. GenerateVertices splits the curve into stretches inside the
 * rectangle and samples each with its normals. It tags both ends of every stretch with an
 * InterceptInfo and appends the four corners last. GenerateMesh fans triangles from consecutive
 * curve points to a corner in front of the normal, patches stretch ends, and passes the curve and
 * its first and last intercepts to UpdateCollider.
 */
using UnityEngine;
using System.Collections.Generic;

public class SquareBezierMeshGenerator : MeshGenerator {
	/// <summary>
	/// This is a step in the curve parameter t, not a distance in world units.
	/// </summary>
	public float pointDistance = .05f;

	public int thickness = 2;

	/// <summary>
	/// Control points are in local space; the curve runs from a at t 0 to d at t 1.
	/// </summary>
	public Vector2 a;
	public Vector2 b;
	public Vector2 c;
	public Vector2 d;

	public Bounds bounds;
	/// <summary>
	/// A point's UV is its offset from bounds.min times this value.
	/// </summary>
	public float defaultUVLength = 1;
	public float initialU = 0;

	private List<Vector3> savedBezierPoints;
	private List<Vector2> savedBezierNormals;

	private enum Sides {
		kBottom = 0,
		kLeft = 1,
		kTop = 2,
		kRight = 3
	}

	private class InterceptInfo {
		public Sides side;
		/// <summary>
		/// Denotes which direction the normal of the Bezier curve is relative to the mesh's perimeter 
		/// </summary>
		public Sides facing;
		public float t;

		public InterceptInfo(Sides side, Sides facing, float t) {
			this.side = side;
			this.facing = facing;
			this.t = t;
		}

		/// <summary>
		/// Returns the corner at the end of the side the normal faces; for example, the bottom side
		/// facing right gives 3.
		/// </summary>
		public int GetFacingCorner(){
			if (side == Sides.kBottom) {
				return facing == Sides.kRight ? 3 : 0;
			} else if (side == Sides.kLeft) {
				return facing == Sides.kBottom ? 0 : 1;
			} else if (side == Sides.kTop) {
				return facing == Sides.kLeft ? 1 : 2;
			} else if (side == Sides.kRight) {
				return facing == Sides.kTop ? 2 : 3;
			}

			return -1;
		}

		/// <summary>
		/// Returns the step through corner indexes that continues past GetFacingCorner; top facing
		/// right gives 3 - 2 = +1, so corner 2 then 3, and left facing bottom gives -1, so corner 0
		/// then 3 after wrapping.
		/// </summary>
		public int GetFacingDir(){
			if (side == Sides.kBottom) {
				return (facing == Sides.kLeft) ? 1 : -1;
			} else if (facing == Sides.kBottom) {
				return (side == Sides.kLeft) ? -1 : 1;
			} else {
				return (int) facing - (int) side;
			}
		}
	}

	// Use this for initialization
	void Start () {
	}

	void Update () {
	}

	public Vector2[] GetBezierPoints(){
		return new Vector2[] {transform.TransformPoint (a), transform.TransformPoint (b), transform.TransformPoint (c), transform.TransformPoint (d) };
	}

	/// <summary>
	/// Takes a world position, drops z and stores it in local space, the inverse of
	/// GetBezierPoints; indexes other than 0 to 3 are ignored.
	/// </summary>
	public void SetBezierPoint(int point, Vector3 loc){
		switch (point) {
		case 0:
			a = transform.InverseTransformPoint(loc.x, loc.y, 0);
			break;
		case 1:
			b = transform.InverseTransformPoint (loc.x, loc.y, 0);
			break;
		case 2:
			c = transform.InverseTransformPoint (loc.x, loc.y, 0);
			break;
		case 3:
			d = transform.InverseTransformPoint (loc.x, loc.y, 0);
			break;
		}
	}
		
	/// <summary>
	/// Uses the Bernstein form: t 0 gives a, t 1 gives d, and t 0.5 gives (a + 3b + 3c + d) / 8.
	/// </summary>
	public Vector2 GetBezierPoint(float t){
		return a * Mathf.Pow (1 - t, 3) + b * 3 * t * Mathf.Pow (1 - t, 2) +
			c * 3 * Mathf.Pow (t, 2) * (1 - t) + d * Mathf.Pow (t, 3);
	}

	public Vector2 GetBezierNormal(float t){
		// The tangent is the derivative of GetBezierPoint in t.
		Vector2 tangent = (a * -3 * Mathf.Pow (1 - t, 2) + b * 3 * (Mathf.Pow (1 - t, 2) - 2*t*(1-t)) + c * 3 * (2 * t * (1 - t) - Mathf.Pow (t, 2)) + d * 3 * t * t);
		tangent.Normalize();
		// Rotates the unit tangent a quarter turn clockwise, so (1, 0) gives (0, -1), the
		// right-hand side of travel.
		return new Vector2 (tangent.y, -tangent.x);
	}

	/// <summary>
	/// Output is the curve samples followed by the four corners. UVs and mesh normals cover every
	/// vertex, pointNormals covers only the samples, and intercepts is keyed by the first and last
	/// vertex index of each stretch.
	/// </summary>
	private List<Vector3> GenerateVertices(out List<Vector2> UVs, out List<Vector2> pointNormals, out List<Vector3> meshNormals, out Bounds meshBounds, 
		out Dictionary<int, InterceptInfo> intercepts){
		UVs = new List<Vector2> ();
		meshNormals = new List<Vector3> ();

		List<Vector3> bezierPoints = new List<Vector3>();
		List<Vector2> normals = new List<Vector2>();

		Vector3 min = bounds.min;
		Vector3 max = bounds.max;
		Vector3 tl = new Vector3 (min.x, max.y);
		Vector3 br = new Vector3 (max.x, min.y);

		List<float> intersections = Utl.BezierLineIntersect(a, b, c, d, min, br);
		intersections.AddRange(Utl.BezierLineIntersect(a, b, c, d, min, tl));
		intersections.AddRange (Utl.BezierLineIntersect (a, b, c, d, tl, max));
		intersections.AddRange (Utl.BezierLineIntersect (a, b, c, d, max, br));
		intersections.Sort ();
		// A curve that starts inside the bounds opens its first segment at t = 0.
		if (a.x > min.x && a.x < max.x && a.y > min.y && a.y < max.y) {
			intersections.Insert (0, 0);
		}

		float prev = -1;
		 
		intercepts = new Dictionary<int, InterceptInfo>();
		List<Vector2> corners = new List<Vector2>{ min, tl, max, br };
		// Sorted values pair up as entry and exit; with a outside and crossings at 0.2, 0.5 and
		// 0.8, the stretches are 0.2 to 0.5 and, left over, 0.8 to 1.
		foreach (float t in intersections) {
			if (prev == -1) {
				prev = t;
				continue;
			}
			int index = bezierPoints.Count;
			bezierPoints.AddRange (GenerateBezierPoints (prev, t, pointDistance, normals));
			intercepts [index] = DetermineFacingCorner (prev, corners);
			intercepts [bezierPoints.Count - 1] = DetermineFacingCorner (t, corners);

			prev = -1;
		}

		if (prev > -1) {
			int index = bezierPoints.Count;
			bezierPoints.AddRange (GenerateBezierPoints (prev, 1, pointDistance, normals));
			intercepts [index] = DetermineFacingCorner (prev, corners);
			intercepts [bezierPoints.Count - 1] = DetermineFacingCorner (1, corners);
		}


		//We have to do exterior points separately it seems, since they need different normals from the already-defined bezier points, 
		//but would have to be included to make a closed shape/proper mesh
		for (int i = 0; i < bezierPoints.Count; i++) {
			// The corner UVs below follow the same offset rule, so curve points and corners match.
			Vector2 UV = new Vector2 (bezierPoints[i].x - min.x, bezierPoints[i].y - min.y) * defaultUVLength;
			UVs.Add (UV);
			meshNormals.Add(Vector3.back);
		}
		float w = bounds.size.x * defaultUVLength;
		float h = bounds.size.y * defaultUVLength;
		// The corners are added in the order min, top-left, max, bottom-right, so corner k is
		// vertex Count - 4 + k from here on.
		bezierPoints.Add (min);
		UVs.Add (new Vector2 (0, 0));
		bezierPoints.Add (tl);
		UVs.Add (new Vector2 (0, h));
		bezierPoints.Add (max);
		UVs.Add (new Vector2 (w, h));
		bezierPoints.Add (br);
		UVs.Add (new Vector2 (w, 0));


		savedBezierNormals = normals;
		savedBezierPoints = bezierPoints;

		//They need normals too but they're just the same thing
		for (int i = 0; i < 4; i++) {
			meshNormals.Add (Vector3.back);
		}

		meshBounds = bounds;
		pointNormals = normals;
		return bezierPoints;
	}

	/// <summary>
	/// Classifies the point at t by the rectangle side it lies on and the way its normal points
	/// along that side; if no side matches, bottom facing bottom is kept.
	/// </summary>
	InterceptInfo DetermineFacingCorner(float t, List<Vector2> corners){
		Vector2 bezierPoint = GetBezierPoint (t);
		Vector2 bezierNormal = GetBezierNormal (t);
		// A curve end inside the bounds is moved to the side its tangent points to (backward from
		// the start), so it faces a corner as a crossing there would.
		Vector2 ahead = new Vector2 (-bezierNormal.y, bezierNormal.x) * (t == 0 ? -1 : 1);
		if ((t == 0 || t == 1) && bezierPoint.x > corners [0].x && bezierPoint.x < corners [2].x && bezierPoint.y > corners [0].y && bezierPoint.y < corners [2].y) {
			if (Mathf.Abs (ahead.x) >= Mathf.Abs (ahead.y)) {
				bezierPoint.x = ahead.x > 0 ? corners [2].x : corners [0].x;
			} else {
				bezierPoint.y = ahead.y > 0 ? corners [2].y : corners [0].y;
			}
		}
		// Index 0 is min, 1 top-left, 2 max, 3 bottom-right.
		Vector2 topLeft = (corners [1] - bezierPoint).normalized;
		Vector2 topRight = (corners [2] - bezierPoint).normalized;
		Vector2 bottomRight = (corners [3] - bezierPoint).normalized;
		Vector2 bottomLeft = (corners [0] - bezierPoint).normalized;


		Sides interceptSide = Sides.kBottom;
		Sides interceptFacing = Sides.kBottom;

		// On a side, the directions to that side's two end corners are near opposite, with a dot
		// below -0.95; the left side's midpoint gives (0, -1) and (0, 1), dot -1, and a normal of
		// (0, -1) then faces the bottom.
		if (Vector2.Dot (bottomLeft, topLeft) < -.95f) {
			interceptSide = Sides.kLeft;
			interceptFacing = Vector2.Dot (bezierNormal, bottomLeft) > 0 ? Sides.kBottom : Sides.kTop;
		}
		if (Vector2.Dot (topLeft, topRight) < -.95f) {
			interceptSide = Sides.kTop;
			interceptFacing = Vector2.Dot(bezierNormal, topLeft) > 0 ? Sides.kLeft : Sides.kRight;
		}
		if (Vector2.Dot (topRight, bottomRight) < -.95f) {
			interceptSide = Sides.kRight;
			interceptFacing = Vector2.Dot(bezierNormal, topRight) > 0 ? Sides.kTop : Sides.kBottom;
		}
		if (Vector2.Dot (bottomRight, bottomLeft) < -.95f) {
			interceptSide = Sides.kBottom;
			interceptFacing = Vector2.Dot(bezierNormal, bottomRight) > 0 ? Sides.kRight : Sides.kLeft;
		}

		return new InterceptInfo (interceptSide, interceptFacing, t);
	}

	[ContextMenu ("Create Mesh")]
	public override void GenerateMesh() {
		Vector3 oldPosition = transform.position;
		Mesh generatedMesh = new Mesh();

		List<Vector2> UVs;
		List<Vector3> meshNormals;
		List<Vector2> pointNormals;
		Dictionary<int, InterceptInfo> intercepts;
		Bounds meshBounds;
		List<Vector3> vertices = GenerateVertices (out UVs, out pointNormals, out meshNormals, out meshBounds, out intercepts);

		List<int> triangles = new List<int> ();
		List<Vector3> outsidePoints = vertices.GetRange (vertices.Count - 4, 4);
		List<List<float>> dotted = new List<List<float>> ();
		// For each curve point this stores the dot of its normal with the direction to each
		// corner; a negative value marks a corner behind the curve, which the fan below skips.
		for (int i = 0; i < vertices.Count - 4; i++) {
			List<float> res = new List<float> ();
			res.Add (Vector2.Dot ((outsidePoints [0] - vertices [i]).normalized, pointNormals [i]));
			res.Add (Vector2.Dot((outsidePoints [1] - vertices [i]).normalized, pointNormals [i]));
			res.Add (Vector2.Dot((outsidePoints [2] - vertices [i]).normalized, pointNormals [i]));
			res.Add (Vector2.Dot((outsidePoints [3] - vertices [i]).normalized, pointNormals [i]));
			dotted.Add (res);
		}

		int prev = -1;
		// Each consecutive pair (i, i + 1) of curve points gets one corner. The last curve point
		// is Count - 5, so i stops before it.
		for (int i = 0; i < (vertices.Count - 5); i++) { 
			for (int j = 0; j < 4; j++) {
				// Corners are tried from the one used for the previous pair, going up modulo 4, so
				// the fan keeps its corner until that corner is behind the normal or blocked.
				int dottedIndex = prev == -1 ? j : (j + prev) % 4;

				if (dotted [i] [dottedIndex] < 0)
					continue;
				

				// A corner is usable only if the line from point i to it does not cross the curve.
				List<float> res = Utl.BezierLineIntersect (a, b, c, d, vertices[i], outsidePoints[dottedIndex]);
				bool duplicateIntercept = false;
				//Duplicate intercepts occur sometimes since the intersection test is naive, just check for that.
				if (res.Count == 1) {
					Vector2 inter = GetBezierPoint (res [0]);
					float dist = (inter - (Vector2)vertices [i]).magnitude;
					duplicateIntercept = dist < .01f;
				}
				if (res.Count == 0 || duplicateIntercept) {
					//If there is a duplicate intercept, we should technically drop this triangle but I have a theory that 
					//this is of minimal impact, so keep it in and move on
					triangles.Add (i);
					triangles.Add (i + 1);
					triangles.Add (vertices.Count - 4 + dottedIndex);

					// When the chosen corner changes, a bridging triangle fills the gap between
					// the old and new corner; winding depends on the direction of travel,
					// where 0 to 3 wraps backward and 3 to 0 forward.
					if (prev > -1 && dottedIndex != prev) {
						Debug.Log ("swapped corners");
						// Going from corner 2 to 1 winds (corner 1, corner 2, i), and going from 1
						// to 2 winds (i, corner 1, corner 2).
						if ((prev > dottedIndex && !(prev == 3 && dottedIndex == 0)) || (prev == 0 && dottedIndex == 3)) {
							triangles.Add (vertices.Count - 4 + dottedIndex);
							triangles.Add (vertices.Count - 4 + prev);
							triangles.Add (i);
						} else {
							triangles.Add (i);
							triangles.Add (vertices.Count - 4 + prev);
							triangles.Add (vertices.Count - 4 + dottedIndex);
						}
					}

					prev = dottedIndex;
					break;
				}
			}
		}

		// A stretch end whose facing corner is in no triangle gets a triangle to that corner and
		// to the next corner in its facing direction, which closes the gap at the rectangle edge.
		foreach (KeyValuePair<int, InterceptInfo> intercept in intercepts) {
			int facingCorner = intercept.Value.GetFacingCorner () + vertices.Count - 4;
			Debug.Log (intercept.Key + " " + (vertices.Count - 5));
			if (!triangles.Contains (facingCorner)) {
				bool swap = intercept.Value.GetFacingDir () > 0;
				int secondFacingPoint = facingCorner + intercept.Value.GetFacingDir ();
				// Corner indexes -1 and 4 wrap, so Count - 5 becomes corner 3 and Count becomes
				// corner 0; the right side facing bottom gives 3 + 1, which wraps to 0.
				if (secondFacingPoint == vertices.Count - 5) {
					secondFacingPoint = vertices.Count - 1;
				} if (secondFacingPoint == vertices.Count) { 
					secondFacingPoint = vertices.Count - 4;
				}
				if (swap) {
					triangles.Add (intercept.Key);
					triangles.Add (facingCorner);
					triangles.Add (secondFacingPoint);
				} else {
					triangles.Add (secondFacingPoint);
					triangles.Add (facingCorner);
					triangles.Add (intercept.Key);
				}
			}
		}


		generatedMesh.vertices = vertices.ToArray ();
		generatedMesh.triangles = triangles.ToArray ();
		generatedMesh.normals = meshNormals.ToArray ();
		generatedMesh.uv = UVs.ToArray ();
		generatedMesh.bounds = meshBounds;
		GetComponent<MeshFilter> ().mesh = generatedMesh;

		// Intercepts exist at vertex 0 and at the last curve point whenever the curve has points in
		// the bounds; a curve wholly outside them has none and leaves the collider as it is.
		if (intercepts.Count > 0) {
			UpdateCollider (vertices, intercepts[0], intercepts[vertices.Count - 5]);
		}

		transform.position = oldPosition;
	}

	/// <summary>
	/// The outline is every curve point in order, then corners from the end's facing corner,
	/// stepping by its facing direction, through the start's facing corner, at most four; end
	/// corner 2 with step +1 and start corner 0 adds 2, 3, 0.
	/// </summary>
	void UpdateCollider(List<Vector3> points, InterceptInfo start, InterceptInfo end){
		PolygonCollider2D edgeCollider = GetComponent<PolygonCollider2D>();
		if (edgeCollider == null) {
			edgeCollider = gameObject.AddComponent<PolygonCollider2D> ();
		}
		List<Vector2> colliderPoints = new List<Vector2> ();
		AddPoints (0, 1, points.Count - 4, points, colliderPoints);
		int nextCorner = end.GetFacingCorner ();
		int startCorner = start.GetFacingCorner ();
		for (int i = 0; i < 4; i++) {
			colliderPoints.Add (points [nextCorner + (points.Count - 4)]);
			if (nextCorner == startCorner)
				break;
			nextCorner = (nextCorner + end.GetFacingDir() + 4) % 4;
		}

		edgeCollider.SetPath (0, colliderPoints.ToArray ());
	}

	/// <summary>
	/// Samples from start in steps of pointDistance and then always adds end. A normal is appended
	/// per point, so the caller's normals stay index-aligned; 0 to 0.6 with step 0.25 gives
	/// floor(2.4) = 2 samples, at 0 and 0.25, plus 0.6.
	/// </summary>
	List<Vector3> GenerateBezierPoints(float start, float end, float pointDistance, List<Vector2> normals){
		List<Vector3> bezierPoints = new List<Vector3>();
		float distance = Mathf.Abs (end - start);
		int count = Mathf.FloorToInt (distance / pointDistance);
		for (int i = 0; i < count; i++) {
			float t = start + i * pointDistance;
			bezierPoints.Add (GetBezierPoint (t));
			normals.Add (GetBezierNormal (t));
		}
		bezierPoints.Add (GetBezierPoint (end));
		normals.Add (GetBezierNormal (end));
		return bezierPoints;
	}

	void OnDrawGizmosSelected(){
		if (savedBezierPoints != null) {
			for (int i = 0; i < savedBezierNormals.Count; i++) {
				Vector3 start = savedBezierPoints [i];
				Gizmos.DrawRay (start + transform.position, savedBezierNormals [i]);
			}
		}
	}
}
