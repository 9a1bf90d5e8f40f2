/*
 * Moves the player's head as a 2D physics body driven by BrainState values. Update reads the
 * InControl device each frame, turns presses into jump, wall-jump, hover and cancel flags, and
 * handles throwing and getting on the ball. FixedUpdate consumes those flags and sets the velocity
 * for the current state. Collision callbacks switch to Grounded or Wall from contact normals, and
 * coroutines time wall drops, the post-wall-jump hover lock and the move onto the ball.
 */
using System.Collections;

using UnityEngine;

public class HeadController : MonoBehaviour {
  #region CONSTANTS 
  private const float WALL_CHECK_RADIUS           = 0.2f;
  private const float GROUND_CHECK_RADIUS         = 0.32f;
  /// <summary>
  /// A jumping or wall-jumping head turns into Falling once its vertical speed is at or below this.
  /// </summary>
  private const float FALLING_VELOCITY            = -2f; // Heuristic
  private const float MAX_SLOPE_ANGLE             = 80f;
  private const float MAX_WALL_ANGLE              = 100f;
  /// <summary>
  /// This is the delay between first pressing away from a wall and dropping off it.
  /// </summary>
  private const float WALL_JUMP_DELAY             = 0.25f;
  /// <summary>
  /// This is how many seconds after a wall jump hovering becomes allowed; Update takes the
  /// permission away again whenever the head is on a wall.
  /// </summary>
  private const float POST_WALL_JUMP_DELAY        = 0.65f;
  /// <summary>
  /// wallSide is 1 when the contact point lies left of the touched collider's center and -1
  /// otherwise, and a wall jump pushes along the opposite sign.
  /// </summary>
  [HideInInspector]
  public const int LEFT_SIDE                      = 1;
  [HideInInspector]
  public const int RIGHT_SIDE                     = -1;
  // Input constants
  private const string HORIZONTAL                 = "Horizontal";
  private const string JUMP                       = "Jump";
  private const string ON_OFF_BALL                = "OnOffBall";
  private const string THROW                      = "Throw";
  private const string HOVER                      = "Hover";
  // Layer masks
  private const int    IGNORE_PLAYER_MASK         = ~((1 << 14) | (1 << 13) | (1 << 10));
  #endregion

  #region PROPERTIES
  public float        wallSlideSpeed              = -2f;
  public float        terminalVelocity            = -12f;
  public float        moveSpeed                   = 5f;
  public float        jumpHeight                  = 2.75f;
  public float        maxJumpTime                 = 0.4f;
  public float        variableJumpDelay           = 0.03f;
  public float        jumpAccelerationTime        = 0.001f;
  /// <summary>
  /// These are the horizontal and vertical speeds set by a wall jump; the x part is signed away
  /// from wallSide.
  /// </summary>
  public Vector2      wallJump                    = new Vector2(6f, 9f); 
  public Vector2      leftWallCheck               = Vector2.zero;
  public Vector2      rightWallCheck              = Vector2.zero;
  public Vector2      groundCheck                 = Vector2.zero;
  public float        onOffTime                   = 0.25f;
  public Transform    compass;
  public ParticleSystem hoverParticles;
  #endregion

  #region Private Variables 
  private float               wallSide;
  private float               gravity;
  /// <summary>
  /// This is used directly as the vertical velocity while hovering, not added each step.
  /// </summary>
  private float               hoverGravity;
  private float               hoverMovement;
  private float               jumpVelocity;
  private float               ySmoothing;
  private float               groundAngle;
  private Vector2             moveVector;
  private Rigidbody2D         body;
  // Brain
  public BrainState           state;
  public BrainState           previousState;
  /// <summary>
  /// This is set while a trigger tagged Ball overlaps the head, and it gates throwing and getting
  /// on the ball without recall.
  /// </summary>
  private bool                nearBall;

  // Input
  private InControl.InputDevice inputDevice;
  private ParticleSystem.EmissionModule hoverEmit;
  /// <summary>
  /// These requests are raised in Update and consumed in FixedUpdate, so presses read once per
  /// frame are not lost between physics steps.
  /// </summary>
  private bool jump_flag = false;
  private bool wall_jump_flag = false;
  private bool cancel_jump_flag = false;
  public bool post_wall_jump_flag = false;
  private bool hover_flag = false;
  /// <summary>
  /// This keeps WallJumpDelay from being started again on each physics step while the player
  /// presses away from the wall.
  /// </summary>
  private bool wall_drop_flag = false;
  #endregion

  //=============================================================================
  //        Setup functions
  //=============================================================================
  #region Unity methods
  void Start() {
    body            = GetComponent<Rigidbody2D>();
    // An independent brain starts the head falling; otherwise the head starts on the ball and
    // ignores movement input.
    state           = Brain.Instance.IsIndependent() ? BrainState.Falling : BrainState.OnBall;
    // This solves for the gravity that makes a jump peak at jumpHeight after maxJumpTime:
    // -(2*2.75)/0.4^2 = -34.375 with the defaults. That gives a jump speed of 13.75, a hover
    // velocity of about -1.07 and a hover move speed of about 3.33.
    gravity         = -(2f * jumpHeight) / Mathf.Pow (maxJumpTime, 2);
    jumpVelocity    = Mathf.Abs(gravity) * maxJumpTime ;
    hoverGravity    = gravity / 32;
    hoverMovement   = moveSpeed / 1.5f;
    hoverEmit       = hoverParticles.emission;
    // FixedUpdate may run before the first Update stores the device.
    inputDevice     = InControl.InputManager.ActiveDevice;

    // InControl library setup
    InControl.InputManager.OnDeviceAttached += inputDevice => {
      Debug.Log("Attached: " + inputDevice.Name);
    };

    InControl.InputManager.OnDeviceDetached += inputDevice => {
      Debug.Log("Detached: " + inputDevice.Name);
    };

    InControl.InputManager.OnActiveDeviceChanged += inputDevice => {
      Debug.Log("Switched: " + inputDevice.Name);
    };
  }
  #endregion

  #region State Machine Functions
  public BrainState GetState() {
    return state;
  }

  public void UpdateState(BrainState newState) {
    previousState = this.state;
    this.state = newState;
  }

  void CheckFalling() {
    if (body.velocity.y <= FALLING_VELOCITY) {
      UpdateState(BrainState.Falling);
    }
  }

  #endregion

  //=============================================================================
  //        Utility Functions
  //=============================================================================
  #region UTILITY FUNCTIONS

  public bool CheckGrounded() {
    // Any collider on a layer kept by IGNORE_PLAYER_MASK within 0.32 of the offset point counts as
    // ground.
    Vector2 fixedGroundCheck = groundCheck;
    fixedGroundCheck.x += transform.position.x;
    fixedGroundCheck.y += transform.position.y;
    return Physics2D.OverlapCircle(fixedGroundCheck, GROUND_CHECK_RADIUS, IGNORE_PLAYER_MASK);
  }

  bool CheckOnWall() {
    Vector2 fixedLeftWallCheck = leftWallCheck;
    fixedLeftWallCheck.x += transform.position.x;
    fixedLeftWallCheck.y += transform.position.y;

    Vector2 fixedRightWallCheck = rightWallCheck;
    fixedRightWallCheck.x += transform.position.x;
    fixedRightWallCheck.y += transform.position.y;

    return Physics2D.OverlapCircle(fixedLeftWallCheck, WALL_CHECK_RADIUS, IGNORE_PLAYER_MASK) ||
        Physics2D.OverlapCircle(fixedRightWallCheck, WALL_CHECK_RADIUS, IGNORE_PLAYER_MASK);
  }

  void Jump() {
    UpdateState(BrainState.Jumping);
    // With a 0.001 s smooth time, one SmoothDamp call brings the vertical speed almost to
    // jumpVelocity, so the jump starts at once.
    body.velocity = new Vector2 (
        body.velocity.x,
        Mathf.SmoothDamp(body.velocity.y, jumpVelocity, ref ySmoothing, jumpAccelerationTime)
    );
    PlayerMgr.Instance.ReportAction(PlayerAction.kJump);
  }

  void WallJump() {
    UpdateState(BrainState.WallJumping);
    // With wallSide 1 and the defaults, the velocity becomes (-6, 9); horizontal speed is then
    // left alone while the state stays WallJumping.
    body.velocity = new Vector2(-1 * wallSide * wallJump.x, wallJump.y);

    // Needed for bounce logic delay
    StartCoroutine(PostWallJumpDelay(POST_WALL_JUMP_DELAY));
    PlayerMgr.Instance.ReportAction(PlayerAction.kJump);
  }

  void CancelJump() {
    PlayerMgr.Instance.ReportAction(PlayerAction.kHoverEnd);
    if (hoverParticles.isPlaying) {
      hoverEmit.enabled = false;
      hoverParticles.Stop();
    }
    UpdateState(BrainState.Falling);
    // Only upward speed is damped, toward 0 with a 0.03 s smooth time, so releasing jump early
    // shortens the rise while a fall keeps its speed.
    if (body.velocity.y > 0) {
      body.velocity = new Vector2(
          body.velocity.x,
          Mathf.SmoothDamp(body.velocity.y, 0f, ref ySmoothing, variableJumpDelay)
      );
    }
  }

  void Hover() {
    // Vertical speed is zeroed here; FixedUpdate then holds it at hoverGravity while the state is
    // Hovering.
    body.velocity = new Vector2(body.velocity.x, 0f);
    UpdateState(BrainState.Hovering);

    PlayerMgr.Instance.ReportAction(PlayerAction.kHoverStart);

    if (!hoverParticles.isPlaying) {
      hoverParticles.Simulate(0f, true, true);
      hoverEmit.enabled = true;
      hoverParticles.Play();
    }
  }

  void MoveAlongGround(float movementDist, float slopeAngle) {
    // Splits the requested speed along the slope. When moving, height cancels out, so the vertical
    // speed is the old speed plus one gravity step; standing still sets both parts to 0. For
    // groundAngle 330 and speed 5, height is -2.5 and the horizontal speed is about 4.33.
    float height = Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * movementDist;
    float gravityVector = body.velocity.y - height;
    if (movementDist != 0f) {
      gravityVector += gravity * Time.deltaTime;
    } else {
      gravityVector = 0f;
    }
    float distance = Mathf.Cos(slopeAngle * Mathf.Deg2Rad) * movementDist;
    body.velocity = new Vector2 ( distance, height + gravityVector);
  }

  public Vector2 GetVelocity() {
    return body.velocity;
  }

  public bool GetGrounded() {
    return CheckGrounded();
  }

  // For animator use
  public bool GetIsOnWall() {
    return state == BrainState.Wall;
  }

  public bool GetIsOnBall() {
    return state == BrainState.OnBall;
  }

  public float GetWallSide() {
    return wallSide;
  }
  #endregion

  #region Coroutines
  /// <summary>
  /// movement is the input from when the drop began, and the drop uses it even if the input has
  /// changed since.
  /// </summary>
  IEnumerator WallJumpDelay(float time, float movement) {
    yield return new WaitForSeconds(time);
    wall_drop_flag = false;
    // A wall jump or a landing during the delay has already taken the head off the wall.
    if (state == BrainState.Wall) {
      UpdateState(BrainState.Falling);
      body.velocity = new Vector2(movement * moveSpeed, body.velocity.y + gravity * Time.deltaTime);
    }
  }

  IEnumerator PostWallJumpDelay(float time) {
    yield return new WaitForSeconds(time);
    post_wall_jump_flag = true;
  }
  #endregion

  //=============================================================================
  //        Unity Updates
  //=============================================================================
  #region UNITY UPDATE METHODS
  void FixedUpdate() {
    if (Ball.Instance.IsAiming()) {
      // Active gravity but freeze horizontal movement
      body.velocity = new Vector2(0, body.velocity.y + gravity * Time.deltaTime);
      return;
    }

    if (state == BrainState.OnBall) {
      return;
    }

    // Input is taken from the device that Start or Update stored. When the player cannot act,
    // movement is 0.
    float movement = PlayerMgr.Instance.CanAct() ?
      inputDevice.Direction.X :
      0;

    // Jump runs before WallJump, and both run before hover and cancel, so a hover or cancel in the
    // same step sees the new state.
    if (jump_flag) {
      Jump();
      jump_flag = false;
    }

    if (wall_jump_flag) {
      WallJump();
      wall_jump_flag = false;
    }

    // This can come from falling or wall jumping
    if (hover_flag) {
      // Hover fires when neither state is WallJumping, or once a wall jump has turned into Falling
      // after the 0.65 s delay. During WallJumping itself previousState is Wall, so both tests
      // fail and the flag waits.
      if ( // Can only upgrade from a wall jump, not a wall fall
          (previousState == BrainState.WallJumping && post_wall_jump_flag) ||
          (previousState != BrainState.WallJumping && state != BrainState.WallJumping)) {
        Hover();
        hover_flag = false;
      }
    } else if (cancel_jump_flag && state != BrainState.WallJumping) {
      // If you are in the middle of a wall jump, cancelling it will hard-nerf all momentum
      CancelJump();
      cancel_jump_flag = false;
    }

    // Wall jumps keep their horizontal speed; only gravity is applied.
    if (state == BrainState.WallJumping) {
      // Conditions for normal airbourne movement
      body.velocity = new Vector2(
          body.velocity.x,
          body.velocity.y + gravity * Time.deltaTime);
    } else if (state == BrainState.Hovering) {
      body.velocity = new Vector2(
          movement * hoverMovement,
          hoverGravity);
    } else if (state == BrainState.Jumping &&
        CheckOnWall() && movement == GetWallSide()
    ) {
      // A rising head attaches only when the input equals wallSide exactly, so an analog 0.9 never
      // attaches and a keyboard's full 1 does.
      UpdateState(BrainState.Wall);
    } else if (state == BrainState.Wall) {
      // Cases for being on a wall
      if (CheckOnWall()) {
        if (body.velocity.y > 0) {
          body.velocity = new Vector2( 0,
              body.velocity.y + gravity * Time.deltaTime);
        } else if (Mathf.Approximately(movement, 0f)) {
          body.velocity = new Vector2(0, wallSlideSpeed);
        } else if (Mathf.Sign(movement) == GetWallSide() * -1) {
          // Pressing away from the wall drops off after a delay, started once while it runs.
          if (!wall_drop_flag) {
            wall_drop_flag = true;
            StartCoroutine(WallJumpDelay(WALL_JUMP_DELAY, movement));
          }
        } else if (Mathf.Sign(movement) == GetWallSide()) {
          body.velocity = new Vector2(0, 0);
        }
      } else {
        if (body.velocity.y > 0) {
          UpdateState(BrainState.Jumping);
        } else {
          UpdateState(BrainState.Falling);
        }
      }
    } else if (state == BrainState.Grounded && CheckGrounded()) {
      // Grounded holds only while the ground circle still overlaps something; otherwise the air
      // branch below applies.
      MoveAlongGround(movement * moveSpeed, groundAngle);
    } else {
      // Cases for Falling and Jumping
      body.velocity = new Vector2( movement * moveSpeed,
          body.velocity.y + gravity * Time.deltaTime);
    }

    Vector2 velocity = body.velocity;
    velocity.y = Mathf.Clamp(body.velocity.y, terminalVelocity, MAX_WALL_ANGLE);
    body.velocity = velocity;
  }

  void Update() {
    // The device is refreshed every frame, so a newly active device takes over at once;
    // FixedUpdate uses the last one stored.
    inputDevice = InControl.InputManager.ActiveDevice;
    // Any state other than Hovering ends the effect and reports kHoverEnd, so landing or touching
    // a wall stops it without CancelJump.
    if (state != BrainState.Hovering && hoverParticles.isPlaying) {
      hoverEmit.enabled = false;
      hoverParticles.Stop();

      PlayerMgr.Instance.ReportAction(PlayerAction.kHoverEnd);
    }

    if (state == BrainState.OnBall) {
      return;
    }

    // Touching a wall takes away the hover permission until the next wall jump's delay ends.
    if (state == BrainState.Wall) {
      post_wall_jump_flag = false;
    }

    // A hover still pending on landing is dropped, so it does not fire on the ground.
    if (state == BrainState.Grounded) {
      hover_flag = false;
    }

    if (state == BrainState.Jumping || state == BrainState.WallJumping) {
      CheckFalling();
    }

    // Inputs
    if (PlayerMgr.Instance.CanAct()) {
      // Throw
      if (PlayerMgr.Instance.CanAct()
          && PowerupManager.Instance.Enabled(THROW) 
          // Remember that check grounded should really be not on the ball
          && nearBall && state == BrainState.Grounded
          && inputDevice.Action4.WasPressed) {
        // Throwing needs the THROW powerup, nearBall, Grounded and a fresh press of Action4, and
        // releasing Action4 while aiming throws.
        PlayerMgr.Instance.ReportAction(PlayerAction.kStartThrow);
        Ball.Instance.StartThrow();
        Brain.Instance.StartThrow();
      } else if (PlayerMgr.Instance.CanAct()
          && Ball.Instance.IsAiming() && inputDevice.Action4.WasReleased) {
        Ball.Instance.Throw();
      }

      // Jumping
      if (inputDevice.Action1.WasPressed && state == BrainState.Grounded
          && !Ball.Instance.IsAiming()) {
        jump_flag = true;
      }

      // Wall Jumping
      if (inputDevice.Action1.WasPressed && state == BrainState.Wall) {
        wall_jump_flag = true;
      }

      // Cancel jump
      if (inputDevice.Action1.WasReleased) {
        if (state == BrainState.Jumping || state == BrainState.Hovering) {
          cancel_jump_flag = true;
        }
      }

      // A press while Falling or WallJumping queues a hover, but only if the HOVER powerup is
      // enabled.
      if (inputDevice.Action1.WasPressed) {
        if (state == BrainState.Falling || state == BrainState.WallJumping) {
          if (PowerupManager.Instance.Enabled(HOVER)) {
            hover_flag = true;
          }
        }
      }

      // On Off ball
      if (inputDevice.Action2.WasPressed && !Ball.Instance.IsAiming()) {
        if (nearBall) {
          StartCoroutine(GetOnBall());
        } else if (Brain.Instance.CanRecall() 
            && PowerupManager.Instance.Enabled(THROW)) {
          // Recall moves the ball onto the head, with KinematicBall switched on around the move,
          // and then runs the same get-on motion.
          Ball.Instance.KinematicBall(true);
          Ball.Instance.transform.position = transform.position;
          Ball.Instance.KinematicBall(false);
          StartCoroutine(GetOnBall());
        }
      }
    }
  }

  /// <summary>
  /// The state is set to OnBall first, so both update methods stop driving the head while it moves.
  /// </summary>
  IEnumerator GetOnBall() {
    UpdateState(BrainState.OnBall);
    float t = 0f;
    Vector3 startPos = transform.position;
    PlayerMgr.Instance.ReportAction(PlayerAction.kGetOn);

    while (t < onOffTime) {
      t += Time.deltaTime;
      // The target is read each frame, so the head follows a moving brain; t / onOffTime passes 1
      // on the last frame and Lerp clamps it.
      transform.position = Vector3.Lerp(startPos,
          Brain.Instance.GetConnectedBrain().GetBrainConnectedPos(), t / onOffTime);
      yield return null;
    }

    Ball.Instance.SetIndependent(false);
    Brain.Instance.SetIndependent(false);

    Brain.Instance.transform.rotation = Quaternion.identity;
    UpdateState(BrainState.OnBall);
  }

  void OnDrawGizmos() {
    Gizmos.color = Color.red;
    Vector2[] checks = new Vector2[] { rightWallCheck, leftWallCheck };

    foreach (Vector2 check in checks) {
      Vector2 fixedCheck = check;
      fixedCheck.x += transform.position.x;
      fixedCheck.y += transform.position.y;
      Gizmos.DrawWireSphere(fixedCheck, WALL_CHECK_RADIUS);
    }

    Vector2 fixedGroundCheck = groundCheck;
    fixedGroundCheck.x += transform.position.x;
    fixedGroundCheck.y += transform.position.y;
    Gizmos.DrawWireSphere(fixedGroundCheck, GROUND_CHECK_RADIUS);
  }

  void OnCollisionEnter2D(Collision2D collision) {
    // Unity sends collision messages to disabled components too, so this check keeps a disabled
    // controller from changing state.
    if (collision.gameObject.tag == "Ball" || !enabled) {
      return;
    }

    // Using cross product to figure out if the clockwise or counter clockwise
    // angle is the ground angle
    float angle = Vector2.Angle(collision.contacts[0].normal, Vector2.up);
    // The cross product's z equals the normal's x, so a normal leaning 30° right of up gives 360 -
    // 30 = 330.
    Vector3 cross = Vector3.Cross(collision.contacts[0].normal,
        Vector3.up);

    // Contacts within 80° of up count as ground; contacts up to 100° count as a wall unless the
    // head is already Grounded or OnBall.
    if (Mathf.Abs(angle) <= MAX_SLOPE_ANGLE && state != BrainState.OnBall) {
      if (cross.z > 0)
        groundAngle = 360 - angle;
      else
        groundAngle = angle;
      UpdateState(BrainState.Grounded);
    } else if (state != BrainState.Grounded && state != BrainState.OnBall
        && Mathf.Abs(angle) <= MAX_WALL_ANGLE) {
      UpdateState(BrainState.Wall);
      // Determine what side the wall is on based on where it collides
      if (collision.contacts[0].point.x < collision.collider.bounds.center.x) {
        wallSide = LEFT_SIDE;
      } else {
        wallSide = RIGHT_SIDE;
      }
    }
  }

  void OnCollisionStay2D(Collision2D collision) {
    OnCollisionEnter2D(collision);
  }

  void OnCollisionExit2D(Collision2D collision) {
    // Only an independent brain falls off the ground here, and only once the ground circle is
    // clear.
    if (state == BrainState.Grounded && !CheckGrounded() &&
        Brain.Instance.IsIndependent()) {
      UpdateState(BrainState.Falling);
      groundAngle = 0f;
    }
  }

  void OnTriggerEnter2D(Collider2D collision) {
    if (collision.gameObject.tag == "Ball") {
      nearBall = true; 
    }
  }

  void OnTriggerStay2D(Collider2D collision) {
    if (collision.gameObject.tag == "Ball") {
      nearBall = true; 
    }
  }

  void OnTriggerExit2D(Collider2D collision) {
    if (collision.gameObject.tag == "Ball") {
      nearBall = false; 
    }
  }
  #endregion
}
