/*
 * Each frame it casts a ray along its local down, starting half a unit above this point and
 * reaching up to 5 units. The cast ignores triggers and layers 10, 11 and 14. It keeps the last
 * hit, its normal and a smoothed ground angle in degrees, which the slug reads to tilt itself.
 */
using UnityEngine;

public class SlugSlime : MonoBehaviour
{
    private float angleToGround;
    private Vector3 groundNormal;

    private RaycastHit2D rayHit;

    private void Start()
    {

    }

    private bool grounded;
    private void Update()
    {
        bool queriesHitTriggers = Physics2D.queriesHitTriggers;
        // queriesHitTriggers is a global setting, so it is saved and restored around the cast.
        Physics2D.queriesHitTriggers = false;
        RaycastHit2D hit = Physics2D.Raycast(
            transform.position + (Vector3)(transform.localToWorldMatrix * new Vector3(0, 0.5f)),
            transform.localToWorldMatrix * Vector2.down,
            5f,
            ~(1 << 14 | 1 << 11 | 1 << 10));
        Physics2D.queriesHitTriggers = queriesHitTriggers;

        // A miss keeps the previous hit, normal and angle.
        if (hit)
        {
            rayHit = hit;
            groundNormal = hit.normal;
            Vector3 cross = Vector3.Cross(groundNormal, Vector3.up);
            float angle = Vector2.Angle(groundNormal, Vector2.up);

            // The cross product's z equals the normal's x. Normals leaning toward +x are mapped to
            // 360 − angle, so 30° becomes 330°.
            if (cross.z >= 0)
                angle = 360 - angle;

            if (angle != angleToGround)
            {
                // Eases toward the new angle by 3·deltaTime per frame; LerpAngle takes the short
                // way across 0/360.
                angleToGround = Mathf.LerpAngle(angleToGround, angle, Time.deltaTime * 3);
            }
        }
    }

    public float GetAngle()
    {
        return angleToGround;
    }

    public Vector3 GetNormal()
    {
        return groundNormal;
    }

    public RaycastHit2D GetHit()
    {
        return rayHit;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        if (rayHit)
        {
            Gizmos.DrawSphere(rayHit.point, 0.03f);
        }
    }
}
