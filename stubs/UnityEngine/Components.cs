// Stand-in for the Unity engine's built-in components and assets (Camera, renderers, Mesh, Animator, ParticleSystem, audio): they hold their state for a reader.
using System;
using System.Collections.Generic;

namespace UnityEngine {
  public class Sprite : Object { }
  public class Font : Object { }
  public class RuntimeAnimatorController : Object { }
  public class AudioClip : Object { }

  public class TextAsset : Object {
    readonly string m_Text;
    public TextAsset(string text) { m_Text = text ?? ""; }
    public string text { get { return m_Text; } }
    public override string ToString() { return m_Text; }
  }

  public class Camera : Behaviour {
    public float orthographicSize = 5f;
    public float aspect = 16f / 9f;

    /// <summary>The enabled camera on an active object tagged MainCamera, else the first enabled one.</summary>
    public static Camera main {
      get {
        // With no enabled camera tagged MainCamera, this falls back to the first enabled camera
        // found, where Unity gives null.
        Camera first = null;
        foreach (GameObject go in EngineHost.objects) {
          if (!go.activeInHierarchy) continue;
          Camera c = go.GetComponent<Camera>();
          if (c == null || !c.enabled) continue;
          if (go.tag == "MainCamera") return c;
          if (first == null) first = c;
        }
        return first;
      }
    }
  }

  public class Renderer : Component {
    public bool enabled = true;
  }
  public class SpriteRenderer : Renderer {
    public Sprite sprite;
    public Color color = Color.white;
  }
  public class MeshRenderer : Renderer { }

  public class MeshFilter : Component {
    public Mesh mesh;
  }

  public class Mesh : Object {
    Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
    Vector2[] m_Uv = new Vector2[0];
    int[] m_Triangles = new int[0];

    public Bounds bounds { get; set; }
    public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
    public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = (Vector3[])value.Clone(); } }
    public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])value.Clone(); } }
    public int vertexCount { get { return m_Vertices.Length; } }
    /// <summary>Setting the triangles recalculates the bounds, as in Unity.</summary>
    public int[] triangles {
      get { return (int[])m_Triangles.Clone(); }
      set {
        foreach (int i in value) if (i < 0 || i >= m_Vertices.Length) throw new ArgumentException("Mesh.triangles: index out of bounds");
        m_Triangles = (int[])value.Clone();
        RecalculateBounds();
      }
    }
    public void Clear() {
      m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Uv = new Vector2[0]; m_Triangles = new int[0];
      bounds = new Bounds();
    }
    public void RecalculateBounds() {
      if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
      Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
      foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
      bounds = b;
    }
  }

  /// <summary>Records what scripts ask of it: the last clip played, its normalized time, parameters and triggers.</summary>
  public class Animator : Behaviour {
    [NonSerialized] readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
    [NonSerialized] readonly HashSet<string> m_Triggers = new HashSet<string>();
    public float speed = 1f;
    public RuntimeAnimatorController runtimeAnimatorController;

    public string CurrentClip { get; private set; }
    public float NormalizedTime { get; private set; }
    public int PlayCount { get; private set; }
    public IReadOnlyCollection<string> Triggers { get { return m_Triggers; } }

    public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
    /// <summary>
    /// NormalizedTime stays where this call leaves it, because no clip runs on in this stub, unlike
    /// Unity, which advances it each frame.
    /// </summary>
    public void Play(string stateName, int layer, float normalizedTime) {
      if (stateName != CurrentClip || !float.IsNegativeInfinity(normalizedTime)) {
        NormalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
      }
      CurrentClip = stateName;
      PlayCount++;
    }
    /// <summary>
    /// Triggers are only collected: nothing consumes or clears them, unlike Unity, where a
    /// transition that uses a trigger resets it.
    /// </summary>
    public void SetTrigger(string name) { m_Triggers.Add(name); }
    public void SetInteger(string name, int value) { m_Parameters[name] = value; }
    public int GetInteger(string name) { return m_Parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
  }

  public class ParticleSystem : Component {
    [NonSerialized] bool m_Playing;
    bool m_Emission = true;

    public bool isPlaying { get { return m_Playing; } }
    public float time { get; set; }
    public EmissionModule emission { get { return new EmissionModule(this); } }

    public void Play() { Play(true); }
    public void Play(bool withChildren) { m_Playing = true; if (withChildren) ForChildren(p => p.Play(false)); }
    public void Stop() { Stop(true); }
    public void Stop(bool withChildren) { m_Playing = false; if (withChildren) ForChildren(p => p.Stop(false)); }
    /// <summary>Fast-forwards by t seconds and leaves the system paused (not playing), as in Unity.</summary>
    public void Simulate(float t, bool withChildren, bool restart) {
      time = restart ? t : time + t;
      m_Playing = false;
      if (withChildren) ForChildren(p => p.Simulate(t, false, restart));
    }
    void ForChildren(Action<ParticleSystem> a) {
      foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) if (!ReferenceEquals(p, this)) a(p);
    }

    /// <summary>A view on the system's emission; setting enabled writes through.</summary>
    public struct EmissionModule {
      readonly ParticleSystem m_System;
      internal EmissionModule(ParticleSystem ps) { m_System = ps; }
      public bool enabled { get { return m_System.m_Emission; } set { m_System.m_Emission = value; } }
    }
  }

  public class AudioSource : Behaviour {
    [NonSerialized] bool m_Playing;
    [NonSerialized] readonly List<AudioClip> m_OneShots = new List<AudioClip>();
    public AudioClip clip;

    /// <summary>True from Play until Stop (no audio is rendered, so clips never end on their own).</summary>
    public bool isPlaying { get { return m_Playing; } }
    public int PlayCount { get; private set; }
    public IReadOnlyList<AudioClip> OneShots { get { return m_OneShots; } }

    public void Play() { m_Playing = true; PlayCount++; }
    public void Stop() { m_Playing = false; }
    public void PlayOneShot(AudioClip clip) { m_OneShots.Add(clip); }
  }
}
