// Stand-in for the Unity engine's UnityEngine.SceneManagement: scenes are builders registered with EngineHost.
using System;

namespace UnityEngine.SceneManagement {
  public enum LoadSceneMode { Single = 0, Additive = 1 }

  public static class SceneManager {
    /// <summary>Builds the scene at the start of the next frame (also at timeScale 0), beside the open ones.</summary>
    public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) {
      AsyncOperation op = new AsyncOperation();
      op.work = () => EngineHost.LoadScene(sceneName);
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
