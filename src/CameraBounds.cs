/*
 * A camera zone that tests the player's position against camBounds in its own local space. It
 * claims itself as CameraMgr's active zone when the player is inside and hands control back
 * through ChangeCamera once the player leaves. A zone not in use switches its GameObject off;
 * CameraMgr reactivates the chosen one through SetActiveBounds.
 */
using UnityEngine;

public class CameraBounds : MonoBehaviour {

    public Bounds camBounds;
    bool inUse;
    Transform player;

    /// <summary>
    /// The base zone has no follow area, leaves the camera as it is and is not static; subclasses
    /// override these.
    /// </summary>
    public virtual Bounds GetFollowBounds(Camera cam) { return new Bounds(); }

    public virtual void AdjustCamera(Camera cam, GameObject cover1, GameObject cover2) { }
    public virtual bool GetStatic() { return false; }

    void Start() {
        if (CameraMgr.Instance != null) {
            CameraMgr.Instance.OnCameraChange += Instance_OnCameraChange;
        }
    }

    void Update() {
        // inUse starts false, so a zone not yet made active turns itself off on its first Update,
        // after Start has subscribed it.
        if (!inUse) {
            gameObject.SetActive(false);
            return;
        }

        if (player == null) {
            return;
        }

        Vector3 local = transform.InverseTransformPoint(player.position);
        // ClosestPoint returns the point unchanged only when it lies inside the box, so inequality
        // means the player has left.
        if (camBounds.ClosestPoint(local) != local) {
            inUse = false;
            CameraMgr.Instance.ChangeCamera();
        }
    }

    public bool IsInUse() {
        return inUse;
    }

    public void SetActiveBounds(Transform player) {
        inUse = true;
        this.player = player;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs for every subscribed zone, since the delegate holds them whatever their GameObject
    /// state. If several zones contain the player, the last one called becomes active.
    /// </summary>
    void Instance_OnCameraChange(Transform player) {
        Vector3 local = transform.InverseTransformPoint(player.position);

        if (camBounds.ClosestPoint(local) == local) {
            CameraMgr.Instance.SetActiveBounds(this);
            Debug.Log("setting active bounds!");
        }
    }

    void OnDestroy() {
        if (CameraMgr.Instance != null) {
            CameraMgr.Instance.OnCameraChange -= Instance_OnCameraChange;
        }

        // A destroyed active zone makes the remaining zones test the player again.
        if (CameraMgr.Instance != null && CameraMgr.Instance.GetActiveBounds() == this) {
            CameraMgr.Instance.ChangeCamera();
        }
    }
}
