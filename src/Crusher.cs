/*
 * Moves an object down by range from its starting height and back up, waiting pause seconds before
 * each move. Reaching the bottom plays crushSfx once, and the retract sound plays while rising and
 * stops at the top.
 */
using UnityEngine;

public class Crusher : MonoBehaviour {
	public AudioSource	crushSfx;
	public AudioSource	retractSfx;
	public float				speed;
	public float				range;
	public float				pause;
	public bool					descending;

	float							startY;
	float							pauseTimer;


  // Use this for initialization
  void Start () { 
		startY = transform.position.y;
		pauseTimer = 0;
		// This overrides the inspector value, so every crusher starts by going down.
		descending = true;
  }

  // Update is called once per frame
  void Update () {
		if (pauseTimer < pause) {
			pauseTimer += Time.deltaTime;
			return;
		}

		if (descending) {
			// With startY 5 and range 2, the object steps toward 3 at speed units per second.
			// MoveTowards never overshoots, so it lands on 3 and the else branch runs on the next
			// frame.
			if (transform.position.y > startY - range + 0.001f) {
				Vector3 thisPosition = transform.position;
				transform.position = new Vector3(thisPosition.x, Mathf.MoveTowards(thisPosition.y, startY - range,
					speed * Time.deltaTime), thisPosition.z);
			} else {
				crushSfx.PlayOneShot(crushSfx.clip);
				descending = false;
				pauseTimer = 0;
			}
		} else {
			if (transform.position.y < startY) {
				if (!retractSfx.isPlaying) {
					retractSfx.Play();
				}
				Vector3 thisPosition = transform.position;
				transform.position = new Vector3(thisPosition.x, Mathf.MoveTowards(thisPosition.y, startY,
					speed * Time.deltaTime), thisPosition.z);
			} else {
				if (retractSfx.isPlaying) {
					retractSfx.Stop();
				}
				descending = true;
				pauseTimer = 0;
			}
		}
  }
}
