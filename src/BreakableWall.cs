/*
 * Removes a wall when a collider tagged "Ball" overlaps its trigger within about a second of a
 * boost reported through PlayerMgr, and saves that under name plus "_broken_state". Start reads
 * the save, builds the trigger and subscribes, Update closes the boost window, and breaking
 * unsubscribes.
 */
using UnityEngine;

public class BreakableWall : MonoBehaviour {

  BoxCollider2D   wallCollider;
  BoxCollider2D		breakTrigger;
  bool						playerBoosting;
  float						playerBoostTimer;
  bool          broken;

  // Use this for initialization
  void Start () {
    broken = SaveMgr.Instance.GetBool(name + "_broken_state", false);
    if (broken) {
      gameObject.SetActive(false);
    }

    wallCollider = GetComponent<BoxCollider2D>();
    if (wallCollider == null) {
      Debug.Log("Breakable walls need a box collider on them");
      Destroy(this);
      return;
    }

    breakTrigger = gameObject.AddComponent<BoxCollider2D>();
    breakTrigger.isTrigger = true;
    breakTrigger.offset = wallCollider.offset;
    // The trigger is 10% wider around the same center, so a ball stopped by the solid collider
    // still overlaps it; a width of 2 gives 2.2.
    breakTrigger.size = new Vector2(wallCollider.size.x * 1.1f, wallCollider.size.y); 

    PlayerMgr.Instance.OnPlayerAction += onPlayerAction;
  }

  // Update is called once per frame
  void Update () {
    if (playerBoosting) {
      playerBoostTimer += Time.deltaTime;
      // Each boost resets the timer to 0, so the window closes just over 1 s after the latest
      // boost.
      if (playerBoostTimer > 1f) {
        playerBoosting = false;
      }
    }
  }

  void OnTriggerEnter2D(Collider2D other) {
    checkBreak(other);
  }

  void OnTriggerStay2D(Collider2D other) {
    checkBreak(other);
  }

  void checkBreak(Collider2D other) {
    if (other.tag == "Ball" && playerBoosting) {
      gameObject.SetActive(false);
      PlayerMgr.Instance.OnPlayerAction -= onPlayerAction;
      broken = true;
      AudioMgr.Instance.PlaySfx(Sfx.kWallBreak);
      SaveMgr.Instance.SetBool(name + "_broken_state", true);
    }
  }

  void onPlayerAction(PlayerAction action) {
    if (action == PlayerAction.kBoost) {
      playerBoosting = true;
      playerBoostTimer = 0f;
    }
  }
}
