// Stand-in for the Unity player loop: a plain host that builds scenes, steps frames (life cycle, fixed step, coroutines, destroys), Time and Input.
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
  public static class EngineHost {
    internal sealed class SceneRec { public string name; public bool loaded; }

    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    internal static readonly List<SceneRec> scenes = new List<SceneRec>();
    static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
    static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
    static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();
    static SceneRec building;
    static List<Component> buildPending;
    static double accumulator;
    static string persistentDataPath;
    internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), lastHeld = new HashSet<KeyCode>(), nextHeld = new HashSet<KeyCode>();

    /// <summary>Exceptions thrown by scripts (logged and swallowed, as Unity does).</summary>
    public static readonly List<Exception> Exceptions = new List<Exception>();
    /// <summary>Unscaled seconds per frame (default 0.02 = one fixed step per frame at timeScale 1).</summary>
    public const float FrameTime = 0.02f;
    public static int CurrentFrame { get { return Time.frameCount; } }
    public static string PersistentDataPath {
      get {
        // The folder is a new randomly named one under the system temp directory on each run
        // unless a path is set, unlike Unity's fixed per-product path. The getter also creates the
        // folder on every read.
        if (persistentDataPath == null) persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(persistentDataPath);
        return persistentDataPath;
      }
      set { persistentDataPath = value; }
    }

    /// <summary>Destroys everything and clears scenes, registrations, time, input and physics.</summary>
    public static void Reset() {
      building = null; buildPending = null;
      foreach (GameObject go in objects.ToArray()) if (go.transform.m_Parent is null) DestroyNow(go);
      objects.Clear(); behaviours.Clear(); coroutines.Clear(); scenes.Clear(); builders.Clear();
      destroys.Clear(); pendingOps.Clear(); Exceptions.Clear();
      held.Clear(); lastHeld.Clear(); nextHeld.Clear();
      accumulator = 0;
      Time.ResetClock();
      Physics2D.ResetAll();
      InControl.InputManager.Reset();
    }

    public static void RegisterScene(string name, Action build) { builders[name] = build; }

    /// <summary>Builds the scene now (additively); its scripts wake once the builder returns.</summary>
    public static void LoadScene(string name) {
      // The builder runs synchronously inside this call. Unity's SceneManager.LoadScene finishes
      // loading only in a later frame.
      if (!builders.TryGetValue(name, out Action build)) throw new ArgumentException("No scene registered as '" + name + "'");
      SceneRec rec = new SceneRec { name = name, loaded = true };
      scenes.Add(rec);
      SceneRec outer = building;
      List<Component> outerPending = buildPending, mine = new List<Component>();
      building = rec; buildPending = mine;
      try { build(); } finally { building = outer; buildPending = outerPending; }
      Wake(mine);
    }

    internal static void UnloadScene(SceneRec rec) {
      if (!rec.loaded) return;
      rec.loaded = false;
      scenes.Remove(rec);
      foreach (GameObject go in objects.ToArray()) {
        if (!go.m_Destroyed && go.transform.m_Parent is null && go.owner == rec) DestroyNow(go);
      }
    }

    internal static SceneRec FindScene(string name) {
      foreach (SceneRec s in scenes) if (s.name == name) return s;
      return null;
    }

    internal static void QueueOp(AsyncOperation op) { pendingOps.Add(op); }

    /// <summary>A GameObject that is an asset: in no scene, never woken or updated; Instantiate gives live clones.</summary>
    public static GameObject Prefab(string name) {
      GameObject go = new GameObject(name);
      go.assetRoot = true;
      go.owner = null;
      return go;
    }

    public static void SetKeys(params KeyCode[] keys) { nextHeld = new HashSet<KeyCode>(keys); }

    /// <summary>Sends OnApplicationQuit to every script.</summary>
    public static void Quit() {
      foreach (MonoBehaviour mb in behaviours.ToArray()) if (!mb.m_Destroyed) mb.CallMessage("OnApplicationQuit", null);
    }

    public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

    /// <summary>One frame: input, scene operations, Start, fixed steps, Update, coroutines, LateUpdate, end of frame, destroys.</summary>
    public static void Frame() {
      // Each frame advances exactly FrameTime unscaled seconds, unlike Unity, which measures real
      // elapsed time. Elapsed time therefore does not depend on how fast the host runs.
      Time.BeginFrame(FrameTime);
      lastHeld = held;
      held = new HashSet<KeyCode>(nextHeld);

      foreach (AsyncOperation op in pendingOps.ToArray()) {
        pendingOps.Remove(op);
        try { op.work(); } catch (Exception e) { Report(e); }
        op.Finish();
      }

      RunStarts();
      accumulator += Time.deltaTime;
      float frameDelta = Time.deltaTime;
      while (Time.fixedDeltaTime > 0 && accumulator >= Time.fixedDeltaTime - 1e-7) {
        accumulator -= Time.fixedDeltaTime;
        Time.BeginFixed();
        RunStarts();
        Dispatch("FixedUpdate");
        Physics2D.Simulate(Time.fixedDeltaTime);
        foreach (Coroutine c in coroutines.ToArray()) if (!c.done && c.waitFor is WaitForFixedUpdate) Step(c);
        Time.EndFixed(frameDelta);
      }

      RunStarts();
      Dispatch("Update");
      ResumeCoroutines();
      RunStarts();
      Dispatch("LateUpdate");
      foreach (Coroutine c in coroutines.ToArray()) if (!c.done && c.waitFor is WaitForEndOfFrame) Step(c);
      ProcessDestroys();
      coroutines.RemoveAll(c => c.done);
      behaviours.RemoveAll(b => b.m_Destroyed);
      objects.RemoveAll(g => g.m_Destroyed);
    }

    static void RunStarts() {
      foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.onState && !mb.started && !mb.m_Destroyed) mb.DoStart();
    }

    /// <summary>The project's Script Execution Order setting: a script type's number (default 0); lower runs first.</summary>
    public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();

    static void Dispatch(string message) {
      foreach (MonoBehaviour mb in behaviours.OrderBy(b => ExecutionOrder.TryGetValue(b.GetType(), out int o) ? o : 0).ToArray()) if (mb.onState && mb.started && !mb.m_Destroyed) mb.CallMessage(message, null);
    }

    static void ResumeCoroutines() {
      foreach (Coroutine c in coroutines.ToArray()) {
        if (c.done || c.frameYielded >= Time.frameCount) continue;
        object y = c.waitFor;
        bool go = true;
        if (y is WaitForFixedUpdate || y is WaitForEndOfFrame) go = false;
        else if (y is WaitForSeconds) go = Time.timeAsDouble + 1e-5 >= c.resumeAt;
        else if (y is CustomYieldInstruction cy) {
          try { go = !cy.keepWaiting; } catch (Exception e) { Report(e); c.done = true; go = false; }
        }
        else if (y is AsyncOperation op) go = op.isDone;
        else if (y is Coroutine inner) go = inner.done;
        if (go) Step(c);
      }
    }

    /// <summary>Runs the coroutine to its next yield and records what it waits for.</summary>
    internal static void Step(Coroutine c) {
      if (c.done) return;
      if (c.owner.m_Destroyed) { c.done = true; return; }
      bool more;
      try { more = c.routine.MoveNext(); } catch (Exception e) { Report(e); more = false; }
      if (c.done) return;
      if (!more) {
        c.done = true;
        foreach (Coroutine w in coroutines.ToArray()) if (!w.done && ReferenceEquals(w.waitFor, c)) Step(w);
        return;
      }
      object y = c.routine.Current;
      c.frameYielded = Time.inFixed ? Time.frameCount - 1 : Time.frameCount;
      c.waitFor = null;
      if (y is IEnumerator ie && !(y is CustomYieldInstruction)) y = c.owner.StartCoroutine(ie);
      c.waitFor = y;
      if (y is WaitForSeconds w2) c.resumeAt = Time.timeAsDouble + w2.m_Seconds;
    }

    internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine) {
      foreach (Coroutine c in coroutines) {
        if (ReferenceEquals(c.owner, owner) && (routine == null || ReferenceEquals(c.routine, routine))) c.done = true;
      }
    }

    internal static void Report(Exception e) {
      Exceptions.Add(e);
      Debug.LogException(e);
    }

    internal static void Created(GameObject go) {
      objects.Add(go);
      go.owner = building ?? (scenes.Count > 0 ? scenes[0] : null);
    }

    /// <summary>Wakes freshly attached components now, or when the scene being built is done.</summary>
    internal static void Wake(List<Component> fresh) {
      if (building != null) { buildPending.AddRange(fresh); return; }
      foreach (Component c in fresh) c.pendingWake = false;
      foreach (Component c in fresh) if (!c.m_Destroyed) c.Refresh();
    }

    internal static void ScheduleDestroy(Object obj, float t) {
      destroys.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + t));
    }

    static void ProcessDestroys() {
      bool any = true;
      while (any) {
        any = false;
        foreach (KeyValuePair<Object, double> d in destroys.ToArray()) {
          if (d.Value > Time.timeAsDouble + 1e-6) continue;
          destroys.Remove(d);
          DestroyNow(d.Key);
          any = true;
        }
      }
    }

    /// <summary>Destroys now: OnDisable then OnDestroy (for scripts that woke), then the object is null.</summary>
    internal static void DestroyNow(Object obj) {
      if (obj is null || obj.m_Destroyed) return;
      if (obj is GameObject go) {
        List<GameObject> tree = new List<GameObject>();
        Collect(go, tree);
        foreach (GameObject g in tree) foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour mb) Disable(mb);
        foreach (GameObject g in tree) {
          foreach (Component c in g.components.ToArray()) {
            if (c is MonoBehaviour mb && mb.awoken && !mb.m_Destroyed) mb.CallMessage("OnDestroy", null);
          }
        }
        Transform p = go.transform.m_Parent;
        if (!(p is null)) p.children.Remove(go.transform);
        foreach (GameObject g in tree) {
          g.m_Destroyed = true;
          foreach (Component c in g.components) c.m_Destroyed = true;
        }
      } else if (obj is Component comp) {
        if (comp is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
        if (comp is MonoBehaviour mb) {
          Disable(mb);
          if (mb.awoken) mb.CallMessage("OnDestroy", null);
        }
        comp.m_GameObject.components.Remove(comp);
        comp.m_Destroyed = true;
      } else obj.m_Destroyed = true;
    }

    static void Disable(MonoBehaviour mb) {
      StopCoroutines(mb, null);
      if (mb.onState) { mb.onState = false; mb.CallMessage("OnDisable", null); }
    }

    static void Collect(GameObject go, List<GameObject> list) {
      list.Add(go);
      foreach (Transform ch in go.transform.children) Collect(ch.gameObject, list);
    }
  }

  public static class Time {
    static double m_Time, m_FixedTime, m_Unscaled;
    internal static bool inFixed;
    static float scale = 1f;

    public static float deltaTime { get; private set; }
    public static float unscaledDeltaTime { get; private set; }
    public static float fixedDeltaTime { get; set; } = 0.02f;
    public static float timeScale {
      get { return scale; }
      set { if (value < 0) throw new ArgumentException("Time.timeScale can't be negative"); scale = value; }
    }
    public static int frameCount { get; private set; }
    public static double timeAsDouble { get { return inFixed ? m_FixedTime : m_Time; } }

    internal static void ResetClock() {
      m_Time = m_FixedTime = m_Unscaled = 0;
      deltaTime = unscaledDeltaTime = 0;
      fixedDeltaTime = 0.02f;
      scale = 1f;
      frameCount = 0;
      inFixed = false;
    }
    internal static void BeginFrame(float dt) {
      frameCount++;
      unscaledDeltaTime = dt;
      deltaTime = dt * scale;
      m_Time += deltaTime;
      m_Unscaled += dt;
    }
    internal static void BeginFixed() { inFixed = true; m_FixedTime += fixedDeltaTime; deltaTime = fixedDeltaTime; }
    internal static void EndFixed(float frameDelta) { inFixed = false; deltaTime = frameDelta; }
  }

  public static class Input {
    /// <summary>
    /// Held keys come only from EngineHost.SetKeys and take effect at the next Frame call. No
    /// device is read, unlike Unity.
    /// </summary>
    public static bool GetKey(KeyCode key) { return EngineHost.held.Contains(key); }
    public static bool GetKeyDown(KeyCode key) { return EngineHost.held.Contains(key) && !EngineHost.lastHeld.Contains(key); }
    public static bool GetKeyUp(KeyCode key) { return !EngineHost.held.Contains(key) && EngineHost.lastHeld.Contains(key); }
  }
}
