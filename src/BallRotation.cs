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
    /// Normal of the last surface touched, up before any contact
    /// </summary>
    private Vector3 normal = Vector3.up;

    void FixedUpdate() {
        // Runs before the physics step, whose contact messages set it back to 0 on a resting ball.
        currentTimeInAir += Time.fixedDeltaTime;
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
        normal = collision.contacts[0].normal;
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
