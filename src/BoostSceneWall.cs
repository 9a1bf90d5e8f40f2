/*
 * Removes a wall once an object named exactly "boulder" overlaps a trigger built from the wall's
 * box collider, then saves the broken state under the object's name plus "_broken_state" so later
 * loads start the wall inactive. Start must find a BoxCollider2D, or the component removes itself.
 */
using UnityEngine;

public class BoostSceneWall : MonoBehaviour {

  BoxCollider2D   wallCollider;
	BoxCollider2D		breakTrigger;
	bool					broken;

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
		// The trigger keeps the same center and is 10% wider, so a 2-unit wall gets a 2.2-unit
		// trigger.
		breakTrigger.size = new Vector2(wallCollider.size.x * 1.1f, wallCollider.size.y); 
	}
	
	// Update is called once per frame
	void Update () {
	}

  void OnTriggerEnter2D(Collider2D other) {
    checkBreak(other);
  }

  void OnTriggerStay2D(Collider2D other) {
    checkBreak(other);
  }

  void checkBreak(Collider2D other) {
    if (other.gameObject.name == "boulder") {
      gameObject.SetActive(false);
      broken = true;
      AudioMgr.Instance.PlaySfx(Sfx.kWallBreak);
      SaveMgr.Instance.SetBool(name + "_broken_state", true);
    }
  }
}
