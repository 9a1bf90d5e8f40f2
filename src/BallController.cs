using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using InControl;

/// <summary>
/// Controls ball movement
/// </summary>
public class BallController : MonoBehaviour
{
    /// <summary>
    /// Layer mask used when checking for things to magnetize to
    /// </summary>
    public const int MAGNETIZED_LAYER_MASK = 1 << 12;
    /// <summary>
    /// Input layers the ball can collide with
    /// </summary>
    const int COLLISION_LAYER_MASK = 1 | (1 << 8) | (1 << 12);
    /// <summary>
    /// Input axis for horizontal movement (not used)
    /// </summary>
    const string HORIZONTAL = "Horizontal";
    /// <summary>
    /// Name of the power up to enable independed ball movement
    /// </summary>
    const string ON_OFF_BALL = "OnOffBall";
    /// <summary>
    /// Name of the magnet power up
    /// </summary>
    const string MAGNET = "Magnet";
    /// <summary>
    /// Name of the boost power up
    /// </summary>
    const string BOOST = "Boost";
    /// <summary>
    /// Name of the throw power up
    /// </summary>
    const string THROW = "Throw";

    /// <summary>
    /// Speed at which the ball will instantly
    /// change rotation direction
    /// </summary>
    const float INSTANT_TURN_SPEED = 4.5f;

    /// <summary>
    /// Air time limit where the player is considered
    /// 'on the ground'
    /// </summary>
    const float AIR_TIME_THRESHOLD = 0.2f;

    /// <summary>
    /// Distance to look for magnetized objects below
    /// the ball
    /// </summary>
    const float MAGNET_CHECK_RADIUS = 0.6f;

    /// <summary>
    /// Rigidbody of the ball
    /// </summary>
    private Rigidbody2D rigidbody;
    /// <summary>
    /// Collider of the ball
    /// </summary>
    private CircleCollider2D collider;
    /// <summary>
    /// Current rotation, used to rotate
    /// the ball visually
    /// </summary>
    private BallRotation rotation;
    /// <summary>
    /// Accerlation to use while magnetized
    /// </summary>
    private ConstantForce2D magnetForce;
    /// <summary>
    /// Force with which to counteract the magnetic force and keep the ball on 
    /// the goal surface
    /// </summary>
    public float magnetForceStrength = -20;
    /// <summary>
    /// Particle system to show magnetism
    /// </summary>
    public ParticleSystem magnetParticles;
    /// <summary>
    /// Base gravity scale, used to determine throw velocity
    /// and normal gravity state
    /// </summary>
    private float defaultGravity;
    /// <summary>
    /// X direction of movement
    /// </summary>
    private int direction;
    /// <summary>
    /// Acceleration force to apply for horizontal movement
    /// </summary>
    public float accelSpeed = 6.5f;
    /// <summary>
    /// Max speed for horizontal movement
    /// </summary>
    public float maxSpeed = 10;
    /// <summary>
    /// Max speed during boost movement
    /// </summary>
    public float boostSpeed = 12;
    /// <summary>
    /// Time to maintain boost movement
    /// </summary>
    public float boostTime = 0.5f;
    /// <summary>
    /// Cooldown between boosts
    /// </summary>
    public float boostCooldown = 1f;
    /// <summary>
    /// True while boost movement is active
    /// </summary>
    private bool boosting;
    /// <summary>
    /// True when ball can boost
    /// </summary>
    private bool canBoost = true;
    /// <summary>
    /// Acceleration force to apply on throw
    /// </summary>
    public float throwStrength = 200.0f;
    /// <summary>
    /// Time for characters to crumble off ball together
    /// </summary>
    public float offBallTime = 0.25f;
    /// <summary>
    /// Small smoothing value to even out training off
    /// to a stop
    /// </summary>
    private float xSmoothing;
    /// <summary>
    /// Position to check for magnetized objects relative to the
    /// ball's transform
    /// </summary>
    public Vector2 magnetCheck = Vector2.zero;

    /// <summary>
    /// Get rigidbody, collider, and rotation references
    /// </summary>
    private void Start() {
        rigidbody = GetComponent<Rigidbody2D>();
        rotation = GetComponent<BallRotation>();
        collider = GetComponent<CircleCollider2D>();
        magnetForce = GetComponent<ConstantForce2D>();
        // Magnet force starts at zero so the ball is not pulled before it clings.
        magnetForce.force = Vector2.zero;

        // The gravity scale is captured before magnetizing sets it to 0, so SetGravity() can
        // restore it.
        defaultGravity = rigidbody.gravityScale;
        // EmissionModule is a struct but writes to the particle system, so caching it here is
        // enough.
        magnetEmit = magnetParticles.emission;
    }

    /// <summary>
    /// Returns the current rotation of the ball
    /// in degrees
    /// </summary>
    /// <returns></returns>
    public float GetRotation()
    {
        return rotation.GetAngle();
    }

    InputDevice inputDevice;

    ParticleSystem.EmissionModule magnetEmit;
    private void Update()
    {
        inputDevice = InputManager.ActiveDevice;

        //Movement Setup
        Vector2 magnetPos = magnetCheck;
        magnetPos += (Vector2) transform.position;


        // Magnetism
        if(PlayerMgr.Instance.CanAct()) {

            bool hit = Physics2D.OverlapCircle(magnetPos, MAGNET_CHECK_RADIUS, MAGNETIZED_LAYER_MASK);
            // Magnetizing needs a magnetic surface within range, the left bumper held, the
            // power-up enabled, and the ball not already magnetized.
            if(hit && inputDevice.LeftBumper.IsPressed && PowerupManager.Instance.Enabled(MAGNET) && Ball.Instance.GetState() != BallState.Magnetized) {
                Ball.Instance.SetState(BallState.Magnetized);

                SetGravity(0);


                PlayerMgr.Instance.ReportAction(PlayerAction.kMagnetStart);

                if(!magnetParticles.isPlaying) {
                    // Restarting the simulation from zero clears leftover particles before playing
                    // again.
                    magnetParticles.Simulate(0, true, true);
                    magnetEmit.enabled = true;
                    magnetParticles.Play();
                }
                 
            }
            else if(Ball.Instance.GetState() == BallState.Magnetized) {
                // Letting go of the bumper or leaving the surface restores gravity and clears the
                // pull together.
                if(!hit || !inputDevice.LeftBumper.IsPressed) {
                    Debug.Log ("magnet end!");
                    EndMagnet();
                }
            }
        }
        else {
            // While the player cannot act, horizontal speed eases to zero over about 0.25 s and
            // vertical speed is kept.
            rigidbody.velocity = new Vector2(Mathf.SmoothDamp(rigidbody.velocity.x, 0, ref xSmoothing, 0.25f),rigidbody.velocity.y);

            // The magnet lets go as it does when the bumper is released: gravity back, no pull.
            if(Ball.Instance.GetState() == BallState.Magnetized) {
                EndMagnet();
            }
        }

        // Rotation
        float xRotation = rotation.GetAngle() / 180.0f * Mathf.PI;
        float move = inputDevice.Direction.X * accelSpeed * Time.deltaTime;

        float airTime = getAirTime();

        // Up to 0.2 s of air time still counts as grounded, so boosts and full control survive
        // small bumps.
        bool inAir = airTime >= AIR_TIME_THRESHOLD;

		// Move with Magnet
        if(Ball.Instance.GetState() == BallState.Magnetized) {

            UpdateMagnetParticles();

            MoveWithMagnet(rotation.GetNormal(), move);
        }
        else {
            // Detect Boost
            if(PlayerMgr.Instance.CanAct() && !inAir && canBoost && inputDevice.RightBumper.WasPressed && PowerupManager.Instance.Enabled(BOOST)) {
                boosting = true;
                StartCoroutine(BoostingCoroutine());
                StartCoroutine(BoostCooldown());
                PlayerMgr.Instance.ReportAction(PlayerAction.kBoost);
            }

            // Move with Boost
            if(boosting) {
                MoveWithBoost(xRotation);
                // The return skips the speed clamp below, so the boost can go past maxSpeed up to
                // boostSpeed.
                return;
            }
            else if(PlayerMgr.Instance.CanAct()) {
                if(PowerupManager.Instance.Enabled(THROW) && inputDevice.Action4.WasPressed) {
                    PlayerMgr.Instance.ReportAction(PlayerAction.kStartThrow);
                    // The ball is stopped so aiming starts from rest.
                    rigidbody.velocity = Vector2.zero;

                    Ball.Instance.StartThrow();
                    Brain.Instance.StartThrow();
                    return;
                }

                if(inputDevice.Action2.WasPressed) {
                    StartCoroutine(GetOffBall());
                }
            
                // Add Force
                direction = (move == 0) ? 0 : (int)Mathf.Sign(move);

                Vector2 force = new Vector2(Mathf.Cos (xRotation), Mathf.Sin(xRotation)) * move;

                if(inAir) {
                    // In the air, only 5% of the horizontal push applies and there is no vertical
                    // push.
                    force.x *= 0.05f;
                    force.y = 0;
                }
            
                rigidbody.AddForce(force);
            
                // Move to a stop (#FEEL)
                if(Mathf.Sign(rigidbody.velocity.x) != Mathf.Sign(Mathf.Cos(xRotation) * move) && move != 0) {
                    Vector2 velocity = rigidbody.velocity;
                    velocity.x = Mathf.SmoothDamp(velocity.x, 0, ref xSmoothing, Mathf.Abs (velocity.x) / (maxSpeed * 3.0f)) ;
                    rigidbody.velocity = velocity;
                }
            }

            // Clamp Movement Speed
            if(!inAir) {
                Vector2 velocity = rigidbody.velocity;
                velocity.x = Mathf.Clamp(rigidbody.velocity.x, -maxSpeed, maxSpeed);
                rigidbody.velocity = velocity;
            }
        }
    }

    /// <summary>
    /// Lets go of the magnetic surface: gravity back, no pull, particles off
    /// </summary>
    private void EndMagnet() {
        PlayerMgr.Instance.ReportAction(PlayerAction.kMagnetEnd);

        SetGravity();

        magnetForce.force = Vector2.zero;
        Ball.Instance.SetState(BallState.Normal);

        if(magnetParticles.isPlaying) {
            magnetEmit.enabled = false;
            magnetParticles.Stop();
        }
    }

    IEnumerator GetOffBall() {
        float time = 0;
        Vector3 startPos = Brain.Instance.transform.position;

        // The brain drops by MAGNET_CHECK_RADIUS, which is 0.6 units below where it starts.
        Vector3 endPos = new Vector3(Brain.Instance.transform.position.x,
                                      Brain.Instance.transform.position.y - MAGNET_CHECK_RADIUS,
                                      Brain.Instance.transform.position.z);

        PlayerMgr.Instance.ReportAction(PlayerAction.kGetOff);
        
        // Both characters become independent before the animation, so during it the ball no longer
        // collects pages.
        Ball.Instance.SetIndependent(true);
        Brain.Instance.SetIndependent(true);

        while(time < offBallTime) {
            time += Time.deltaTime;

            // Time is clamped by the loop only, so the final frame can step slightly past the end
            // position.
            Brain.Instance.transform.position = Vector3.Lerp(startPos, endPos, time / offBallTime);
            yield return null;
        }

        Brain.Instance.transform.rotation = Quaternion.identity;
        if(Brain.Instance.BrainIsGrounded())
        {
            Brain.Instance.SetState(BrainState.Grounded);
        }
        else
        {
            Brain.Instance.SetState(BrainState.Falling);
        }

        PlayerMgr.Instance.SetBrain(Brain.Instance);
        PlayerMgr.Instance.SetBall(Ball.Instance);
    }

    void OnDrawGizmos() {
        Gizmos.color = Color.red;
        Vector2 magnetPos = magnetCheck;
        magnetPos.x += transform.position.x;
        magnetPos.y += transform.position.y;
        Gizmos.DrawWireSphere(magnetPos, MAGNET_CHECK_RADIUS);
    }

    /// <summary>
    /// Moves the ball with a boosting motion
    /// </summary>
    /// <param name="rotation">Rotation in radians</param>
    private void MoveWithBoost(float rotation) {
        // The push is 3000 per second along the ball's rotation; at 60 fps that is about 50 per
        // frame.
        Vector2 boostForce = new Vector2(Mathf.Cos(rotation), Mathf.Sin(rotation)) * 3000 * Time.deltaTime;
        Debug.Log (Mathf.Sign (inputDevice.Direction.X));
        // A boost started moving left keeps pushing left; without input, it follows the way the
        // brain faces, taken from the sign of its localScale.x.
        if(direction < 0) {
            boostForce *= direction;
        }
        else if(direction == 0) {
            boostForce *= Mathf.Sign (PlayerMgr.Instance.brain.transform.localScale.x);
        }
        rigidbody.AddForce(boostForce);

        Vector2 velocity = rigidbody.velocity;
        // clamp X velocity
        velocity.x = Mathf.Clamp(rigidbody.velocity.x, -boostSpeed, boostSpeed);
        // clamp Y velocity
        velocity.y = Mathf.Clamp(rigidbody.velocity.y, -boostSpeed, boostSpeed);
        
        rigidbody.velocity = velocity;
    }
    
    private void UpdateMagnetParticles() {
        float sign = Mathf.Sign(inputDevice.Direction.X);

        float x = magnetParticles.transform.localRotation.x;

        // Without horizontal input the particles face y = 0; otherwise they are turned toward the
        // input side.
        float y = (inputDevice.Direction.X == 0) ? 0 : (magnetParticles.transform.localRotation.y + 90) * -sign;
        
        float z = magnetParticles.transform.localRotation.z;

        magnetParticles.transform.localRotation = Quaternion.Euler(new Vector3(x, y, z));
    }

    /// <summary>
    /// Moves the ball with a magnetized motion
    /// </summary>
    private void MoveWithMagnet(Vector3 normal, float input) {
        // The tangent is the normal turned 90 degrees clockwise, so the input moves the ball along
        // the surface.
        Vector3 tangent = new Vector3(normal.y, -normal.x);
        tangent *= input;

        // Surface movement
        rigidbody.velocity = (tangent - normal).normalized * 4.0f;

        // Gravity surface
        magnetForce.force = (normal * magnetForceStrength);
    }

    /// <summary>
    /// Controls how long to maintain the 
    /// boost motion
    /// </summary>
    /// <returns></returns>
    private IEnumerator BoostingCoroutine() {
        // Hold boost force for a bit
        float boostTimeRemaining = boostTime;
        // The first check waits a frame, so the launch frame does not end the boost right away.
        yield return new WaitForEndOfFrame();
        while(boostTimeRemaining > 0) {
            boostTimeRemaining -= Time.deltaTime;

            // More than 0.2 s in the air cuts the boost short; the cooldown still runs in full.
            if(getAirTime() > AIR_TIME_THRESHOLD)
            {
                boosting = false;
                yield break;
            }

            yield return new WaitForEndOfFrame();
        }
        boosting = false;
    }

    /// <summary>
    /// Delays the next boost
    /// </summary>
    /// <returns></returns>
    private IEnumerator BoostCooldown() {
        canBoost = false;
        yield return new WaitForSeconds(boostCooldown);
        canBoost = true;
    }

    /// <summary>
    /// Returns the current rigidbody velocity
    /// </summary>
    /// <returns></returns>
    public Vector2 GetVelocity() {
        return rigidbody.velocity;
    }

    /// <summary>
    /// Returns current air time
    /// </summary>
    /// <returns></returns>
    public float getAirTime() {
        return rotation.currentTimeInAir;
    }

    /// <summary>
    /// Apply force to throw the ball in an aimed
    /// direction
    /// </summary>
    /// <param name="angle">Angle in radians to throw</param>
    public void Throw(float angle) {
        Debug.Log(angle);
        rigidbody.AddForce(new Vector2(throwStrength * Mathf.Cos(angle), throwStrength * Mathf.Sin(angle)));
    }

    /// <summary>
    /// Predict the time needed traveling the simulated throw to the point where
    /// the ball would collide with a wall, up to max time given
    /// </summary>
    /// <param name="angle">Angle to simulate in radians</param>
    /// <param name="maxTime">Max time to simulate</param>
    /// <returns></returns>
    public float SimulateThrow(float angle, float maxTime) {
        Vector2 velocity = GetThrowVelocity(angle);

        // Gravity uses the default scale, so the preview stays correct while the ball is
        // magnetized with gravity at 0.
        return Utl.DetermineCollisionTime(transform.position, velocity, Physics2D.gravity.y * defaultGravity, maxTime, 0.05f, collider.radius, COLLISION_LAYER_MASK);
    }

    /// <summary>
    /// Returns the velocity to use when throwing in the given angle
    /// </summary>
    /// <param name="angle">Angle to throw in radians</param>
    /// <returns></returns>
    public Vector2 GetThrowVelocity(float angle) {
        // Force times fixedDeltaTime divided by mass gives the velocity change of one physics
        // step.
        return new Vector2(throwStrength * Mathf.Cos(angle), throwStrength * Mathf.Sin(angle)) / rigidbody.mass * Time.fixedDeltaTime;
    }

    /// <summary>
    /// Returns the ball's gravity scale to the base value
    /// </summary>
    public void SetGravity() {
        rigidbody.gravityScale = defaultGravity;
    }

    /// <summary>
    /// Sets the collider to ignore physics or not.
    /// Should only be done if the ball is disabled to prevent bugs.
    /// </summary>
    /// <param name="kinematic"></param>
    public void SetKinematic(bool kinematic) {
        rigidbody.isKinematic = kinematic;
    }

    /// <summary>
    /// Changes the gravity scale attached to the ball
    /// </summary>
    /// <param name="gravityScale"></param>
    public void SetGravity(float gravityScale) {
        rigidbody.gravityScale = gravityScale;
    }
}
