/*
 * Drives a door through an Animator integer "AnimState": Open sets 1, Close sets 2, and the
 * controller's transitions decide what plays. The four phase methods record the door's state, and
 * the two collider methods switch the BoxCollider2D found in Start. Start must run before any of
 * them.
 */
using UnityEngine;

public class Door : MonoBehaviour {
  private const string ANIM_STATE = "AnimState";
  private const int OPEN_ANIM = 1;
  private const int CLOSE_ANIM = 2;

  enum DoorState {
    CLOSED,
    OPENING,
    OPEN,
    CLOSING
  }

  private Animator animator;
  private Collider2D doorCollider;
  private DoorState state;

  public void Open() {
    animator.SetInteger(ANIM_STATE, OPEN_ANIM);
  }

  public void Close() {
    animator.SetInteger(ANIM_STATE, CLOSE_ANIM);
  }

  // Use this for initialization
  void Start () {
    animator = GetComponent<Animator>();
    doorCollider = GetComponent<BoxCollider2D>();
  }

  void OnDoorOpening() {
    state = DoorState.OPENING;
  }

  void OnDoorOpened() {
    state = DoorState.OPEN;
  }

  void OnDoorClosing() {
    state = DoorState.CLOSING;
  }

  void OnDoorClosed() {
    state = DoorState.CLOSED;
  }

  void EnableDoorCollider() {
    doorCollider.enabled = true;
  }

  void DisableDoorCollider() {
    doorCollider.enabled = false;
  }
  
  // Update is called once per frame
  void Update () {
  }
}
