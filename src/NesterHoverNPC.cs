/*
 * Loops a hop-and-glide between the start x and xMax further right. It plays the jump animation,
 * pushes up and waits until the rise ends, then cuts gravity to a tenth and drifts sideways until
 * it passes the far end. After that it stops horizontally, restores gravity and waits for a
 * collision. It then mirrors itself and pauses for jumpDelay seconds.
 */
using System.Collections;
using UnityEngine;

public class NesterHoverNPC : MonoBehaviour
{
	private float xMin;

    public Animator animator;

	private Rigidbody2D rb2;

	public float xMax;
	public float jumpDelay = 5.0f;
	public float flySpeed = 5.0f;
	public float jumpForce = 400.0f;
	public float driftForce = 80.0f;
	private bool onGround = false;
	private bool facingRight = true;

	IEnumerator Start()
	{
		xMin = transform.position.x;
		rb2 = GetComponent<Rigidbody2D>();

		// xMax is an offset from the start, turned into an absolute x once.
		float xMaxAdjust = transform.position.x + xMax;

		while (true)
		{
			animator.SetTrigger("jumping");

			yield return new WaitForSeconds(0.4f);

			rb2.AddForce (new Vector2 (0, jumpForce));

			yield return new WaitForFixedUpdate ();

			onGround = false;

			yield return new WaitWhile (() => rb2.velocity.y > 0.05f);

			rb2.gravityScale *= 0.1f;
			rb2.AddForce (new Vector2((facingRight ? 1 : -1) * driftForce, 0));

			yield return new WaitWhile (() => facingRight ? transform.position.x < xMaxAdjust : transform.position.x > xMin);

			rb2.velocity = new Vector2 (0, rb2.velocity.y);
			animator.SetTrigger("land");
			// Undoes the earlier 0.1 factor, so a gravityScale of 1 goes 1 → 0.1 → 1.
			rb2.gravityScale *= 10f;

			yield return new WaitWhile (()=>!onGround);

			Vector3 s = transform.localScale;
			transform.localScale = new Vector3 (-1f * s.x, s.y, s.z);
			facingRight = !facingRight;

			yield return new WaitForSeconds(jumpDelay);
		}
	}

	void OnCollisionEnter2D (Collision2D col)
	{
		onGround = true;
	}

	void OnDrawGizmosSelected()
	{
        Gizmos.color = Color.blue;
		Gizmos.DrawLine(new Vector3(transform.position.x + xMax, transform.position.y + 1), new Vector3(transform.position.x + xMax, transform.position.y - 1));

		if (xMin != 0)
			Gizmos.DrawLine(new Vector3(transform.position.x, transform.position.y + 1), new Vector3(transform.position.x, transform.position.y - 1));
    }
}
