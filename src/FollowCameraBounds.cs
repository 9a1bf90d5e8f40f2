/*
 * A following camera zone with a fixed orthographic size. It covers any part of the view that
 * extends past the zone. It also gives CameraMgr a follow area shrunk so the view stays within the
 * zone.
 */
using UnityEngine;

public class FollowCameraBounds : CameraBounds {

    public float cameraSize;

    public override void AdjustCamera(Camera cam, GameObject cover1, GameObject cover2) {
        cam.orthographicSize = this.cameraSize;

        // Example: size 6 over a zone of half-height 5 leaves 1 unit above and below, covered by
        // strips at y = 5.5 and -5.5 in camera space.
        float extraHeight = cam.orthographicSize - camBounds.extents.y;
        if (extraHeight > 0.01) {
            cover1.SetActive(true);
            cover2.SetActive(true);
            cover1.transform.localScale = new Vector3(camBounds.extents.x * 2, extraHeight, 1);
            cover1.transform.localPosition = new Vector3(0, camBounds.extents.y + extraHeight / 2, 1);
            cover2.transform.localScale = new Vector3(camBounds.extents.x * 2, extraHeight, 1);
            cover2.transform.localPosition = new Vector3(0, -camBounds.extents.y - extraHeight / 2, 1);
        } else {
            cover1.SetActive(false);
            cover2.SetActive(false);
        }
        // make sure we are not too big for the bounds
        float extraWidth = cam.orthographicSize * cam.aspect - camBounds.extents.x;
        if (extraWidth > 0.01) {
            cover1.SetActive(true);
            cover2.SetActive(true);
            cover1.transform.localScale = new Vector3(extraWidth, camBounds.extents.y * 2, 1);
            cover1.transform.localPosition = new Vector3(camBounds.extents.x + extraWidth / 2, 0, 1);
            cover2.transform.localScale = new Vector3(extraWidth, camBounds.extents.y * 2, 1);
            cover2.transform.localPosition = new Vector3(-camBounds.extents.x - extraWidth / 2, 0, 1);
        } else if (extraHeight <= 0.01) {
            cover1.SetActive(false);
            cover2.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the zone's half-size minus the view's half-size, clamped at zero so an axis narrower
    /// than the view holds the camera centred. For half-extents 20 by 10, size 5 and aspect 2, the
    /// result is 10 by 5. The area is centred on the zone's transform, not on camBounds.center.
    /// </summary>
    public override Bounds GetFollowBounds(Camera cam) {
        Bounds bounds = new Bounds();
        Vector3 extents = camBounds.extents;
        float camExtentY = cam.orthographicSize;
        float camExtentX = camExtentY * cam.aspect;
        extents.x = Mathf.Max(0, extents.x - camExtentX);
        extents.y = Mathf.Max(0, extents.y - camExtentY);
        bounds.extents = extents;
        bounds.center = transform.position;
        return bounds;
    }
}
