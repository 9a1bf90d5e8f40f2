/*
 * A camera zone that also switches scene. CameraBounds.SetActiveBounds activates this object, and
 * if the zone on it is then the active one, the scene's camera and the current scene switch to
 * this scene.
 */
using UnityEngine;

public class SceneTransition : MonoBehaviour {

    public Scene scene;
    CameraBounds bounds;

    void OnEnable() {
        if (bounds == null) {
            bounds = GetComponent<CameraBounds>();
        }
        CameraBounds ab = CameraMgr.Instance.GetActiveBounds();
        if (ab != null && ab.Equals(bounds)) {
            CameraMgr.Instance.SetCamera(scene.camera);
            SceneMgr.Instance.SetCurrentScene(scene);
        }
    }
}
