// Stand-in for the Unity engine's Object: null-on-destroy equality, Destroy, Instantiate (hierarchy clone), Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
#pragma warning disable SYSLIB0050
using System.Runtime.CompilerServices;

namespace UnityEngine {
  public class Object {
    [NonSerialized] string m_Name = "";
    [NonSerialized] internal bool m_Destroyed;

    public virtual string name { get { return m_Name; } set { m_Name = value; } }

    public static bool operator ==(Object a, Object b) {
      bool an = a is null || a.m_Destroyed, bn = b is null || b.m_Destroyed;
      if (an || bn) return an && bn;
      return ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) { return !(a == b); }
    public static implicit operator bool(Object o) { return !(o is null) && !o.m_Destroyed; }
    public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && m_Destroyed); }
    public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
    public override string ToString() { return name + " (" + GetType().FullName + ")"; }

    public static void Destroy(Object obj) { Destroy(obj, 0f); }
    public static void Destroy(Object obj, float t) { if (obj) EngineHost.ScheduleDestroy(obj, t); }

    public static T[] FindObjectsOfType<T>() where T : Object {
      Object[] all = FindObjectsOfType(typeof(T));
      T[] res = new T[all.Length];
      for (int i = 0; i < all.Length; i++) res[i] = (T)all[i];
      return res;
    }
    public static Object[] FindObjectsOfType(Type type) {
      List<Object> res = new List<Object>();
      foreach (GameObject go in EngineHost.objects.ToArray()) {
        if (!go || !go.activeInHierarchy) continue;
        if (type.IsAssignableFrom(typeof(GameObject))) res.Add(go);
        foreach (Component c in go.components) {
          if (type.IsInstanceOfType(c) && !c.m_Destroyed) res.Add(c);
        }
      }
      return res.ToArray();
    }

    /// <summary>
    /// Unity's Instantiate also has overloads taking a parent Transform; this stub has none.
    /// </summary>
    public static Object Instantiate(Object original) { return Clone(original, false, default(Vector3), default(Quaternion)); }
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }
    public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
      return (T)Instantiate((Object)original, position, rotation);
    }

    // Clones the GameObject hierarchy of original (a GameObject or a Component) and returns the counterpart of original.
    static Object Clone(Object original, bool place, Vector3 pos, Quaternion rot) {
      if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
      GameObject src = original as GameObject;
      if (src is null && original is Component oc) src = oc.gameObject;
      if (src is null) {
        // An Object that is neither a GameObject nor a Component is shallow-copied here, so its
        // reference fields stay shared with the original; Unity clones such objects through
        // serialization.
        Object copy = (Object)original.MemberwiseClone();
        copy.name = original.name + "(Clone)";
        return copy;
      }
      Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
      List<Component> pairs = new List<Component>();
      GameObject root = CloneTree(src, map, pairs);
      for (int i = 0; i < pairs.Count; i += 2) CopyFields(pairs[i], pairs[i + 1], map);
      root.name = src.name + "(Clone)";
      if (place) { root.transform.position = pos; root.transform.rotation = rot; }
      List<Component> fresh = new List<Component>();
      for (int i = 1; i < pairs.Count; i += 2) { pairs[i].OnAttached(); fresh.Add(pairs[i]); }
      EngineHost.Wake(fresh);
      return (Object)map[original];
    }

    static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<Component> pairs) {
      GameObject go = new GameObject(src.name);
      go.m_ActiveSelf = src.m_ActiveSelf;
      go.tag = src.tag;
      go.layer = src.layer;
      map[src] = go;
      Transform st = src.transform, t = go.transform;
      map[st] = t;
      t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
      foreach (Component c in src.components) {
        if (c is Transform) continue;
        Component n = (Component)Activator.CreateInstance(c.GetType(), true);
        go.Attach(n, true);
        map[c] = n;
        pairs.Add(c); pairs.Add(n);
      }
      foreach (Transform ch in st.children) {
        GameObject cg = CloneTree(ch.gameObject, map, pairs);
        cg.transform.m_Parent = t;
        t.children.Add(cg.transform);
      }
      return go;
    }

    static void CopyFields(object src, object dst, Dictionary<object, object> map) {
      for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
          // Unity's serializer copies only public or [SerializeField] fields that are not
          // readonly; this copy also takes private and readonly fields, skipping only
          // [NonSerialized] ones and delegates, so a clone keeps state Unity would reset to its
          // initializers.
          if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
          object v = f.GetValue(src);
          if (CloneValue(v, map, out object nv)) f.SetValue(dst, nv);
        }
      }
    }

    // Unity-serializer-like copy: Object references remapped into the clone, arrays/lists and [Serializable]
    // classes copied; other reference types (dictionaries, delegates...) keep the clone's own value.
    static bool CloneValue(object v, Dictionary<object, object> map, out object res) {
      res = v;
      if (v == null || v is string || v is ValueType) return true;
      if (v is Object o) { if (map.TryGetValue(o, out object m)) res = m; return true; }
      Type t = v.GetType();
      if (v is Array arr && arr.Rank == 1) {
        Array na = Array.CreateInstance(t.GetElementType(), arr.Length);
        for (int i = 0; i < arr.Length; i++) { if (CloneValue(arr.GetValue(i), map, out object e)) na.SetValue(e, i); }
        res = na; return true;
      }
      if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
        IList nl = (IList)Activator.CreateInstance(t);
        foreach (object e in (IList)v) { CloneValue(e, map, out object ne); nl.Add(ne); }
        res = nl; return true;
      }
      if ((t.Attributes & TypeAttributes.Serializable) != 0 && !(v is Delegate) && !(t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal)) {
        object n = RuntimeHelpers.GetUninitializedObject(t);
        CopyFields(v, n, map);
        res = n; return true;
      }
      return false;
    }
  }
}
