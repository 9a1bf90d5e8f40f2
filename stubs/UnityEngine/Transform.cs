// Stand-in for the Unity engine's Transform: local position/rotation/scale in a parent hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
  public class Transform : Component, IEnumerable {
    [NonSerialized] internal Vector3 m_LocalPosition = Vector3.zero;
    [NonSerialized] internal Quaternion m_LocalRotation = Quaternion.identity;
    [NonSerialized] internal Vector3 m_LocalScale = Vector3.one;
    [NonSerialized] internal Transform m_Parent;
    [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

    internal Transform() { }

    public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
    public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
    public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

    public Vector3 position {
      get { return m_Parent is null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
      set { m_LocalPosition = m_Parent is null ? value : m_Parent.InverseTransformPoint(value); }
    }
    public Quaternion rotation {
      get { return m_Parent is null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
      set { m_LocalRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
    }
    public Vector3 lossyScale {
      get { return m_Parent is null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
    }

    public Vector3 TransformPoint(Vector3 p) {
      Vector3 q = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
      return m_Parent is null ? q : m_Parent.TransformPoint(q);
    }
    public Vector3 InverseTransformPoint(Vector3 p) {
      Vector3 q = m_Parent is null ? p : m_Parent.InverseTransformPoint(p);
      return Div(Quaternion.Inverse(m_LocalRotation) * (q - m_LocalPosition), m_LocalScale);
    }
    public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }

    static Vector3 Div(Vector3 a, Vector3 s) {
      return new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z);
    }

    public Matrix4x4 localToWorldMatrix {
      get {
        Matrix4x4 m = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
        return m_Parent is null ? m : m_Parent.localToWorldMatrix * m;
      }
    }

    public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
    public Transform root { get { Transform t = this; while (!(t.m_Parent is null)) t = t.m_Parent; return t; } }
    public Transform GetChild(int index) { return children[index]; }
    /// <summary>
    /// Enumeration here walks a copy of the child list taken when it starts. Unity's enumerator
    /// instead reads the live children by index, so it sees reparenting done during the loop.
    /// </summary>
    public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    public bool IsChildOf(Transform p) { for (Transform t = this; !(t is null); t = t.m_Parent) if (t == p) return true; return false; }

    public void SetParent(Transform p) { SetParent(p, true); }
    public void SetParent(Transform p, bool worldPositionStays) {
      if (ReferenceEquals(p, m_Parent)) return;
      if (!(p is null) && p.IsChildOf(this)) { Debug.LogError("SetParent would make a loop in the hierarchy"); return; }
      bool was = gameObject.activeInHierarchy;
      Vector3 pos = position, scale = lossyScale;
      Quaternion rot = rotation;
      if (!(m_Parent is null)) m_Parent.children.Remove(this);
      m_Parent = p;
      if (!(p is null)) { p.children.Add(this); gameObject.owner = p.root.gameObject.owner; }
      if (worldPositionStays) {
        position = pos;
        rotation = rot;
        m_LocalScale = p is null ? scale : Div(scale, p.lossyScale);
      }
      if (was != gameObject.activeInHierarchy) gameObject.RefreshTree();
    }
  }
}
