// Stand-in for the Unity engine's Rigidbody2D, ConstantForce2D, RigidbodyType2D and ForceMode2D: plain box physics, no renderer.
using System;

namespace UnityEngine {
  public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1 }

  public enum ForceMode2D { Force = 0, Impulse = 1 }

  /// <summary>
  /// A body moved by Physics2D.Simulate: dynamic bodies integrate gravity and forces and move
  /// their transform; kinematic and static bodies stay where they are put.
  /// </summary>
  public class Rigidbody2D : Component {
    public float gravityScale = 1f;
    public float angularVelocity;
    public bool simulated = true;
    public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
    float m_mass = 1f;

    [NonSerialized] public Vector2 velocity;
    [NonSerialized] internal Vector2 force;

    public float mass {
      get { return m_mass; }
      set { m_mass = Math.Max(value, 0.0001f); }
    }

    public bool isKinematic {
      get { return bodyType == RigidbodyType2D.Kinematic; }
      set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
    }

    public Vector2 position {
      get { Vector3 p = transform.position; return new Vector2(p.x, p.y); }
      set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
    }

    public void AddForce(Vector2 f) {
      AddForce(f, ForceMode2D.Force);
    }

    public void AddForce(Vector2 f, ForceMode2D mode) {
      if (bodyType != RigidbodyType2D.Dynamic) return;
      if (mode == ForceMode2D.Impulse) velocity = new Vector2(velocity.x + f.x / mass, velocity.y + f.y / mass);
      else force = new Vector2(force.x + f.x, force.y + f.y);
    }

    internal override void OnAttached() {
      base.OnAttached();
      Physics2D.Register(this);
    }
  }

  /// <summary>A force added to the body on the same object at every physics step while enabled.</summary>
  public class ConstantForce2D : Behaviour {
    public Vector2 force;
  }
}
