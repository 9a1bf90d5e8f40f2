// Stand-in for the Unity engine's MonoBehaviour, its messages (found by name by reflection) and coroutines with their yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
  public class MonoBehaviour : Behaviour {
    [NonSerialized] internal bool awoken, onState, started;

    static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

    static MethodInfo FindMessage(Type type, string name) {
      if (messages.TryGetValue((type, name), out MethodInfo found)) return found;
      for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
        foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
          if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) { found = m; break; }
        }
      }
      messages[(type, name)] = found;
      return found;
    }

    /// <summary>Calls the message by name (with its parameter if it has one); an IEnumerator result runs as a coroutine.</summary>
    internal bool CallMessage(string name, object arg) {
      MethodInfo m = FindMessage(GetType(), name);
      if (m == null) return false;
      ParameterInfo[] ps = m.GetParameters();
      object[] args = null;
      if (ps.Length == 1) {
        Type pt = ps[0].ParameterType;
        args = new object[] { pt.IsInstanceOfType(arg) ? arg : (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
      }
      object r = null;
      try { r = m.Invoke(this, args); }
      catch (TargetInvocationException e) { EngineHost.Report(e.InnerException ?? e); }
      if (r is IEnumerator routine && gameObject.activeInHierarchy) StartCoroutine(routine);
      return true;
    }

    internal override void Refresh() {
      if (pendingWake || m_Destroyed) return;
      if (!gameObject.activeInHierarchy) {
        EngineHost.StopCoroutines(this, null);
        if (onState) { onState = false; CallMessage("OnDisable", null); }
        return;
      }
      if (!awoken) {
        awoken = true;
        CallMessage("Awake", null);
        if (m_Destroyed || !gameObject.activeInHierarchy) return;
      }
      if (enabled && !onState) { onState = true; CallMessage("OnEnable", null); }
      else if (!enabled && onState) { onState = false; CallMessage("OnDisable", null); }
    }

    internal void DoStart() { started = true; CallMessage("Start", null); }

    /// <summary>
    /// Unity also starts coroutines by method name and offers StopAllCoroutines; neither exists in
    /// this stub.
    /// </summary>
    public Coroutine StartCoroutine(IEnumerator routine) {
      if (routine == null) throw new ArgumentNullException(nameof(routine));
      Coroutine c = new Coroutine(this, routine);
      if (!gameObject.activeInHierarchy) {
        Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
        c.done = true;
        return c;
      }
      EngineHost.coroutines.Add(c);
      EngineHost.Step(c);
      return c;
    }
    /// <summary>
    /// Unity's StopCoroutine also accepts an IEnumerator or a method name; here it takes only a
    /// Coroutine, marks it done and ignores null.
    /// </summary>
    public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
  }

  public class YieldInstruction { }

  /// <summary>A running coroutine; yielding it waits until it ends.</summary>
  public sealed class Coroutine : YieldInstruction {
    internal readonly MonoBehaviour owner;
    internal readonly IEnumerator routine;
    internal object waitFor;
    internal int frameYielded;
    internal double resumeAt;
    internal bool done;
    internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
  }

  /// <summary>Waits the seconds in scaled time (so it never ends at timeScale 0).</summary>
  public sealed class WaitForSeconds : YieldInstruction {
    internal readonly float m_Seconds;
    public WaitForSeconds(float seconds) { m_Seconds = seconds; }
  }
  public sealed class WaitForFixedUpdate : YieldInstruction { }
  public sealed class WaitForEndOfFrame : YieldInstruction { }

  public abstract class CustomYieldInstruction : IEnumerator {
    public abstract bool keepWaiting { get; }
    public object Current { get { return null; } }
    public bool MoveNext() { return keepWaiting; }
    public virtual void Reset() { }
  }
  public sealed class WaitWhile : CustomYieldInstruction {
    readonly Func<bool> m_Predicate;
    public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
    public override bool keepWaiting { get { return m_Predicate(); } }
  }

  /// <summary>A scene load or unload the host runs at the start of the next frame.</summary>
  public class AsyncOperation : YieldInstruction {
    internal Action work;
    /// <summary>
    /// Unity's AsyncOperation also exposes progress, priority, allowSceneActivation and a completed
    /// event; this stub has only isDone.
    /// </summary>
    public bool isDone { get; internal set; }
    internal void Finish() { isDone = true; }
  }
}
