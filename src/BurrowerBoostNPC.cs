/*
 * Runs a one-shot cutscene when the player enters this trigger. After a delay the NPC plays its
 * pushing animation and walks toward negative x to a stop point, then detaches the boulder and
 * gives it a circle collider, a rigidbody and a horizontal push. The context-menu entry starts the
 * same coroutine without setting started.
 */
using UnityEngine;
using System.Collections;

public class BurrowerBoostNPC : MonoBehaviour {
	private bool started = false;

	public float xStop = 0;
	public float walkSpeed = 5;
	public Animator animator;
	public GameObject boulder;
	public float boulderForce = -200;
	public float WaitBeforeRollTime = 2;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnTriggerEnter2D(Collider2D other){
		if (started)
			return;
		if (Utl.IsPlayer (other.gameObject)) {
			started = true;
			StartCoroutine (boostCutscene ());
		}
	}

	[ContextMenu ("Start Cutscene")]
	void menu(){
		StartCoroutine (boostCutscene ());
	}

	IEnumerator boostCutscene(){
		yield return new WaitForSeconds (WaitBeforeRollTime);
		animator.SetTrigger ("pushing");
		// The stop point is fixed when the walk begins, and the walk goes toward negative x, so an
		// xStop of zero or more ends it at once; x 10 with xStop -3 stops at 7.
		float stopX = transform.position.x + xStop;
		while (transform.position.x > stopX) {
			Vector3 newPos = transform.position - new Vector3 (walkSpeed * Time.deltaTime, 0);
			transform.position = newPos;
			yield return null;
		}

		animator.SetTrigger ("idle");
		boulder.transform.parent = null;
		boulder.AddComponent<CircleCollider2D> ();
		Rigidbody2D rb = boulder.AddComponent<Rigidbody2D> ();
		rb.AddForce (new Vector2 (boulderForce, 0));
	}

	void OnDrawGizmosSelected(){
		Gizmos.color = Color.red;
		Gizmos.DrawLine (new Vector3 (transform.position.x + xStop, transform.position.y + 1), 
			new Vector3 (transform.position.x + xStop, transform.position.y - 1));
	}
}
