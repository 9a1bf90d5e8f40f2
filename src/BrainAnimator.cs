/*
 * Drives the head's Animator and facing from two sources. Player actions arrive through
 * PlayerMgr's OnPlayerAction event and map straight to clips. Update polls the head and ball every
 * frame to pick ground, air, wall or on-ball clips. Both paths go through ChangeState, which acts
 * only when the state changes. After choosing a state, Update scrubs the pivot clip while aiming
 * and flips the head's x scale between -1.7 and 1.7 to face the direction of travel.
 */
using UnityEngine;

public class BrainAnimator : MonoBehaviour
{
    private Animator anim;
    private enum AnimState {
        kIdle,
        kWalking,
        kJumping,
        kFalling,
        kWall,
        kOnBall,
        kBoost,
        kStartThrow,
        kAiming,
        kEndThrow,
        kGetOnBall,
        kGetOffBall,
    };

    public HeadController brain;
    public BallController ball;

    /// <summary>
    /// Last state passed to ChangeState; it starts as kIdle, the enum's first value.
    /// </summary>
    AnimState state;

    bool left;

    void Start ()
    {
        anim = GetComponent<Animator>();
        // Removing first means the handler ends up attached once even if OnEnable already added
        // it.
        PlayerMgr.Instance.OnPlayerAction -= OnPlayerAction;
        PlayerMgr.Instance.OnPlayerAction += OnPlayerAction;
    }

    void OnEnable() {
        // On the first enable PlayerMgr may not exist yet; Start then does the subscription.
        if (PlayerMgr.Instance != null) {
            PlayerMgr.Instance.OnPlayerAction += OnPlayerAction;
        }
    }

    void OnDisable() {
        PlayerMgr.Instance.OnPlayerAction -= OnPlayerAction;
    }

    /// <summary>
    /// Actions not listed here, such as footsteps, leave the state unchanged.
    /// </summary>
    void OnPlayerAction(PlayerAction action) {
        switch (action) {
            case PlayerAction.kBoost:
                ChangeState(AnimState.kBoost);
                break;
            case PlayerAction.kGetOn:
                ChangeState(AnimState.kGetOnBall);
                break;
            case PlayerAction.kGetOff:
                ChangeState(AnimState.kGetOffBall);
                break;
            case PlayerAction.kStartThrow:
                ChangeState(AnimState.kStartThrow);
                break;
            case PlayerAction.kEndThrow:
                ChangeState(AnimState.kEndThrow);
                break;
        }
    }

    void Update() {
        Vector2 brainVelocity = brain.GetVelocity();
        Vector2 ballVelocity = ball.GetVelocity();
        bool isOnWall = brain.GetIsOnWall();
        bool isOnBall = brain.GetIsOnBall();
        // Ground and air states are only driven off the ball and outside aiming; the exit-throw
        // animation holds while the head stands still on the ground.
        if (!brain.GetIsOnBall() && !Ball.Instance.IsAiming() && (state != AnimState.kEndThrow
            || brain.GetState() != BrainState.Grounded || Mathf.Abs(brainVelocity.x) >= 0.01f)) {
            switch (brain.GetState()) {
                case BrainState.Jumping:
                    ChangeState(AnimState.kJumping);
                    break;
                case BrainState.WallJumping:
                    ChangeState(AnimState.kJumping);
                    break;
                case BrainState.Falling:
                    ChangeState(AnimState.kFalling);
                    break;
                case BrainState.Grounded:
                    if (Mathf.Abs(brainVelocity.x) < 0.01f) {
                        ChangeState(AnimState.kIdle);
                    } else {
                        ChangeState(AnimState.kWalking);
                    }
                    break;
                case BrainState.Wall:
                    ChangeState(AnimState.kWall);
                    break;
            }
        } else {
            // On the ball, while aiming, or during the held exit-throw, only ground and air states
            // are replaced by kOnBall; action states such as kBoost or kStartThrow keep playing.
            if (state == AnimState.kJumping ||  state == AnimState.kFalling ||
                state == AnimState.kWalking ||  state == AnimState.kIdle    ||
                state == AnimState.kWall) {
                ChangeState(AnimState.kOnBall);
            }
        }

        // While aiming, the pivot clip is held at the aiming progress, so the pose follows the aim
        // rather than time. The grab clip is left to play, and the flip below can still change the
        // facing set here.
        if (state != AnimState.kStartThrow && Ball.Instance.IsAiming()) {
            Vector3 aimScale = brain.transform.localScale;
            aimScale.x = -1.7f;
            brain.transform.localScale = aimScale;
            anim.Play("MarbleheadPivotBall", 0, Ball.Instance.GetNormalizedAiming());
        }

        // On the ball the ball's speed decides facing, with a 0.5 dead zone; off it the head's
        // speed decides, with 0.01. && binds tighter than ||, so isOnWall only gates the off-ball
        // case. Speeds inside the dead zone keep the last facing.
        Vector3 ls = brain.transform.localScale;
        if ((isOnBall && ballVelocity.x < -0.5f) || (!isOnBall && brainVelocity.x < -0.01f) && isOnWall == false) {
            ls.x = -1.7f;
            brain.transform.localScale = ls;
        } else if ((isOnBall && ballVelocity.x > 0.5f) || (!isOnBall && brainVelocity.x > 0.01f) && isOnWall == false) {
            ls.x = 1.7f;
            brain.transform.localScale = ls;
        }
    }

    void ChangeState(AnimState s) {
        // Repeated requests from Update return here, so clips are not re-issued every frame and
        // the wall facing is set only on entry.
        if (state == s) return;
        AnimState previousState = state;
        state = s;
        switch (state) {
            case AnimState.kIdle:
                anim.Play("MarbleheadIdle");
                break;
            case AnimState.kWalking:
                anim.Play("MarbleheadWalk");
                break;
            case AnimState.kJumping:
                anim.Play("MarbleheadJump");
                break;
            case AnimState.kFalling:
                // Falling straight after a jump keeps the jump clip playing.
                if (previousState != AnimState.kJumping) anim.Play("MarbleheadFall");
                break;
            case AnimState.kWall:
                anim.Play("MarbleheadWallHang");
                // Faces away from the wall: a wall on the left side gives a negative x scale, and
                // any other value gives a positive one.
                if (brain.GetWallSide() == HeadController.LEFT_SIDE)
                {
                    brain.transform.localScale = new Vector3(-1.7f, brain.transform.localScale.y, brain.transform.localScale.z);
                }
                else
                {
                    brain.transform.localScale = new Vector3(1.7f, brain.transform.localScale.y, brain.transform.localScale.z);
                }
                break;
            case AnimState.kOnBall:
                anim.Play("MarbleheadIdleOnBall");
                break;
            case AnimState.kBoost:
                anim.Play("MarbleheadBoost");
                break;
            case AnimState.kGetOnBall:
                anim.Play("MarbleheadHopOnBall");
                break;
            case AnimState.kGetOffBall:
                anim.Play("MarbleheadHopOffBall");
                break;
            case AnimState.kStartThrow:
                anim.Play("MarbleheadGrabBall");
                break;
            case AnimState.kEndThrow:
                anim.Play("MarbleheadExitBall");
                break;
        }
    }

    /// <summary>
    /// Forwards a footstep action to PlayerMgr for anything listening to player actions.
    /// </summary>
    public void TriggerFootstep() {
        PlayerMgr.Instance.ReportAction(PlayerAction.kFootstep);
    }
}
