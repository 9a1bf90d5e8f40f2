/*
 * Adds random idle behaviour to an NPC. Each frame it takes the base state, except during a throw,
 * which holds for three seconds. While not static, a random roll may start walking, turn, throw or
 * stop walking, and the odds creep up while nothing happens.
 */
using System;
using UnityEngine;
using System.Collections;

public class BurrowerNPC : NPC {
	public bool child = false;

	private State state;

	private enum State {
		still = 0, walking, talking, throwing
	}


	protected override Vector3 aboveHeadOffset {
		get {
			return child ? new Vector3 (0, 1.2f) : new Vector3 (0, 0.8f);
		}
	}

	// Update is called once per frame
	public override void Update () {
		// base.Update always sees Static as true, and the saved value is restored before it gates
		// the random behaviour below.
		bool curStatic = Static;
		Static = true;
		base.Update ();
		Static = curStatic;
		if (state != State.throwing)
			state = (State)GetState ();
		if (Static)
			return;
		
		float val = UnityEngine.Random.value;

		switch (state) {
		case State.still:
			// Each outcome takes a band of width switchChance at the top of the roll; with 0.002,
			// above 0.998 walks, above 0.996 turns and above 0.994 throws.
			if (val > (1- switchChance)) {
				startWalking();
			} else if (val > (1-switchChance*2)) {
				changeDirection ();
			} else if (val > (1-switchChance*3)) {
				startThrow ();
			} else if (switchChance < .005f) {
				switchChance += .0001f;
			}
			break;
		case State.walking:
			walk ();
			if (val > (1 - switchChance)) {
				stopWalking ();
			} else if (switchChance < .005f) {
				switchChance += .0001f;
			}
			break;
		default:
			break;
		}
	}

	void startThrow(){
		state = State.throwing;
		animator.SetTrigger ("throwing");
		StartCoroutine (throwing ());
	}

	IEnumerator throwing(){
		yield return new WaitForSeconds (3);
		state = State.still;
	}
}
