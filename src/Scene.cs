using UnityEngine;

/// <summary>
/// One per level: its name and its camera
/// </summary>
public class Scene : MonoBehaviour {
    public string sceneName;
    public Camera camera;

    public void SetCurrent() {
        SceneMgr.Instance.SetCurrentScene(this);
    }
}
