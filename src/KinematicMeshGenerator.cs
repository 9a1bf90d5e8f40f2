using UnityEngine;

/// <summary>
/// Draws the throw preview: a thin strip along the ballistic path velocity*t + g*t^2/2
/// </summary>
public class KinematicMeshGenerator : MeshGenerator {
    /// <summary>
    /// Width of the strip
    /// </summary>
    const float WIDTH = 0.1f;
    /// <summary>
    /// Points sampled along the path
    /// </summary>
    const int SAMPLES = 20;

    /// <summary>
    /// Length of the path in seconds of flight
    /// </summary>
    public float time;
    /// <summary>
    /// Launch velocity
    /// </summary>
    public Vector2 velocity;

    private Mesh mesh;

    /// <summary>
    /// Rebuilds the strip in local space from time and velocity
    /// </summary>
    public void UpdateMesh() {
        Vector3[] vertices = new Vector3[SAMPLES * 2];
        for (int i = 0; i < SAMPLES; i++) {
            float t = time * i / (SAMPLES - 1);
            Vector2 point = velocity * t + Physics2D.gravity * (0.5f * t * t);
            // Half the width to each side of the path's direction at this time.
            Vector2 dir = velocity + Physics2D.gravity * t;
            Vector2 side = new Vector2(-dir.y, dir.x).normalized * (WIDTH / 2);
            vertices[2 * i] = point + side;
            vertices[2 * i + 1] = point - side;
        }

        int[] triangles = new int[(SAMPLES - 1) * 6];
        for (int i = 0; i < SAMPLES - 1; i++) {
            int v = 2 * i;
            triangles[6 * i] = v;
            triangles[6 * i + 1] = v + 2;
            triangles[6 * i + 2] = v + 1;
            triangles[6 * i + 3] = v + 1;
            triangles[6 * i + 4] = v + 2;
            triangles[6 * i + 5] = v + 3;
        }

        if (mesh == null) {
            mesh = new Mesh();
        }
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.RecalculateBounds();
        GetComponent<MeshFilter>().mesh = mesh;
    }
}
