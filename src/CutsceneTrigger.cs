using System.Collections;

using UnityEngine;


//There are two ways to use

//1. with prefab to create gameobject with animator
//use the prefabObject as the object

//2. without prefab to create gameobect directly from code
//Then create an animator object and specify RuntimeAnimatorCountroller


//The start camera transform must be child of camera
public class CutsceneTrigger : MonoBehaviour {

  public Animator anim;
  public RuntimeAnimatorController animController;
	public Transform camStart;

  public GameObject cutscenePrefab;
  // Set on the first entry: the cutscene plays once, however many colliders enter.
  bool started;

  // Use this for initialization
  void Start () {
    // The serialized animator is frozen at the start. Nothing shown sets its speed back.
    anim.speed = 0;
  }

  // Update is called once per frame
  void Update () {
  }

  void OnTriggerEnter2D() {
		if (started) return;
		started = true;
		if (camStart != null) {
			StartCoroutine(moveCamToStart());
		} else {
			startCutscene();
		}
  }

	IEnumerator moveCamToStart() {
		Camera cam = Camera.main;			
		// Taken once: a start that is a child of the camera moves with it.
		Vector3 start = camStart.position;
		float dist = Vector3.Distance(cam.transform.position, start);
		while (Vector3.Distance(cam.transform.position, start) > 0.01f) {
			// The step is 1/60 of the starting distance on each frame, so the move takes about 60
			// frames whatever the distance.
			cam.transform.position = Vector3.MoveTowards(cam.transform.position, start, dist/60f);
			yield return null;
		}
		startCutscene();	
	}


	void startCutscene() {
		GameObject cutsceneObject;
		if (cutscenePrefab) {
			cutsceneObject = Instantiate(cutscenePrefab);
		} else {
			cutsceneObject = new GameObject("cutscene_object");
			cutsceneObject.transform.position = new Vector3(0,0,0); 
			// Without a prefab, the camera is reparented under a new object at the origin, and its
			// new Animator drives it through animController.
			Camera.main.transform.SetParent(cutsceneObject.transform);

			anim = cutsceneObject.AddComponent<Animator>();
			anim.runtimeAnimatorController = animController;
		}
	}
}
