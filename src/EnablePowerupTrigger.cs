/*
 * Unlocks a named powerup the first time the brain, or a ball that is not independent, enters this
 * trigger. It shows the message for messageToken, records the unlock through the powerup manager,
 * plays the collect sound and then removes itself.
 */
using UnityEngine;

public class EnablePowerupTrigger : MonoBehaviour
{
    public string powerupName;
    public string messageToken;

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag=="Brain" || (other.tag == "Ball" && !Ball.Instance.IsIndependent()))
        {
            if(PowerupManager.Instance == null)
            {
                Debug.Log("Make sure you put a Powerup Manager in the main scene");
                return;
            }

            if(!PowerupManager.Instance.Enabled(powerupName))
            {
                HUDMgr.Instance.ShowMessage(TokenMgr.Instance.GetText(messageToken), 7, 3);
                PowerupManager.Instance.EnablePowerup(powerupName);
                AudioMgr.Instance.PlaySfx(Sfx.kPowerupCollected);
                Debug.Log("Enabled Powerup: " + powerupName);

                // Destroy(this) removes only this component, so the GameObject and its collider
                // stay in the scene.
                Destroy(this);
            }
        }
    }
}
