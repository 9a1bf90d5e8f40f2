using UnityEngine;

public class DoorTrigger : MonoBehaviour {
  public Door door;

  // Use this for initialization
  void Start () {
  }
  
  // Update is called once per frame
  void Update () {
  }

  /// <summary>
  /// Any collider entering opens the door and any collider leaving closes it, with no tag filter
  /// and no count of overlapping bodies.
  /// </summary>
  void OnTriggerEnter2D(Collider2D target) {
    door.Open();
  }

  void OnTriggerExit2D(Collider2D target) {
    door.Close();
  }
}
