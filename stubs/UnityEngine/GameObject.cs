// Stand-in for the Unity engine's GameObject, Component and Behaviour: components, activity, messages, lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine {
  public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

  public class Component : Object {
    [NonSerialized] internal GameObject m_GameObject;
    [NonSerialized] internal bool pendingWake;

    public GameObject gameObject { get { return m_GameObject; } }
    public Transform transform { get { return m_GameObject is null ? null : m_GameObject.transform; } }
    public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
    public override string name { get { return m_GameObject is null ? base.name : m_GameObject.name; } set { gameObject.name = value; } }

    public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(false); }
    public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

    public void SendMessage(string methodName) { gameObject.SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

    /// <summary>Called once right after the component joins its GameObject, before Awake.</summary>
    internal virtual void OnAttached() { }
    /// <summary>Brings the life cycle (Awake, OnEnable, OnDisable) in line with the current activity.</summary>
    internal virtual void Refresh() { }
  }

  public class Behaviour : Component {
    bool m_Enabled = true;
    public bool enabled {
      get { return m_Enabled; }
      set { if (m_Enabled == value) return; m_Enabled = value; if (!(m_GameObject is null)) Refresh(); }
    }
  }

  public sealed class GameObject : Object {
    [NonSerialized] internal readonly List<Component> components = new List<Component>();
    [NonSerialized] internal bool m_ActiveSelf = true;
    [NonSerialized] internal bool assetRoot;
    [NonSerialized] internal EngineHost.SceneRec owner;
    [NonSerialized] readonly Transform m_Transform;

    /// <summary>
    /// Any string is accepted here, unlike Unity, which throws when the tag is not defined in the
    /// project's tag list.
    /// </summary>
    public string tag { get; set; } = "Untagged";
    /// <summary>
    /// Any int is stored here, unlike Unity, which logs an error and rejects a layer outside 0 to
    /// 31.
    /// </summary>
    public int layer { get; set; }

    public GameObject(string name) {
      this.name = name;
      m_Transform = new Transform();
      Attach(m_Transform, false);
      EngineHost.Created(this);
    }
    public GameObject(string name, params Type[] components) : this(name) {
      foreach (Type t in components) AddComponent(t);
    }

    public Transform transform { get { return m_Transform; } }
    public bool activeSelf { get { return m_ActiveSelf; } }
    public bool activeInHierarchy {
      get {
        if (m_Destroyed || !m_ActiveSelf) return false;
        Transform p = m_Transform.m_Parent;
        return p is null ? !assetRoot : p.gameObject.activeInHierarchy;
      }
    }

    public void SetActive(bool value) {
      if (m_ActiveSelf == value) return;
      bool was = activeInHierarchy;
      m_ActiveSelf = value;
      if (was != activeInHierarchy) RefreshTree();
    }

    internal void RefreshTree() {
      foreach (Component c in components.ToArray()) if (!c.m_Destroyed) c.Refresh();
      foreach (Transform ch in m_Transform.children.ToArray()) ch.gameObject.RefreshTree();
    }

    internal void Attach(Component c, bool pending) {
      c.m_GameObject = this;
      c.pendingWake = pending;
      components.Add(c);
      if (c is MonoBehaviour mb) EngineHost.behaviours.Add(mb);
    }

    public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
    public Component AddComponent(Type type) {
      Component c = (Component)Activator.CreateInstance(type, true);
      Attach(c, true);
      c.OnAttached();
      EngineHost.Wake(new List<Component> { c });
      return c;
    }

    public T GetComponent<T>() {
      foreach (Component c in components) if (!c.m_Destroyed && c is T t) return t;
      return default(T);
    }
    public Component GetComponent(Type type) {
      foreach (Component c in components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
      return null;
    }
    public T[] GetComponents<T>() {
      List<T> res = new List<T>();
      foreach (Component c in components) if (!c.m_Destroyed && c is T t) res.Add(t);
      return res.ToArray();
    }
    public T GetComponentInChildren<T>(bool includeInactive) {
      T[] all = GetComponentsInChildren<T>(includeInactive);
      return all.Length > 0 ? all[0] : default(T);
    }
    public T[] GetComponentsInChildren<T>(bool includeInactive) {
      List<T> res = new List<T>();
      CollectInChildren(res, includeInactive);
      return res.ToArray();
    }
    void CollectInChildren<T>(List<T> res, bool includeInactive) {
      if (!includeInactive && !activeInHierarchy) return;
      res.AddRange(GetComponents<T>());
      foreach (Transform ch in m_Transform.children) ch.gameObject.CollectInChildren(res, includeInactive);
    }

    public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
    /// <summary>Calls the method by name on every MonoBehaviour of this active object, enabled or not.</summary>
    public void SendMessage(string methodName, object value, SendMessageOptions options) {
      if (!activeInHierarchy) return;
      bool any = false;
      foreach (Component c in components.ToArray()) {
        if (c is MonoBehaviour mb && !mb.m_Destroyed) any |= mb.CallMessage(methodName, value);
      }
      if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
    }

    /// <summary>The active object of that name, or null.</summary>
    public static GameObject Find(string name) {
      // The name is compared whole, so a name containing slashes is not taken as a hierarchy path,
      // unlike Unity's GameObject.Find.
      foreach (GameObject go in EngineHost.objects) {
        if (go.activeInHierarchy && go.name == name) return go;
      }
      return null;
    }
  }
}
