/*
 * When an object on layer 10 enters, its SetResetPoint component records this transform as its
 * last checkpoint.
 */
using UnityEngine;

public class ResetPoint : MonoBehaviour {

	const int PLAYER_LAYER = 10;

    void OnTriggerEnter2D (Collider2D collider)
    {
		if (collider.gameObject.layer == PLAYER_LAYER) {
			collider.gameObject.GetComponent<SetResetPoint> ().SetLastCheckpoint (this.gameObject.transform);
		}
    }
}
