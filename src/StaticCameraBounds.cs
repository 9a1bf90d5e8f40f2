/*
 * A static camera zone: CameraMgr centres the camera on it, and AdjustCamera fits the whole zone
 * into the view, covering the leftover band on the other axis.
 */
using UnityEngine;


public class StaticCameraBounds : CameraBounds {

    public override bool GetStatic() {
        return true;
    }

	public override void AdjustCamera(Camera cam, GameObject cover1, GameObject cover2) {
        float viewportHeightBoundsRatio = camBounds.extents.y / cam.orthographicSize;
        float viewportWidthBoundsRatio = camBounds.extents.x / cam.orthographicSize / cam.aspect;
        // The test reduces to extents.x > aspect * extents.y, meaning the zone is wider than the
        // view's shape; the size then becomes extents.x / aspect to fit the width. Example:
        // half-extents 16 by 5 at aspect 16/9 give size 9 and 4-unit covers at y = ±7.
        if (camBounds.extents.x > cam.orthographicSize * cam.aspect * viewportHeightBoundsRatio) {
            cam.orthographicSize = cam.orthographicSize * viewportWidthBoundsRatio;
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
        } else {
            // The size becomes extents.y to fit the height, and any leftover width is covered on
            // both sides.
            cam.orthographicSize = cam.orthographicSize * viewportHeightBoundsRatio;
            float extraWidth = cam.orthographicSize * cam.aspect - camBounds.extents.x;
            if (extraWidth > 0.01) {
                cover1.SetActive(true);
                cover2.SetActive(true);
                cover1.transform.localScale = new Vector3(extraWidth, camBounds.extents.y * 2, 1);
                cover1.transform.localPosition = new Vector3(camBounds.extents.x + extraWidth / 2, 0, 1);
                cover2.transform.localScale = new Vector3(extraWidth, camBounds.extents.y * 2, 1);
                cover2.transform.localPosition = new Vector3(-camBounds.extents.x - extraWidth / 2, 0, 1);
            } else {
                cover1.SetActive(false);
                cover2.SetActive(false);
            }
        }
	}
}
