// Stand-in for the Unity engine's UnityEngine.SceneManagement: scenes are builders registered with EngineHost.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement {
  public enum LoadSceneMode { Single = 0, Additive = 1 }

  public struct Scene {
    internal readonly EngineHost.SceneRec rec;
    internal Scene(EngineHost.SceneRec rec) { this.rec = rec; }

    public string name { get { return rec == null ? null : rec.name; } }
    public bool isLoaded { get { return rec != null && rec.loaded; } }
    public int handle { get { return rec == null ? 0 : rec.handle; } }
    public bool IsValid() { return rec != null; }
    public GameObject[] GetRootGameObjects() {
      List<GameObject> res = new List<GameObject>();
      foreach (GameObject go in EngineHost.objects) {
        if (!go.m_Destroyed && go.transform.m_Parent is null && go.owner == rec && rec != null) res.Add(go);
      }
      return res.ToArray();
    }
    public static bool operator ==(Scene a, Scene b) { return a.rec == b.rec; }
    public static bool operator !=(Scene a, Scene b) { return a.rec != b.rec; }
    public override bool Equals(object o) { return o is Scene s && s.rec == rec; }
    public override int GetHashCode() { return handle; }
  }

  public static class SceneManager {
    public static int sceneCount { get { return EngineHost.scenes.Count; } }

    /// <summary>Builds the scene at the start of the next frame (also at timeScale 0); Single unloads the others first.</summary>
    public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
    public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) {
      AsyncOperation op = new AsyncOperation();
      op.work = () => {
        if (mode == LoadSceneMode.Single) {
          foreach (EngineHost.SceneRec s in EngineHost.scenes.ToArray()) EngineHost.UnloadScene(s);
        }
        EngineHost.LoadScene(sceneName);
      };
      EngineHost.QueueOp(op);
      return op;
    }

    /// <summary>Destroys what the scene made, at the start of the next frame.</summary>
    public static AsyncOperation UnloadSceneAsync(string sceneName) { return Unload(EngineHost.FindScene(sceneName)); }
    public static AsyncOperation UnloadSceneAsync(Scene scene) { return Unload(scene.rec); }
    static AsyncOperation Unload(EngineHost.SceneRec rec) {
      if (rec == null || !rec.loaded) return null;
      AsyncOperation op = new AsyncOperation();
      op.work = () => EngineHost.UnloadScene(rec);
      EngineHost.QueueOp(op);
      return op;
    }

    public static Scene GetSceneByName(string name) {
      EngineHost.SceneRec rec = EngineHost.FindScene(name);
      return rec == null ? default(Scene) : new Scene(rec);
    }
    public static Scene GetActiveScene() {
      return EngineHost.scenes.Count > 0 ? new Scene(EngineHost.scenes[0]) : default(Scene);
    }
    public static Scene GetSceneAt(int index) { return new Scene(EngineHost.scenes[index]); }
  }
}
