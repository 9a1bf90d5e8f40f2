using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The on-screen messages, the data log menu, the teleport map and the loading popup. The scene
/// sets the UI fields.
/// </summary>
public class HUDMgr : MonoBehaviour {
    /// <summary>
    /// How far the stick must move from rest to step the map selection
    /// </summary>
    private const float STICK_THRESHOLD = 0.5f;
    private const string SELECTED_MARK = "> ";

    /// <summary>
    /// Singleton instance
    /// </summary>
    public static HUDMgr Instance;

    public Text messageText;
    public GameObject menu;
    public Text menuTitle;
    public Text menuText;
    public GameObject teleportMap;
    public Text teleportMapText;
    public GameObject loadingPopup;

    private Coroutine messageRoutine;
    private List<CheckpointData> mapEntries = new List<CheckpointData>();
    private int selected;
    private float lastStickY;
    /// <summary>
    /// The frame a menu was opened; its input is left to the opener that frame
    /// </summary>
    private int openedFrame = -1;

    private void Awake() {
        Instance = this;
    }

    /// <summary>
    /// Menu input is read after every Update, so the press that opened a menu and the press that
    /// closes one reach no other script
    /// </summary>
    private void LateUpdate() {
        if (!MenuActive() || Time.frameCount == openedFrame) {
            return;
        }

        InControl.InputDevice device = InControl.InputManager.ActiveDevice;
        if (device.Action2.WasPressed) {
            CloseMenu();
            return;
        }

        if (teleportMap.activeSelf) {
            float y = device.Direction.Y;
            if (y > STICK_THRESHOLD && lastStickY <= STICK_THRESHOLD) {
                Select(selected - 1);
            } else if (y < -STICK_THRESHOLD && lastStickY >= -STICK_THRESHOLD) {
                Select(selected + 1);
            }
            lastStickY = y;

            if (device.Action3.WasPressed && mapEntries.Count > 0) {
                CheckpointMgr.Instance.WarpToCheckpoint(mapEntries[selected].name);
            }
        }
    }

    /// <summary>
    /// Shows text for seconds, fading it out over the last fade seconds; a newer message replaces
    /// this one and its timer
    /// </summary>
    public void ShowMessage(string text, float seconds, float fade) {
        if (messageRoutine != null) {
            StopCoroutine(messageRoutine);
        }
        messageRoutine = StartCoroutine(MessageCoroutine(text, seconds, fade));
    }

    private IEnumerator MessageCoroutine(string text, float seconds, float fade) {
        messageText.text = text;
        SetMessageAlpha(1f);
        float t = 0f;
        while (t < seconds) {
            yield return null;
            t += Time.deltaTime;
            float left = seconds - t;
            if (left < fade) {
                SetMessageAlpha(Mathf.Clamp01(left / fade));
            }
        }
        messageText.text = string.Empty;
        SetMessageAlpha(1f);
        messageRoutine = null;
    }

    private void SetMessageAlpha(float alpha) {
        Color color = messageText.color;
        color.a = alpha;
        messageText.color = color;
    }

    /// <summary>
    /// True while the menu or the teleport map is open
    /// </summary>
    public bool MenuActive() {
        return menu.activeSelf || teleportMap.activeSelf;
    }

    /// <summary>
    /// Opens the menu at data log logNumber: its title and text
    /// </summary>
    public void OpenMenuToLog(int logNumber) {
        DataLog log = PageManager.Instance.getLogs()[logNumber];
        menuTitle.text = log.title;
        menuText.text = log.text;
        menu.SetActive(true);
        openedFrame = Time.frameCount;
    }

    /// <summary>
    /// Opens the map of discovered checkpoints, the last touched one selected
    /// </summary>
    public void OpenTeleportMap() {
        mapEntries = CheckpointMgr.Instance.GetCheckpoints().FindAll(c => c.discovered);
        lastStickY = InControl.InputManager.ActiveDevice.Direction.Y;
        Select(mapEntries.IndexOf(CheckpointMgr.Instance.GetLastTouched()));
        teleportMap.SetActive(true);
        openedFrame = Time.frameCount;
    }

    /// <summary>
    /// Moves the selection, kept inside the list, and redraws the map: one checkpoint a line
    /// </summary>
    private void Select(int index) {
        selected = Mathf.Clamp(index, 0, Mathf.Max(0, mapEntries.Count - 1));
        List<string> lines = new List<string>();
        for (int i = 0; i < mapEntries.Count; i++) {
            lines.Add((i == selected ? SELECTED_MARK : string.Empty) + mapEntries[i].name);
        }
        teleportMapText.text = string.Join("\n", lines);
    }

    public void CloseMenu() {
        menu.SetActive(false);
        teleportMap.SetActive(false);
    }

    public void ShowLoadingPopup() {
        loadingPopup.SetActive(true);
    }

    public void HideLoadingPopup() {
        loadingPopup.SetActive(false);
    }

    /// <summary>
    /// Shows the text of a page as a message for seconds; nothing if the book or page is unknown
    /// </summary>
    public void SetPageOverride(string bookName, int pageNumber, float seconds) {
        Book book = PageManager.Instance.getBook(bookName);
        if (book == null || pageNumber < 0 || pageNumber >= book.GetPages().Count) {
            return;
        }
        ShowMessage(book.GetPages()[pageNumber].text, seconds, 0f);
    }
}
