/*
 * An interactable character that, unless Static, wanders within walkBounds.x of the x where it
 * started and shows a speech bubble when the player interacts with it. Each frame Update draws one
 * random number and compares it with switchChance. That chance grows while a state lasts and every
 * state change resets it to zero, so changes get likelier the longer the NPC idles or walks.
 * Interact starts a coroutine that switches to talking, which pauses the wandering. It spawns a
 * bubble holding GetWords' text, waits for it to finish and then gives control back to the player.
 * Subclasses can override walk, GetWords and aboveHeadOffset.
 */
using System.Collections;
using UnityEngine;

public class NPC : Interactable
{
	private const string INTERACT = "Interact";

    public enum NPCState
    {
        still, walking, talking
    }

    virtual protected Vector3 aboveHeadOffset { get { return new Vector3(0, 1.2f); } }

    private NPCState state;
    protected bool facingRight = true;
    /// <summary>
    /// Chance per frame of a state change; it starts at zero and stays within about 0 to 0.005.
    /// </summary>
    protected float switchChance;
    /// <summary>
    /// Walk limits are measured from this x, captured once in Start.
    /// </summary>
    protected float startX;

    public NPCType npcType;
    public Animator animator;
    public GameObject sprite;

    public bool Static;
    /// <summary>
    /// Only x is used by walking, as a half-width on each side of startX.
    /// </summary>
    public Vector2 walkBounds;
    public float walkSpeed;

    public SpeechBubble speechBubble;
    private SpeechBubble currSpeech;

    virtual public void Start()
    {
        startX = transform.position.x;
    }

    override public void Update()
    {
        base.Update();

        if (Static) return;

        float rand = Random.value;
        switch (state)
        {
            case NPCState.still:
                // With switchChance at 0.005, rand above 0.995 starts a walk, rand in (0.99,
                // 0.995] turns around, and anything lower raises the chance.
                if (rand > 1.0f - switchChance)
                    startWalking();
                else if (rand > 1.0f - switchChance * 2)
                    changeDirection();
                else
                {
					// Grows by 0.0001 per idle frame, so starting from zero it takes about 50
					// frames to reach the cap.
					if (switchChance < 0.005f)
                    	switchChance += .0001f;
                }
                break;
            case NPCState.walking:
                walk();

                if (rand > 1.0f - switchChance)
                    stopWalking();
                else
                {
					if (switchChance < 0.005f)
                    	switchChance += .0001f;
                }
                break;
            case NPCState.talking:
                break;
            default: break;
        }
    }

    override protected void getAttention()
    {
		base.getAttention ();
        PlayerMgr.Instance.ShowIcon(true);
    }

    override protected void loseAttention()
    {
        PlayerMgr.Instance.ShowIcon(false);
    }

    override protected void Interact()
    {
        // Ignores a second interaction while one conversation is still running.
        if (state != NPCState.talking)
			StartCoroutine(interaction());
    }

    private IEnumerator interaction()
    {
        // With no bubble prefab assigned, the conversation ends here before the player is frozen.
        if (!speechBubble)
            yield break;

        PlayerMgr.Instance.ShowIcon(false);
        PlayerMgr.Instance.setCanAct = false;
        Ball.Instance.KinematicBall(true);

        // Must run while the state is still walking so the idle trigger fires. Setting talking
        // first would let stopWalking overwrite it with still.
        stopWalking();
        state = NPCState.talking;

        currSpeech = Instantiate(speechBubble, transform.position + aboveHeadOffset, Quaternion.identity);
        currSpeech.transform.SetParent(transform);
        currSpeech.words = GetWords();
        currSpeech.SetUnderstandable(npcType);

        // Polls once per frame until the bubble reports that every line has been shown.
        while (!currSpeech.isFinished())
            yield return null;

		Destroy (currSpeech.gameObject);

        // The interact icon comes back only if this NPC is still the one holding attention.
        if (hasAttention == this)
            PlayerMgr.Instance.ShowIcon(true);

        PlayerMgr.Instance.setCanAct = true;
        Ball.Instance.KinematicBall(false);
        // Wandering resumes on the next Update.
        state = NPCState.still;
    }

    protected virtual string GetWords()
    {
        // Looks up the dialogue text by the GameObject's name.
        return TokenMgr.Instance.GetText(gameObject.name);
    }

    protected void startWalking()
    {
		// If the NPC is already parked at the edge it faces, it turns first so the walk doesn't
		// stop at once. Exact equality works because walk clamps x to these very expressions.
		if ((facingRight && transform.position.x == startX + walkBounds.x) || (!facingRight && transform.position.x == startX - walkBounds.x))
			changeDirection();

        state = NPCState.walking;

        if (animator)
            animator.SetTrigger("walking");

        switchChance = 0;
    }

    virtual protected void walk()
    {
        if (facingRight)
        {
            Vector3 pos = transform.position + new Vector3(walkSpeed * Time.deltaTime, 0);

            // Example: startX 10 and walkBounds.x 3. A step that would reach 13.05 is set to 13
            // and the NPC goes idle.
            if (pos.x > startX + walkBounds.x)
            {
                pos.x = startX + walkBounds.x;
                stopWalking();
            }

            transform.position = pos;
        }
        else
        {
            Vector3 pos = transform.position - new Vector3(walkSpeed * Time.deltaTime, 0);

            if (pos.x < startX - walkBounds.x)
            {
                pos.x = startX - walkBounds.x;
                stopWalking();
            }

            transform.position = pos;
        }
    }

    protected void stopWalking()
    {
		// Already still, so the idle trigger and the reset are not repeated.
		if (state == NPCState.still)
			return;

        state = NPCState.still;

        if (animator)
            animator.SetTrigger("idle");

        switchChance = 0;
    }

    protected void changeDirection()
    {
        // Only the sprite child is mirrored, by the sign of its x scale; its size is kept.
        Vector3 spriteScale = sprite.transform.localScale;
        facingRight = !facingRight;

        if (facingRight)
        {
            spriteScale.x = Mathf.Abs(spriteScale.x);
            sprite.transform.localScale = spriteScale;
        }
        else
        {
            spriteScale.x = -Mathf.Abs(spriteScale.x);
            sprite.transform.localScale = spriteScale;
        }

        switchChance = 0;
    }

    private void OnDrawGizmosSelected()
    {
        if (Static)
			return;

        BoxCollider2D col = GetComponent<BoxCollider2D>();

        if (col == null)
			return;

        Gizmos.color = Color.blue;
        // walkBounds is a half-size, so the box is drawn doubled around the current position.
        Gizmos.DrawWireCube(transform.position, walkBounds * 2);
    }

	public NPCState GetState()
	{
		return state;
	}
}
