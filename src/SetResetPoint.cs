using System.Collections;
using UnityEngine;

/// <summary>
/// Handles moving the player back to the last checkpoint
/// </summary>
public class SetResetPoint : MonoBehaviour
{
    /// <summary>
    /// The checkpoint the player will be moved to
    /// </summary>
    private Transform lastCheckpoint;

    /// <summary>
    /// Set the last checkpoint
    /// </summary>
    /// <param name="checkpoint"></param>
    public void SetLastCheckpoint(Transform checkpoint)
    {
        lastCheckpoint = checkpoint;
    }

    /// <summary>
    /// Gets the last checkpoint
    /// </summary>
    public Transform GetLastCheckpoint()
    {
        return lastCheckpoint;
    }

    /// <summary>
    /// Teleport the item this is attached to to the last checkpoint
    /// </summary>
    public IEnumerator GoToLastCheckpoint(bool fade)
    {
        if (fade)
        {
            // The fade-out and the wait must finish before the move, so the jump to the checkpoint
            // happens while the screen is covered.
            ScreenFade.Instance.Fade(true, 0.5f);
            yield return new WaitForSeconds(0.5f);
            if (lastCheckpoint != null)
            {
                // With no checkpoint set, the object stays where it is, but its velocity is still
                // cleared below.
                gameObject.transform.position = lastCheckpoint.position;
            }
        
            // Clearing velocity stops momentum from carrying the object away from the checkpoint
            // after the move.
            gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            ScreenFade.Instance.Fade(false, 0.5f);
        }
        else
        {
            if (lastCheckpoint != null)
            {
                gameObject.transform.position = lastCheckpoint.position;
            }
        
            gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        }
    }
}
