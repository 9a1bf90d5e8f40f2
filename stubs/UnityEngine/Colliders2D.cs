// Stand-in for the Unity engine's 2D colliders (Collider2D, BoxCollider2D, CircleCollider2D, PolygonCollider2D): axis-aligned boxes, no renderer.
using System;

namespace UnityEngine {
  /// <summary>
  /// Base of the 2D colliders. Every shape is an axis-aligned box: its local box (offset and
  /// size) scaled by the transform's lossyScale and placed at transform.position; rotation ignored.
  /// </summary>
  public abstract class Collider2D : Behaviour {
    public bool isTrigger;
    public Vector2 offset;

    [NonSerialized] internal int physicsId;

    /// <summary>The shape's local box: center (before offset) and size, before scaling.</summary>
    internal abstract void LocalBox(out Vector2 center, out Vector2 size);

    /// <summary>Scale of the local size; circles scale by the larger axis as in Unity.</summary>
    internal virtual Vector2 SizeScale(Vector3 s) {
      return new Vector2(Math.Abs(s.x), Math.Abs(s.y));
    }

    /// <summary>World box as min x, min y, max x, max y.</summary>
    internal void WorldBox(out float minX, out float minY, out float maxX, out float maxY) {
      Vector2 c, size;
      LocalBox(out c, out size);
      Vector3 p = transform.position;
      Vector3 s = transform.lossyScale;
      Vector2 ss = SizeScale(s);
      float cx = p.x + (c.x + offset.x) * s.x, cy = p.y + (c.y + offset.y) * s.y;
      float hx = size.x * ss.x * 0.5f, hy = size.y * ss.y * 0.5f;
      minX = cx - hx; maxX = cx + hx; minY = cy - hy; maxY = cy + hy;
    }

    public Bounds bounds {
      get {
        float x0, y0, x1, y1;
        WorldBox(out x0, out y0, out x1, out y1);
        return new Bounds(new Vector3((x0 + x1) * 0.5f, (y0 + y1) * 0.5f, transform.position.z),
            new Vector3(x1 - x0, y1 - y0, 0f));
      }
    }

    /// <summary>The Rigidbody2D on this object or the nearest parent, if any.</summary>
    public Rigidbody2D attachedRigidbody {
      get {
        for (Transform t = transform; t != null; t = t.parent) {
          Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
          if (rb != null) return rb;
        }
        return null;
      }
    }

    /// <summary>Whether a contact (collision or trigger) of the last physics step touches a collider on the layers.</summary>
    public bool IsTouchingLayers(int layerMask) {
      return Physics2D.Touching(this, null, layerMask);
    }

    internal override void OnAttached() {
      base.OnAttached();
      Physics2D.Register(this);
    }
  }

  public class BoxCollider2D : Collider2D {
    public Vector2 size = new Vector2(1f, 1f);

    internal override void LocalBox(out Vector2 center, out Vector2 s) {
      center = new Vector2(0f, 0f);
      s = size;
    }
  }

  /// <summary>A circle taken as its bounds box.</summary>
  public class CircleCollider2D : Collider2D {
    public float radius = 0.5f;

    internal override void LocalBox(out Vector2 center, out Vector2 s) {
      center = new Vector2(0f, 0f);
      s = new Vector2(radius * 2f, radius * 2f);
    }

    internal override Vector2 SizeScale(Vector3 s) {
      float m = Math.Max(Math.Abs(s.x), Math.Abs(s.y));
      return new Vector2(m, m);
    }
  }

  /// <summary>A polygon taken as the bounds box of all its path points.</summary>
  public class PolygonCollider2D : Collider2D {
    // Replaced, never changed in place, so a clone sharing it stays apart.
    Vector2[][] paths = {
      new Vector2[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) }
    };

    public int pathCount {
      get { return paths.Length; }
      set {
        Vector2[][] n = new Vector2[Math.Max(value, 0)][];
        for (int i = 0; i < n.Length; i++) n[i] = i < paths.Length ? paths[i] : new Vector2[0];
        paths = n;
      }
    }

    public Vector2[] GetPath(int index) {
      return (Vector2[])paths[index].Clone();
    }

    public void SetPath(int index, Vector2[] pts) {
      pathCount = Math.Max(paths.Length, index + 1);
      paths[index] = pts == null ? new Vector2[0] : (Vector2[])pts.Clone();
    }

    internal override void LocalBox(out Vector2 center, out Vector2 s) {
      float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
      foreach (Vector2[] path in paths) {
        foreach (Vector2 p in path) {
          x0 = Math.Min(x0, p.x); y0 = Math.Min(y0, p.y);
          x1 = Math.Max(x1, p.x); y1 = Math.Max(y1, p.y);
        }
      }
      if (x0 > x1) { x0 = x1 = y0 = y1 = 0f; }
      center = new Vector2((x0 + x1) * 0.5f, (y0 + y1) * 0.5f);
      s = new Vector2(x1 - x0, y1 - y0);
    }
  }
}
