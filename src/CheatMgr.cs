/*
 * When allowCheats is off the object switches itself off on its first frame; otherwise Keypad 9
 * collects every page and log through PageManager.
 */
using UnityEngine;

public class CheatMgr : MonoBehaviour {

    public static CheatMgr Instance;

    public bool allowCheats;

	void Awake () {
        Instance = this;
	}

	void Update () {
        if (!allowCheats) {
            gameObject.SetActive(false);
            return;
        }
        if (Input.GetKeyDown(KeyCode.Keypad9)) {
            PageManager.Instance.CollectAllPagesAndLogs();
        }
	}
}
