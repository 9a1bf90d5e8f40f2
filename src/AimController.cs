using UnityEngine;
using InControl;

/// <summary>
/// Allows controlling the aim and throw of the ball
/// </summary>
public class AimController : MonoBehaviour {
    /// <summary>
    /// Brain transform
    /// </summary>
    public Rigidbody2D brain;
    /// <summary>
    /// Center of rotation, updates based on brain transform
    /// when enabled
    /// </summary>
    private Vector3 center;
    /// <summary>
    /// Ball collider
    /// </summary>
    private CircleCollider2D col;
    /// <summary>
    /// Ball rigidbody
    /// </summary>
    private Rigidbody2D rigidbody;
    /// <summary>
    /// Script to control ball movement
    /// </summary>
    private BallController ballController;
    /// <summary>
    /// Mesh generator to show throw trajectory
    /// </summary>
    public KinematicMeshGenerator throwPreview;
    /// <summary>
    /// Current aim angle
    /// </summary>
    private float angle;
    /// <summary>
    /// Distance from aim center to indicator relative to ball
    /// </summary>
    public float ballDist;
    /// <summary>
    /// Speed at which aim angle changes
    /// </summary>
    public float aimSpeed = Mathf.PI;

    /// <summary>
    /// Set up references
    /// </summary>
    private void Awake() {
        col = GetComponent<CircleCollider2D>();
        rigidbody = GetComponent<Rigidbody2D>();
        ballController = GetComponent<BallController>();
    }

    /// <summary>
    /// Set up when the controller is enabled
    /// </summary>
    void OnEnable () {
        // The angle starts at straight up, in radians.
        angle = Mathf.PI / 2;
        SetCenter(brain.transform);
        // The indicator starts at its offset above the center, where Update keeps it, and the
        // preview is drawn from there.
        transform.position = center + (Vector3) (new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * (col.radius + ballDist));
        
        throwPreview.gameObject.SetActive(true);

        // The preview is drawn when aiming starts, because Update only redraws it after the aim
        // changes.
        float distanceTraveled = ballController.SimulateThrow(angle, 2);
        throwPreview.transform.position = transform.position;
        throwPreview.time = distanceTraveled;
        throwPreview.velocity = ballController.GetThrowVelocity(angle);
        throwPreview.UpdateMesh();
        transform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// Disable mesh generator when disabling
    /// </summary>
    private void OnDisable() {
        throwPreview.gameObject.SetActive(false);
    }

    /// <summary>
    /// Set the center of the aiming angle
    /// </summary>
    /// <param name="center"></param>
    public void SetCenter(Transform center) {
        Vector3 position = center.position;
        position.z = 0.0f;
        transform.position = position;
        // The center is flattened to z = 0 too, so the indicator placed from it stays at z = 0.
        this.center = position;
    }

	void Update () {
        SetCenter(brain.transform);

		// Update Brain Rotation + Move
        float aim = -InputManager.ActiveDevice.Direction.X * aimSpeed * Time.deltaTime;

        // The angle stays 0.1 rad away from horizontal on both sides, so the throw always goes at
        // least slightly upward.
        angle = Mathf.Clamp(angle + aim, 0.1f, Mathf.PI - 0.1f);

        Vector2 target = new Vector2(Mathf.Cos (angle), Mathf.Sin(angle));
        // The indicator sits at the collider radius plus ballDist from the brain; with radius 0.5
        // and ballDist 1, that is 1.5 units away.
        target *= col.radius + ballDist;
        transform.position = center + (Vector3) target;

        // The trajectory is recomputed only while the aim input moves.
        if(aim != 0) {
            float distanceTraveled = ballController.SimulateThrow(angle, 2);
            throwPreview.transform.position = transform.position;
            throwPreview.time = distanceTraveled;
            throwPreview.velocity = ballController.GetThrowVelocity(angle);
            throwPreview.UpdateMesh();
        }

        if(InputManager.ActiveDevice.Action4.WasReleased) {
            // The throw fires on release; pressing the button is handled by BallController.
            Ball.Instance.Throw();
            Brain.Instance.Throw();
        }
	}

    /// <summary>
    /// Returns the current aim angle
    /// </summary>
    /// <returns></returns>
    public float GetThrowAngle() {
        return angle;
    }
}
