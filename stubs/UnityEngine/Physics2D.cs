// Stand-in for the Unity engine's Physics2D (with Collision2D, ContactPoint2D, RaycastHit2D): plain box physics, no renderer.
using System;
using System.Collections.Generic;

namespace UnityEngine {
  public struct ContactPoint2D {
    public Vector2 point;
    /// <summary>Points toward the object receiving the message.</summary>
    public Vector2 normal;
    public float separation;
    /// <summary>The other object's collider.</summary>
    public Collider2D collider;
    /// <summary>The receiver's own collider.</summary>
    public Collider2D otherCollider;
  }

  /// <summary>What an OnCollision*2D message receives: collider, rigidbody and gameObject are the other side's.</summary>
  public class Collision2D {
    public Collider2D collider;
    public Collider2D otherCollider;
    public Rigidbody2D rigidbody;
    public Rigidbody2D otherRigidbody;
    public GameObject gameObject;
    public Transform transform;
    /// <summary>Empty in OnCollisionExit2D, as in Unity.</summary>
    public ContactPoint2D[] contacts = new ContactPoint2D[0];
    /// <summary>The other body's velocity less the receiver's.</summary>
    public Vector2 relativeVelocity;
  }

  public struct RaycastHit2D {
    public Vector2 point;
    public Vector2 normal;
    public float distance;
    public float fraction;
    public Collider2D collider;
    public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
  }

  /// <summary>
  /// The physics world: registries of bodies and colliders, the step run by the engine's fixed
  /// update, the contact messages and the queries. Every collider is an axis-aligned box.
  /// </summary>
  public static class Physics2D {
    /// <summary>Gap within which two solids still touch, so a body resting on ground keeps its contact.</summary>
    const float Skin = 0.01f;

    public static Vector2 gravity = new Vector2(0f, -9.81f);
    public static bool queriesHitTriggers = true;

    static List<Rigidbody2D> bodies = new List<Rigidbody2D>();
    static List<Collider2D> colliders = new List<Collider2D>();
    static int nextId = 1;

    class Pair {
      public Collider2D a, b;
      public bool trigger;
    }
    // Contacts of the last step, keyed by both ids and the trigger bit.
    static Dictionary<long, Pair> contacts = new Dictionary<long, Pair>();

    internal static void Register(Rigidbody2D body) {
      bodies.Add(body);
    }

    internal static void Register(Collider2D col) {
      col.physicsId = nextId++;
      colliders.Add(col);
    }

    internal static void ResetAll() {
      bodies.Clear();
      colliders.Clear();
      contacts.Clear();
      nextId = 1;
      gravity = new Vector2(0f, -9.81f);
      queriesHitTriggers = true;
    }


    static bool Live(Rigidbody2D b) {
      return b != null && b.simulated && b.gameObject.activeInHierarchy;
    }

    static bool Dynamic(Rigidbody2D b) {
      return b != null && b.bodyType == RigidbodyType2D.Dynamic;
    }

    /// <summary>Enabled, on an active object, and its body (if any) simulated.</summary>
    static bool Live(Collider2D c, out Rigidbody2D body) {
      body = null;
      if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) return false;
      body = c.attachedRigidbody;
      return body == null || body.simulated;
    }

    static bool InMask(Collider2D c, int mask) {
      return (mask & (1 << c.gameObject.layer)) != 0;
    }

    /// <summary>One physics step: move dynamic bodies, push them out of static and kinematic solids, then send contact messages.</summary>
    public static bool Simulate(float step) {
      bodies.RemoveAll(b => b == null);
      colliders.RemoveAll(c => c == null);
      foreach (Rigidbody2D b in bodies.ToArray()) {
        if (Live(b)) {
          if (Dynamic(b)) {
            Vector2 f = b.force;
            ConstantForce2D cf = b.GetComponent<ConstantForce2D>();
            if (cf != null && cf.enabled) f = new Vector2(f.x + cf.force.x, f.y + cf.force.y);
            b.velocity = new Vector2(
                b.velocity.x + (gravity.x * b.gravityScale + f.x / b.mass) * step,
                b.velocity.y + (gravity.y * b.gravityScale + f.y / b.mass) * step);
            Vector2 p = b.position;
            b.position = new Vector2(p.x + b.velocity.x * step, p.y + b.velocity.y * step);
            Resolve(b);
          }
        }
        b.force = new Vector2(0f, 0f);
      }
      UpdateContacts();
      return true;
    }

    /// <summary>Pushes the body's solid colliders out of static and kinematic solids, deepest overlap first.</summary>
    static void Resolve(Rigidbody2D body) {
      foreach (Collider2D c in colliders) {
        Rigidbody2D cb;
        if (c.isTrigger || !Live(c, out cb) || cb != body) continue;
        for (int pass = 0; pass < 8; pass++) {
          float ax0, ay0, ax1, ay1, bx0, by0, bx1, by1, best = 0f, px = 0f, py = 0f;
          c.WorldBox(out ax0, out ay0, out ax1, out ay1);
          foreach (Collider2D o in colliders) {
            Rigidbody2D ob;
            if (o == c || o.isTrigger || !Live(o, out ob) || Dynamic(ob) || ob == body) continue;
            o.WorldBox(out bx0, out by0, out bx1, out by1);
            float ox = Math.Min(ax1 - bx0, bx1 - ax0), oy = Math.Min(ay1 - by0, by1 - ay0);
            if (ox <= 0f || oy <= 0f || ox * oy <= best) continue;
            best = ox * oy;
            bool right = ax0 + ax1 >= bx0 + bx1, up = ay0 + ay1 >= by0 + by1;
            if (ox < oy) { px = right ? bx1 - ax0 : bx0 - ax1; py = 0f; }
            else { px = 0f; py = up ? by1 - ay0 : by0 - ay1; }
          }
          if (best <= 0f) break;
          Vector2 p = body.position, v = body.velocity;
          body.position = new Vector2(p.x + px, p.y + py);
          if (px * v.x < 0f) v.x = 0f;
          if (py * v.y < 0f) v.y = 0f;
          body.velocity = v;
        }
      }
    }

    static long Key(Collider2D a, Collider2D b, bool trigger) {
      long lo = Math.Min(a.physicsId, b.physicsId), hi = Math.Max(a.physicsId, b.physicsId);
      return (lo << 32) | (hi << 1) | (trigger ? 1L : 0L);
    }

    /// <summary>Finds the touching pairs and sends Exit, then Enter or Stay, to both objects.</summary>
    static void UpdateContacts() {
      int n = colliders.Count;
      Collider2D[] cs = new Collider2D[n];
      Rigidbody2D[] rbs = new Rigidbody2D[n];
      float[,] box = new float[n, 4];
      int m = 0;
      foreach (Collider2D c in colliders) {
        if (!Live(c, out rbs[m])) continue;
        cs[m] = c;
        c.WorldBox(out box[m, 0], out box[m, 1], out box[m, 2], out box[m, 3]);
        m++;
      }
      Dictionary<long, Pair> now = new Dictionary<long, Pair>();
      for (int i = 0; i < m; i++) {
        for (int j = i + 1; j < m; j++) {
          Collider2D a = cs[i], b = cs[j];
          if (rbs[i] != null && (object)rbs[i] == (object)rbs[j]) continue;
          bool trigger = a.isTrigger || b.isTrigger;
          if (trigger ? rbs[i] == null && rbs[j] == null : !Dynamic(rbs[i]) && !Dynamic(rbs[j])) continue;
          float ox = Math.Min(box[i, 2], box[j, 2]) - Math.Max(box[i, 0], box[j, 0]);
          float oy = Math.Min(box[i, 3], box[j, 3]) - Math.Max(box[i, 1], box[j, 1]);
          // Solids touch within the skin, but a mere corner touch (a seam between tiles) is no contact.
          bool touch = trigger ? ox > 0f && oy > 0f : ox > -Skin && oy > -Skin && Math.Max(ox, oy) > Skin;
          if (touch) now[Key(a, b, trigger)] = new Pair { a = a, b = b, trigger = trigger };
        }
      }
      Dictionary<long, Pair> before = contacts;
      contacts = now;
      foreach (KeyValuePair<long, Pair> kv in before) {
        if (now.ContainsKey(kv.Key)) continue;
        Send(kv.Value.a, kv.Value.b, kv.Value.trigger, "Exit");
        Send(kv.Value.b, kv.Value.a, kv.Value.trigger, "Exit");
      }
      foreach (KeyValuePair<long, Pair> kv in now) {
        string stage = before.ContainsKey(kv.Key) ? "Stay" : "Enter";
        Send(kv.Value.a, kv.Value.b, kv.Value.trigger, stage);
        Send(kv.Value.b, kv.Value.a, kv.Value.trigger, stage);
      }
    }

    /// <summary>Sends OnTrigger{stage}2D or OnCollision{stage}2D to own's object about other.</summary>
    static void Send(Collider2D own, Collider2D other, bool trigger, string stage) {
      if (own == null) return;
      GameObject go = own.gameObject;
      if (go == null || !go.activeInHierarchy) return;
      if (trigger) {
        go.SendMessage("OnTrigger" + stage + "2D", other, SendMessageOptions.DontRequireReceiver);
        return;
      }
      Collision2D col = new Collision2D();
      col.collider = other;
      col.otherCollider = own;
      col.otherRigidbody = own.attachedRigidbody;
      Vector2 ownV = col.otherRigidbody != null ? col.otherRigidbody.velocity : new Vector2(0f, 0f);
      Vector2 otherV = new Vector2(0f, 0f);
      if (other != null) {
        col.rigidbody = other.attachedRigidbody;
        col.gameObject = other.gameObject;
        col.transform = other.transform;
        if (col.rigidbody != null) otherV = col.rigidbody.velocity;
      }
      col.relativeVelocity = new Vector2(otherV.x - ownV.x, otherV.y - ownV.y);
      if (stage != "Exit") col.contacts = new ContactPoint2D[] { Contact(own, other) };
      go.SendMessage("OnCollision" + stage + "2D", col, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Contact on the axis of least overlap: normal from other toward own, point at the middle of the overlap.</summary>
    static ContactPoint2D Contact(Collider2D own, Collider2D other) {
      float ax0, ay0, ax1, ay1, bx0, by0, bx1, by1;
      own.WorldBox(out ax0, out ay0, out ax1, out ay1);
      other.WorldBox(out bx0, out by0, out bx1, out by1);
      float lx = Math.Max(ax0, bx0), hx = Math.Min(ax1, bx1), ly = Math.Max(ay0, by0), hy = Math.Min(ay1, by1);
      ContactPoint2D cp = new ContactPoint2D();
      cp.point = new Vector2((lx + hx) * 0.5f, (ly + hy) * 0.5f);
      if (hx - lx < hy - ly) {
        cp.normal = new Vector2(ax0 + ax1 >= bx0 + bx1 ? 1f : -1f, 0f);
        cp.separation = lx - hx;
      } else {
        cp.normal = new Vector2(0f, ay0 + ay1 >= by0 + by1 ? 1f : -1f);
        cp.separation = ly - hy;
      }
      cp.collider = other;
      cp.otherCollider = own;
      return cp;
    }

    /// <summary>Whether a contact of the last step joins c to other (or to any collider on the layers).</summary>
    internal static bool Touching(Collider2D c, Collider2D other, int layerMask) {
      Rigidbody2D rb;
      if (!Live(c, out rb)) return false;
      foreach (Pair p in contacts.Values) {
        Collider2D o = p.a == c ? p.b : p.b == c ? p.a : null;
        if (o == null || !Live(o, out rb)) continue;
        if (other != null ? o == other : InMask(o, layerMask)) return true;
      }
      return false;
    }

    /// <summary>The first collider on the layers whose box a circle overlaps, or null.</summary>
    public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) {
      foreach (Collider2D c in colliders) {
        if (!Queryable(c, layerMask)) continue;
        float x0, y0, x1, y1;
        c.WorldBox(out x0, out y0, out x1, out y1);
        float dx = point.x - Math.Max(x0, Math.Min(point.x, x1));
        float dy = point.y - Math.Max(y0, Math.Min(point.y, y1));
        if (dx * dx + dy * dy <= radius * radius) return c;
      }
      return null;
    }

    static bool Queryable(Collider2D c, int layerMask) {
      Rigidbody2D rb;
      return Live(c, out rb) && InMask(c, layerMask) && (queriesHitTriggers || !c.isTrigger);
    }

    /// <summary>
    /// The nearest box the ray meets within distance: the face's normal, point and distance. A ray
    /// starting inside a box hits it at distance 0 with the normal against the ray.
    /// </summary>
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) {
      RaycastHit2D best = new RaycastHit2D();
      float len = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
      if (len == 0f) return best;
      float[] o = { origin.x, origin.y }, d = { direction.x / len, direction.y / len };
      float bestT = float.PositiveInfinity;
      foreach (Collider2D c in colliders) {
        if (!Queryable(c, layerMask)) continue;
        float[] lo = new float[2], hi = new float[2];
        c.WorldBox(out lo[0], out lo[1], out hi[0], out hi[1]);
        float tmin = 0f, tmax = distance;
        int axis = -1;
        bool miss = false;
        for (int k = 0; k < 2 && !miss; k++) {
          if (Math.Abs(d[k]) < 1e-9f) {
            miss = o[k] < lo[k] || o[k] > hi[k];
            continue;
          }
          float t1 = (lo[k] - o[k]) / d[k], t2 = (hi[k] - o[k]) / d[k];
          if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
          if (t1 > tmin) { tmin = t1; axis = k; }
          tmax = Math.Min(tmax, t2);
          miss = tmin > tmax;
        }
        if (miss || tmin >= bestT) continue;
        bestT = tmin;
        best.collider = c;
        best.distance = tmin;
        best.fraction = float.IsInfinity(distance) ? 0f : tmin / distance;
        best.point = new Vector2(o[0] + d[0] * tmin, o[1] + d[1] * tmin);
        if (axis == 0) best.normal = new Vector2(d[0] > 0f ? -1f : 1f, 0f);
        else if (axis == 1) best.normal = new Vector2(0f, d[1] > 0f ? -1f : 1f);
        else best.normal = new Vector2(-d[0], -d[1]);
      }
      return best;
    }
  }
}
