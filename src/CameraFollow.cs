/*
 * Eases the camera toward its target, raised one unit and clamped to followBounds, moving 10% of
 * the remaining gap each physics step; a 10-unit gap closes by 1, then 0.9, and so on.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {

	public Transform target;
    public Bounds followBounds;

    void FixedUpdate()
    {
        transform.position += (CalculateLoc() - transform.position) * 0.1f;
    }

    public Vector3 CalculateLoc() {
        if (target == null) {
            // Without a target, the camera rests at the bounds point nearest the origin.
            return followBounds.ClosestPoint(Vector3.zero);
        }

        Vector3 followLoc = target.position;
        followLoc.z = transform.position.z;
        followLoc.y += 1.00f;

        return followBounds.ClosestPoint(followLoc);
    }

    public void SetBounds(Bounds fb, float camZ) {
        followBounds = fb;

        // Moving the bounds centre to the camera's z keeps the clamp from pulling the camera off
        // its depth; the camera then snaps into place with no easing.
        Vector3 center = followBounds.center;
        center.z = camZ;
        followBounds.center = center;

        transform.position = CalculateLoc();
    }
}
