/*
 * When an object on layer 10 enters, its SetResetPoint component starts the return to the last
 * checkpoint. The death sound plays, and onBrain is passed as true, when the ball is not
 * independent or the entering object is the head.
 */
using UnityEngine;

public class ResetTrigger : MonoBehaviour {

	const int PLAYER_LAYER = 10;
    public AudioSource deathSfx;

	void OnTriggerEnter2D (Collider2D collider)
	{
        Debug.Log("Trigger in Reset!");
		if (collider.gameObject.layer == PLAYER_LAYER) {
            
            Debug.Log("Trigger Player in Reset!");
            bool onBrain = !PlayerMgr.Instance.ball.IsIndependent() || collider.gameObject.tag == "Brain";
			if (onBrain) {
                deathSfx.PlayOneShot(deathSfx.clip);
			}
			// The coroutine runs on this component, so it stops if this object is disabled or
			// destroyed.
			StartCoroutine(collider.gameObject.GetComponent<SetResetPoint> ().GoToLastCheckpoint (onBrain));
		}
	}
}
