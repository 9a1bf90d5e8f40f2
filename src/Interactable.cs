/*
 * Lets one interactable at a time hold the player's attention through a static field. While the
 * player stays in a trigger, the nearest interactable takes attention, pressing Action3 calls
 * Interact on the holder, and leaving releases it.
 */
using UnityEngine;
using InControl;

public abstract class Interactable : MonoBehaviour {
  protected static Interactable hasAttention;
  public bool interactable = true;


  protected abstract void Interact();

  public virtual void Update() {
    if (hasAttention == this && interactable && InputManager.ActiveDevice.Action3.WasPressed) {
      this.Interact();
    }
  }

  void OnTriggerStay2D(Collider2D other) {
    if (!interactable) return;
    if (Utl.IsPlayer(other.gameObject)) {
      if (hasAttention == null) {
        this.getAttention();
      } else if (hasAttention != this) {
        // Attention moves only when the player is strictly closer to this object than to the
        // current holder.
        float dist = Vector3.Distance(other.transform.position, this.transform.position);
        float otherDist = Vector3.Distance(other.transform.position, hasAttention.transform.position);
        if (dist < otherDist) {
          this.getAttention();
        }
      }
    }
  }
  protected virtual void OnTriggerExit2D(Collider2D other) {
    // Attention is released only if the player left and this box collider no longer touches the
    // player layer.
    if (Utl.IsPlayer(other.gameObject) && !GetComponent<BoxCollider2D>().IsTouchingLayers(1 << Utl.PLAYER_LAYER)
      && hasAttention == this) {
      hasAttention = null;
      this.loseAttention();
    }
  }

  protected virtual void getAttention() {
    // The previous holder is told it lost attention before the field changes hands.
    if (hasAttention) hasAttention.loseAttention();
    hasAttention = this;
  }
  protected virtual void loseAttention() {}
}
