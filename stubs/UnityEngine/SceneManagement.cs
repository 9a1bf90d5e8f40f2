// Stand-in for the Unity engine's UnityEngine.SceneManagement: scenes are builders registered with EngineHost.
using System;

namespace UnityEngine.SceneManagement {
  public enum LoadSceneMode { Single = 0, Additive = 1 }

  public struct Scene {
    internal readonly EngineHost.SceneRec rec;
    internal Scene(EngineHost.SceneRec rec) { this.rec = rec; }

    public int handle { get { return rec == null ? 0 : rec.handle; } }
    public override bool Equals(object o) { return o is Scene s && s.rec == rec; }
    public override int GetHashCode() { return handle; }
  }

  public static class SceneManager {
    /// <summary>Builds the scene at the start of the next frame (also at timeScale 0); Single unloads the others first.</summary>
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
    static AsyncOperation Unload(EngineHost.SceneRec rec) {
      if (rec == null || !rec.loaded) return null;
      AsyncOperation op = new AsyncOperation();
      op.work = () => EngineHost.UnloadScene(rec);
      EngineHost.QueueOp(op);
      return op;
    }
  }
}
