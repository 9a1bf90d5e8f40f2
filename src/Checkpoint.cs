/*
 * An interactable checkpoint keyed by its GameObject name, which must match a Name in
 * CheckpointMgr's data and the save keys. It listens while the head, or the ball when it is not
 * independent, is inside the trigger. The Action3 button then discovers the checkpoint on first
 * use and opens the teleport map on later uses.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {

    public int logNumber;
    public bool isMajor;
    private bool discovered;
    private bool listening;

	void Start () {
        // Persisted under the key name + "_discovered".
        this.discovered = SaveMgr.Instance.GetBool(name + "_discovered", false);
	}
	
	void Update () {
        if (listening && InControl.InputManager.ActiveDevice.Action3.WasPressed && PlayerMgr.Instance.CanAct()) {
            if (!discovered) {
                SaveMgr.Instance.SetBool(name + "_discovered", true);
                discovered = true;
                // Also flags CheckpointMgr's shared entry, since warps check that entry rather
                // than this field.
                CheckpointMgr.Instance.GetCheckpoint(name).discovered = true;
                PageManager.Instance.CollectLog(logNumber);
                HUDMgr.Instance.OpenMenuToLog(logNumber);
                CheckpointMgr.Instance.SetLastTouched(this.name);
            } else {
                HUDMgr.Instance.OpenTeleportMap();
            }
        }
        // The G key warps to forest_checkpoint from the tutorial scene and to tutorial_checkpoint
        // from any other scene; the warp only proceeds if the target is discovered.
        if (listening && Input.GetKeyDown(KeyCode.G) && PlayerMgr.Instance.CanAct()) {
            string scene = SceneMgr.Instance.GetCurrentScene().sceneName == "tutorial" ? "forest_checkpoint" : "tutorial_checkpoint";
            CheckpointMgr.Instance.WarpToCheckpoint(scene);
        }
	}

    void OnTriggerEnter2D(Collider2D other) {
        if ( other.tag == "Brain" || (other.tag == "Ball" && !Ball.Instance.IsIndependent())) {
            listening = true;
            PlayerMgr.Instance.ShowIcon(true);
            // Entering an already discovered checkpoint makes it the last touched one without a
            // button press.
            if (discovered) {
                CheckpointMgr.Instance.SetLastTouched(this.name);
            }
        }
    }

    void OnTriggerExit2D(Collider2D other) {
        if ( other.tag == "Brain" || (other.tag == "Ball" && !Ball.Instance.IsIndependent())) {
            listening = false;
            PlayerMgr.Instance.ShowIcon(false);
        }
    }

}
