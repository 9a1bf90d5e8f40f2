/*
 * Picks up a collider named "boulder" once it enters this object's trigger and, while the NPC is
 * still, holds it at boulderParent and starts the throw animation. Throw launches it with
 * ThrowForce and starts a cooldown, and ThrowFinished returns to idle. If the NPC starts talking
 * mid-throw, Update drops the boulder instead.
 */
using UnityEngine;
using System.Collections;

public class YetiThrow : MonoBehaviour
{
	private Animator anim;
	private Rigidbody2D boulder;
	/// <summary>
	/// Cleared when the boulder leaves the trigger, but the boulder reference is kept.
	/// </summary>
	private bool canThrow;
	private bool inCooldown;
	private bool throwing;

	public Transform boulderParent;
	public NPC baseNPC;
	public float cooldownTime;
	public Vector2 ThrowForce;

	void Start ()
	{
		anim = GetComponent<Animator>();	
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.name == "boulder")
		{
			boulder = col.GetComponent<Rigidbody2D>();
			canThrow = true;
		}
	}

	void OnTriggerExit2D(Collider2D col)
	{
		if(col.name == "boulder")
		{
			canThrow = false;
		}
	}

	void Update ()
	{
		if(!inCooldown && canThrow && !throwing && baseNPC.GetState() == NPC.NPCState.still)
		{
			// Kinematic so physics cannot move it while it is parented to the holding point.
			boulder.isKinematic = true;
			boulder.transform.SetParent(boulderParent);
			boulder.transform.localPosition = Vector3.zero;
			anim.SetTrigger("throw");
			throwing = true;
		}
		else if(throwing && baseNPC.GetState() == NPC.NPCState.talking)
		{
			boulder.isKinematic = false;
			boulder.transform.parent = null;
			boulder.transform.localScale = new Vector3(1f, 1f, 1f);
			anim.SetTrigger("idle");
			throwing = false;
		}
	}

	public void Throw()
	{
		boulder.isKinematic = false;
		boulder.transform.parent = null;
		boulder.AddForce(ThrowForce);
		boulder.transform.localScale = new Vector3(1f, 1f, 1f);
		// Blocks the next pickup for cooldownTime seconds; throwing stays true until ThrowFinished
		// runs.
		StartCoroutine(ThrowCooldown());
	}

	public void ThrowFinished()
	{
		anim.SetTrigger("idle");
		throwing = false;
	}

	IEnumerator ThrowCooldown()
	{
		inCooldown = true;
		yield return new WaitForSeconds(cooldownTime);
		inCooldown = false;
	}

}
