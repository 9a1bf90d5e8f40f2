/*
 * Keeps the head attached to the ball body at a fixed distance, turning around the body with it.
 * Each LateUpdate, after the body has moved, the head eases toward the body's angle over
 * timeToRotate and is placed along that angle.
 */
using UnityEngine;

public class ConnectedBrain : MonoBehaviour {

    public BallRotation body;
    float bodyDistance;
    float headZ;

    const float IN_AIR_TIME = 0.2f;

    float angle;
    float targetAngle;
    float lastTargetAngle;

    public float timeToRotate = 0.1f;

    float timeSinceAngleChange = 0.0f;

    void Start() {
        headZ = transform.position.z;
        Vector2 bodyPos = body.transform.position;
        Vector2 brainPos = transform.position;
        // Distance is measured in the xy plane at start and kept for the whole run.
        bodyDistance = (bodyPos - brainPos).magnitude;
    }

    public Vector3 GetBrainConnectedPos()
    {
        // After more than 0.2 s in the air, the head returns upright.
        float newAngle = body.currentTimeInAir > IN_AIR_TIME ? 0f : body.GetAngle();

        timeSinceAngleChange += Time.deltaTime;

        // A new target restarts the ease from the current angle, so a change mid-turn doesn't
        // jump.
        if (newAngle != targetAngle) {
            lastTargetAngle = angle;
            targetAngle = newAngle;
            timeSinceAngleChange = 0f;
        }
        // The fraction clamps at 1, so after timeToRotate the head rests on the target; every call
        // advances the timer.
        angle = Mathf.LerpAngle(lastTargetAngle, targetAngle, timeSinceAngleChange / timeToRotate);


        float adjustedAngle = angle * Mathf.Deg2Rad;


        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

        // Adding 90 degrees puts angle 0 straight above the body; with distance 1 and angle 90,
        // the head sits one unit to the left.
        Vector3 result = new Vector3(bodyDistance * Mathf.Cos(adjustedAngle + Mathf.PI / 2),
                                         bodyDistance * Mathf.Sin(adjustedAngle + Mathf.PI / 2))
                         + body.transform.position;
        result.z = headZ;

        return result;
    }

    void LateUpdate()
    {
        transform.position = GetBrainConnectedPos();
    }

}
