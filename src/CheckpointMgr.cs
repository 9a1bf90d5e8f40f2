/*
 * Loads the checkpoint list from an XML text asset, keeps the last touched checkpoint in the save
 * data and moves the player between checkpoints. A warp looks up the entry, fades out and, if the
 * scene differs, loads the target scene additively. It then places the player one unit below the
 * checkpoint object, unloads the old scene, switches camera and scene, and fades back in.
 * Checkpoint components write discovery into these entries, and a warp requires it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// A checkpoint entry read from the XML; discovered is loaded at Awake and set on discovery.
/// </summary>
public class CheckpointData {
    public string name;
    public string scene;
    public bool isMajor;
    public bool discovered;

    public CheckpointData(string name, string scene, bool isMajor, bool discovered) {
        this.name = name;
        this.scene = scene;
        this.isMajor = isMajor;
        this.discovered = discovered;
    }
}

public class CheckpointMgr : MonoBehaviour {

    public static CheckpointMgr Instance;
    public TextAsset checkpointDataFile;
    private List<CheckpointData> checkpoints;
    CheckpointData lastTouched;
	void Awake () {
        Instance = this;
        checkpoints = new List<CheckpointData>();

        XmlDocument checkpointsFile = new XmlDocument();
        // With no resolver, external DTDs and entities are not fetched while parsing.
        checkpointsFile.XmlResolver = null;
        checkpointsFile.LoadXml(checkpointDataFile.text);

        // The root element, after any XML declaration or comment placed first.
        XmlNode checkpointList = checkpointsFile.DocumentElement;

        // Each child element needs Name, Scene and Type attributes; a Type of "major" marks a
        // major checkpoint, any other value a minor one.
        foreach (XmlNode checkpoint in checkpointList.ChildNodes) {
            string name = checkpoint.Attributes.GetNamedItem("Name").InnerText;
            string scene = checkpoint.Attributes.GetNamedItem("Scene").InnerText;
            bool isMajor = checkpoint.Attributes.GetNamedItem("Type").InnerText == "major";
            bool discovered = SaveMgr.Instance.GetBool(name + "_discovered", false);
            checkpoints.Add(new CheckpointData(name, scene, isMajor, discovered));
        }
	}

    void Start() {
        // Start runs after every Awake, so the list is already filled; a saved name matching no
        // entry leaves lastTouched null.
        this.lastTouched = GetCheckpoint(SaveMgr.Instance.GetString("last_touched", string.Empty));
    }

    public void SetLastTouched(string name) {
        this.lastTouched = GetCheckpoint(name);
        SaveMgr.Instance.SetString("last_touched", lastTouched.name);
    }

    public CheckpointData GetLastTouched() {
        return lastTouched;
    }

    /// <summary>
    /// Every checkpoint from the data file, in file order (the live list)
    /// </summary>
    public List<CheckpointData> GetCheckpoints() {
        return checkpoints;
    }
    
    /// <summary>
    /// Linear search that returns the first entry with this name, or null; it logs every name it
    /// passes.
    /// </summary>
    public CheckpointData GetCheckpoint(string name) {
        foreach (CheckpointData checkpoint in checkpoints) {
            Debug.Log(checkpoint.name);
            if (checkpoint.name == name) {
                return checkpoint;
            }
        }
        return null;
    }

    /// <summary>
    /// Does nothing when no checkpoint has been touched.
    /// </summary>
    public void WarpToLastCheckpoint() {
        if (lastTouched != null) {
            HUDMgr.Instance.CloseMenu();
            StartCoroutine(WarpToCheckpointCoroutine(lastTouched.name));
        }
    }

    public void WarpToCheckpoint(string destinationName) {
        HUDMgr.Instance.CloseMenu();
        StartCoroutine(WarpToCheckpointCoroutine(destinationName));
    }

    IEnumerator WarpToCheckpointCoroutine(string destinationName) {
        CheckpointData checkpoint = GetCheckpoint(destinationName);
        
        // Undiscovered checkpoints can't be warped to.
        if (checkpoint == null || !checkpoint.discovered) {
            yield break;
        }

        Scene currentScene = SceneMgr.Instance.GetCurrentScene();

        ScreenFade.Instance.Fade(true, 0.5f);

        HUDMgr.Instance.ShowLoadingPopup();
        
        // WaitForSeconds uses scaled time, so this wait has to finish before timeScale is zeroed
        // below.
        yield return new WaitForSeconds(ScreenFade.Instance.fadeTime);

        Scene destinationScene;
        if (currentScene == null || currentScene.sceneName != checkpoint.scene) {
            
            // Game time stops while the scene loads; the DataContainer carries the loaded Scene
            // out of the nested coroutine.
            Time.timeScale = 0;
            DataContainer<Scene> loadedScene = new DataContainer<Scene>();
            yield return StartCoroutine(SceneMgr.Instance.LoadLevelAdditive(checkpoint.scene, loadedScene));
            destinationScene = loadedScene.data;
            // With no current scene, the loaded scene makes itself current.
            if (currentScene == null) {
                destinationScene.SetCurrent();
            }
            Time.timeScale = 1f;


        } else {
            destinationScene = currentScene;
        }

        HUDMgr.Instance.HideLoadingPopup();
       
        // An independent ball is separate from the head, so both are moved and the ball is
        // reactivated; otherwise only the ball is moved. The player's z is kept in both cases.
        if (PlayerMgr.Instance.ball.IsIndependent()) {
            float tempZ = PlayerMgr.Instance.brain.transform.position.z;
            // Finds the checkpoint object by the same name across loaded scenes, so it must exist
            // and be active.
            Vector3 checkpointPos = GameObject.Find(destinationName).transform.position;
            PlayerMgr.Instance.brain.transform.position = new Vector3(checkpointPos.x, checkpointPos.y - 1, tempZ); 
            PlayerMgr.Instance.ball.transform.position = new Vector3(checkpointPos.x, checkpointPos.y - 1, tempZ);
            PlayerMgr.Instance.ball.gameObject.SetActive(true);
        } else {
            float tempZ = PlayerMgr.Instance.ball.transform.position.z;
            Vector3 checkpointPos = GameObject.Find(destinationName).transform.position;
            PlayerMgr.Instance.ball.transform.position = new Vector3(checkpointPos.x, checkpointPos.y - 1, tempZ);
        }

        // The old scene is unloaded only after the player is placed in the new one.
        if (currentScene != null && currentScene.sceneName != checkpoint.scene) {
            SceneMgr.Instance.UnloadScene(currentScene.sceneName);
        }

        SceneMgr.Instance.SetCurrentScene(destinationScene);

        CameraMgr.Instance.SetCamera(destinationScene.camera);
        // Lets the zones in the new scene claim the camera for the player's new position.
        CameraMgr.Instance.ChangeCamera();

        ScreenFade.Instance.Fade(false, 0.5f);
    }
}
