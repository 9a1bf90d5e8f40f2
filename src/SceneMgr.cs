using System.Collections;
using UnityEngine;

/// <summary>
/// Knows the level the player is in, and loads and unloads levels additively
/// </summary>
public class SceneMgr : MonoBehaviour {
    /// <summary>
    /// Singleton instance
    /// </summary>
    public static SceneMgr Instance;

    private Scene currentScene;

    private void Awake() {
        Instance = this;
    }

    public Scene GetCurrentScene() {
        return currentScene;
    }

    public void SetCurrentScene(Scene scene) {
        currentScene = scene;
    }

    /// <summary>
    /// Loads the level next to the open ones and hands back its Scene in loaded.data (null if
    /// the level has none). The wait is frame-based, so it works while Time.timeScale is 0.
    /// </summary>
    public IEnumerator LoadLevelAdditive(string name, DataContainer<Scene> loaded) {
        AsyncOperation op = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(name, UnityEngine.SceneManagement.LoadSceneMode.Additive);
        yield return op;

        foreach (Scene scene in FindObjectsOfType<Scene>()) {
            if (scene.sceneName == name) {
                loaded.data = scene;
                break;
            }
        }
    }

    public void UnloadScene(string name) {
        UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(name);
    }
}
