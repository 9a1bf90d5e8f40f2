using UnityEngine;

/// <summary>
/// The ball: its state, whether it moves on its own, and aiming and throwing it
/// </summary>
public class Ball : MonoBehaviour {
    public static Ball Instance;

    /// <summary>
    /// True while the ball moves without the head; the scene sets the start value
    /// </summary>
    public bool independent;

    private BallState state = BallState.Normal;
    private bool aiming;
    private BallController controller;
    private AimController aim;
    private Rigidbody2D body;

    void Awake() {
        Instance = this;
        controller = GetComponent<BallController>();
        aim = GetComponent<AimController>();
        body = GetComponent<Rigidbody2D>();
    }

    void Start() {
        SetIndependent(independent);
    }

    public bool IsAiming() {
        return aiming;
    }

    /// <summary>
    /// Holds the ball still and hands it to the aim controller
    /// </summary>
    public void StartThrow() {
        if (aiming) {
            return;
        }
        aiming = true;
        KinematicBall(true);
        controller.enabled = false;
        aim.enabled = true;
    }

    /// <summary>
    /// Releases the ball along the aim; acts once per aim
    /// </summary>
    public void Throw() {
        if (!aiming) {
            return;
        }
        aiming = false;
        aim.enabled = false;
        controller.enabled = true;
        KinematicBall(false);
        SetIndependent(true);
        controller.Throw(aim.GetThrowAngle());
        PlayerMgr.Instance.ReportAction(PlayerAction.kEndThrow);
    }

    public BallState GetState() {
        return state;
    }

    public void SetState(BallState s) {
        state = s;
    }

    public bool IsIndependent() {
        return independent;
    }

    /// <summary>
    /// BallController drives the ball only while the head rides it; a lone ball just rolls on
    /// </summary>
    public void SetIndependent(bool b) {
        independent = b;
        controller.enabled = !b;
    }

    /// <summary>
    /// Turns physics off (stopping the ball) or back on
    /// </summary>
    public void KinematicBall(bool kinematic) {
        if (kinematic) {
            body.velocity = Vector2.zero;
            body.angularVelocity = 0;
        }
        controller.SetKinematic(kinematic);
    }

    /// <summary>
    /// The aim angle over its range [0.1, PI - 0.1] as 0..1
    /// </summary>
    public float GetNormalizedAiming() {
        return Mathf.Clamp01((aim.GetThrowAngle() - 0.1f) / (Mathf.PI - 0.2f));
    }
}
