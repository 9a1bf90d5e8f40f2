using UnityEngine;

/// <summary>
/// The head: whether it walks on its own or rides the ball, and its part of the throw.
/// </summary>
public class Brain : MonoBehaviour {
    public static Brain Instance;

    /// <summary>
    /// True while the head walks on its own; the scene sets the start value.
    /// </summary>
    public bool independent;

    private HeadController head;
    private ConnectedBrain connectedBrain;
    private Rigidbody2D body;

    void Awake() {
        Instance = this;
        head = GetComponent<HeadController>();
        connectedBrain = GetComponent<ConnectedBrain>();
        body = GetComponent<Rigidbody2D>();
    }

    void Start() {
        SetIndependent(independent);
    }

    public bool IsIndependent() {
        return independent;
    }

    /// <summary>
    /// Riding lets ConnectedBrain place the head on the ball and holds the head's body still;
    /// the camera follows the ball while riding and the head otherwise.
    /// </summary>
    public void SetIndependent(bool b) {
        independent = b;
        connectedBrain.enabled = !b;
        body.isKinematic = !b;
        if (!b) {
            body.velocity = Vector2.zero;
        }
        PlayerMgr.Instance.SetOnBall(!b);
    }

    public void SetState(BrainState s) {
        head.UpdateState(s);
    }

    public bool BrainIsGrounded() {
        return head.CheckGrounded();
    }

    public ConnectedBrain GetConnectedBrain() {
        return connectedBrain;
    }

    /// <summary>
    /// The ball can be called back when both walk on their own and the ball is not being aimed.
    /// </summary>
    public bool CanRecall() {
        return independent && Ball.Instance.IsIndependent() && !Ball.Instance.IsAiming();
    }

    /// <summary>
    /// The head stands on its own while the ball pivots around it.
    /// </summary>
    public void StartThrow() {
        if (!independent) {
            SetIndependent(true);
            transform.rotation = Quaternion.identity;
            SetState(BrainIsGrounded() ? BrainState.Grounded : BrainState.Falling);
        }
    }

    /// <summary>
    /// The head stays on its own after the ball leaves.
    /// </summary>
    public void Throw() {
        if (!independent) {
            SetIndependent(true);
        }
    }
}
