using UnityEngine;

/// <summary>
/// Tracks the surface under the ball and how long the ball has been off every surface
/// </summary>
public class BallRotation : MonoBehaviour {
    /// <summary>
    /// Seconds since the ball last touched a surface
    /// </summary>
    public float currentTimeInAir;

    /// <summary>
    /// Normal of the surface under the ball (or, while magnetized, of the magnetic surface it clings
    /// to) in the last step with a contact, up before any contact
    /// </summary>
    private Vector3 normal = Vector3.up;

    /// <summary>
    /// Whether a contact of the current physics step has set the normal yet
    /// </summary>
    private bool touchedThisStep;

    /// <summary>
    /// Whether the normal is that of a magnetic surface the magnetized ball clings to
    /// </summary>
    private bool clinging;

    void FixedUpdate() {
        // Runs before the physics step, whose contact messages set it back to 0 on a resting ball.
        currentTimeInAir += Time.fixedDeltaTime;
        touchedThisStep = false;
    }

    void OnCollisionEnter2D(Collision2D collision) {
        Touch(collision);
    }

    void OnCollisionStay2D(Collision2D collision) {
        Touch(collision);
    }

    void Touch(Collision2D collision) {
        // The head is no surface to roll on.
        if (Utl.IsPlayer(collision.gameObject)) {
            return;
        }
        // Of the step's contacts, a magnetic surface wins while the ball is magnetized; else the one
        // whose normal points most upward is the ground under the ball, not a wall beside it.
        bool cling = Ball.Instance.GetState() == BallState.Magnetized
            && (BallController.MAGNETIZED_LAYER_MASK & 1 << collision.gameObject.layer) != 0;
        foreach (ContactPoint2D contact in collision.contacts) {
            if (!touchedThisStep || cling && !clinging || cling == clinging && contact.normal.y > normal.y) {
                normal = contact.normal;
                clinging = cling;
                touchedThisStep = true;
            }
        }
        currentTimeInAir = 0;
    }

    /// <summary>
    /// Angle of the surface in degrees, 0 on flat ground, counter-clockwise positive
    /// </summary>
    public float GetAngle() {
        return Mathf.Atan2(-normal.x, normal.y) * Mathf.Rad2Deg;
    }

    public Vector3 GetNormal() {
        return normal;
    }
}
