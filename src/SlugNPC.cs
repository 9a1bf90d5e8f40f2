/*
 * An NPC that crawls over surfaces. While the middle SlugSlime's ray hits within 0.8 units,
 * gravity is swapped for a constant force toward the body's local down. The body then turns to the
 * middle ground angle, and each end segment bends by its own angle minus that one. Otherwise
 * normal gravity returns and the body eases upright. Walking moves along the body's local x so it
 * follows slopes, and it is clamped to startX ± walkBounds.x in both directions.
 */
using UnityEngine;

public class SlugNPC : NPC
{
	public SlugSlime leftSlime;
	public SlugSlime midSlime;
	public SlugSlime rightSlime;

	public GameObject leftSegment;
	public GameObject rightSegment;

	private Rigidbody2D rigidBody;
	private ConstantForce2D constantForce;

    public override void Start()
    {
        base.Start();
        rigidBody = GetComponent<Rigidbody2D>();
        constantForce = GetComponent<ConstantForce2D>();
    }

    /// <summary>
    /// Moves the bubble 0.3 units toward the side the slug faces.
    /// </summary>
    protected override Vector3 aboveHeadOffset { get { return new Vector3(0.3f * angleFactor, 0.85f); } }

	public int angleFactor
	{
		get
		{
			return facingRight ? 1 : -1;
		}
	}

	public override void Update()
	{
		base.Update ();

		RaycastHit2D hit = midSlime.GetHit();

		if (hit.distance < 0.8f)
		{
			rigidBody.gravityScale = 0;
			// Vector2.down becomes a vector with w 0, so only rotation and scale turn it into
			// world space.
			constantForce.force = transform.localToWorldMatrix * Vector2.down;

			float midAngleToGround = midSlime.GetAngle();
			float leftAngleToGround = leftSlime.GetAngle();
			float rightAngleToGround = rightSlime.GetAngle();

			transform.rotation = Quaternion.AngleAxis(midAngleToGround, Vector3.forward);
			// angleFactor mirrors the bend when the slug faces left.
			leftSegment.transform.localRotation = Quaternion.AngleAxis((leftAngleToGround - midAngleToGround) * angleFactor, Vector3.forward);
			rightSegment.transform.localRotation = Quaternion.AngleAxis((rightAngleToGround - midAngleToGround) * angleFactor, Vector3.forward);
		}
		else
		{
			rigidBody.gravityScale = 1f;
			constantForce.force = Vector3.zero;

			// Turns back toward upright by at most 10 degrees per frame.
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.identity, 10f);
			leftSegment.transform.localRotation = Quaternion.identity;
			rightSegment.transform.localRotation = Quaternion.identity;
		}
	}

	override protected void walk ()
	{
		if (facingRight)
		{
			Vector3 pos = transform.position + (Vector3)(transform.localToWorldMatrix * new Vector3(walkSpeed * Time.deltaTime, 0));

			if (pos.x > startX + walkBounds.x)
			{
				pos.x = startX + walkBounds.x;
		        stopWalking();
			}
			else if (pos.x < startX - walkBounds.x)
			{
				pos.x = startX - walkBounds.x;
		        stopWalking();
			}

			transform.position = pos;
		}
		else
		{
			Vector3 pos = transform.position - (Vector3)(transform.localToWorldMatrix * new Vector3(walkSpeed * Time.deltaTime, 0));

			if (pos.x < startX - walkBounds.x)
			{
				pos.x = startX - walkBounds.x;
		        stopWalking();
			}
			else if (pos.x > startX + walkBounds.x)
			{
				pos.x = startX + walkBounds.x;
		        stopWalking();
			}

			transform.position = pos;
		}
	}
}
