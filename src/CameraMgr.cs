/*
 * Singleton that owns the active camera and the active camera zone. Update calls ChangeCamera,
 * which broadcasts the player to the subscribed zones. A zone containing the player calls
 * SetActiveBounds, which sizes the camera, then either pins it or hands bounds to CameraFollow,
 * and marks the zone in use. ChangeCamera disables this component while a zone is in use, so
 * polling runs only while no zone holds the player. Two covers parented to the camera mask the
 * view outside a zone.
 */
using UnityEngine;
using System.Collections;

public class CameraMgr : MonoBehaviour {

    public delegate void CameraChangeEvent(Transform player);
    public CameraChangeEvent OnCameraChange;

	public static CameraMgr Instance;

    public Camera camera;
    public CameraFollow followCamera;

    public CameraBounds startBounds;
    CameraBounds activeBounds;

    public GameObject cameraCover;
    GameObject cover1, cover2;
    float cameraZ;

    public Transform player;

    FreeParallax parallax;

    /// <summary>
    /// Guards Init, which runs from Start or from an earlier SetCamera call, whichever comes first.
    /// </summary>
    bool init = false;

	void Awake() {
		Instance = this;
	}

    public void Start() {
        Init();
    }

    public void Init() {
        if (init) return;
        init = true;
        activeBounds = startBounds;
        cover1 = Instantiate(cameraCover);
        cover2 = Instantiate(cameraCover);
        cover1.SetActive(false);
        cover2.SetActive(false);
        // The player is the ball transform when PlayerMgr reports onBall, otherwise the head.
        if (PlayerMgr.Instance.onBall) {
            player = PlayerMgr.Instance.ball.transform;
        } else {
            player = PlayerMgr.Instance.brain.transform;
        }
    }

	void Update() {
        ChangeCamera();
	}

    public void SetPlayer(Transform player) {
        this.player = player;
        if (followCamera != null) {
            followCamera.target = player;
        }
        // activeBounds starts at startBounds, so a zone is there before any other is entered.
        activeBounds.SetActiveBounds(player);
    }

    public void SetCamera(Camera cam) {
        // SetCamera can run before Start, and it needs the covers that Init creates.
        Init();
        if (cam.Equals(camera)) {
            return;
        }
        if (camera != null) {
            camera.gameObject.SetActive(false);
        }
        camera = cam;
        camera.gameObject.SetActive(true);
        this.followCamera = cam.GetComponent<CameraFollow>();
        // Parenting the covers makes the local positions set by AdjustCamera relative to this
        // camera.
        cover1.transform.parent = camera.transform;
        cover2.transform.parent = camera.transform;
        // Zone placement and follow bounds reuse this depth, so the camera keeps its z.
        this.cameraZ = camera.transform.position.z;
        if (PlayerMgr.Instance.onBall) {
            followCamera.target = PlayerMgr.Instance.ball.transform;
        } else {
            followCamera.target = PlayerMgr.Instance.brain.transform;
        }
        if (activeBounds != null) {
            // Reapplies the current zone so the new camera gets its size, covers and follow mode.
            SetActiveBounds(activeBounds);
        }
    }

    public void ChangeCamera() {
        // Each zone containing the player calls SetActiveBounds during this call, so activeBounds
        // may change before the check below.
        if (OnCameraChange != null) {
            OnCameraChange(player);
        }

        // When no zone holds the player, Update keeps polling.
        if (!activeBounds.IsInUse()) {
            enabled = true;
        } else {
            enabled = false;
        }

        if (parallax != null) {
            parallax.SetupElements();
        }
    }

    public void SetActiveBounds(CameraBounds b) {
        this.activeBounds = b;

        // adjust the camera size to the level
        float camSize = camera.orthographicSize;
        b.AdjustCamera(camera, cover1, cover2);
        float desiredCamSize = camera.orthographicSize;
        camera.orthographicSize = camSize;

        // Static zones centre the camera on the zone's transform and stop following.
        if (b.GetStatic()) {
            Vector3 pos = b.transform.position;
            pos.z = cameraZ;

            camera.transform.position = pos;
            camera.orthographicSize = desiredCamSize;
            followCamera.enabled = false;
        } else {
            // The size must be set before GetFollowBounds, which shrinks the zone by the camera's
            // half-size.
            camera.orthographicSize = desiredCamSize;

            followCamera.SetBounds(b.GetFollowBounds(camera), cameraZ);
            followCamera.enabled = true;
        }

        b.SetActiveBounds(player);
    }

    /// <summary>
    /// Lerps position and size over 0.6 s of fixed steps; a 0.02 step gives 30 steps, and Lerp
    /// clamps t / totalTime when it passes 1 on the last step. Following stays disabled afterwards.
    /// </summary>
    IEnumerator MoveCameraCoroutine(float oldCamSize, float newCamSize, Vector3 initPos, Vector3 newPos) {
        float t = 0.0f;
        float totalTime = 0.6f;
        followCamera.enabled = false;
        while (t < totalTime) {
            t += Time.fixedDeltaTime;
            camera.transform.position = Vector3.Lerp(initPos, newPos, t / totalTime);
            camera.orthographicSize = Mathf.Lerp(oldCamSize, newCamSize, t / totalTime);
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Like MoveCameraCoroutine, but the end point is recomputed each step from CameraFollow so a
    /// moving target is tracked, and following resumes at the end.
    /// </summary>
    IEnumerator MoveFollowCameraCoroutine(float oldCamSize, float newCamSize, Vector3 initPos) {
        float t = 0.0f;
        float totalTime = 0.6f;
        followCamera.enabled = false;
        while (t < totalTime) {
            t += Time.fixedDeltaTime;
            camera.transform.position = Vector3.Lerp(initPos, followCamera.CalculateLoc(), t / totalTime);
            camera.orthographicSize = Mathf.Lerp(oldCamSize, newCamSize, t / totalTime);
            yield return new WaitForFixedUpdate();
        }
        followCamera.enabled = true;
    }

    public CameraBounds GetActiveBounds() {
        return activeBounds;
    }

    /// <summary>
    /// Stored so ChangeCamera can reset the parallax elements after each zone check.
    /// </summary>
    public void SetParallax(FreeParallax p) {
        this.parallax = p;
        if (p != null) {
            p.SetupElements();
        }
    }

}
