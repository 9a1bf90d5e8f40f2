/*
 * A dialogue box that shows its words line by line, one character at a time at
 * charactersPerSecond. After a line finishes, the control icon appears, and pressing Action3 or
 * Action2 starts the next line. When no lines are left, isFinished turns true, which NPC polls
 * before destroying the bubble. Holding Action2 shows the rest of the current line at once, and
 * holding Action3 reveals it three times faster. The device and icon sprite follow the active
 * controller through an event that OnDestroy unsubscribes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using System.Collections.Generic;

public class SpeechBubble : MonoBehaviour
{
    public float charactersPerSecond;

    public string words = string.Empty;
    public Text bubbleText;
    public Image controlIcon;

    private AudioSource talkSound;

    private StringReader reader;
    private bool scrolling = false;
    private bool textFinished = false;
    public Font garbledFont;

    private InControl.InputDevice inputDevice;

    void Start()
    {
        // Empty words fall back to a placeholder line.
        if (words != string.Empty)
            reader = new StringReader(words);
        else
            reader = new StringReader("Please give me something to say, I'm begging you, c'mon man.");

        InControl.InputManager.OnActiveDeviceChanged += OnActiveControllerChange;
        inputDevice = InControl.InputManager.ActiveDevice;

        talkSound = GetComponent<AudioSource>();
        StartCoroutine(scrollText());
    }

    private void OnDestroy()
    {
        InControl.InputManager.OnActiveDeviceChanged -= OnActiveControllerChange;
    }

    private void Update()
    {
        if (!scrolling)
        {
            if (inputDevice.Action3.WasPressed || inputDevice.Action2.WasPressed)
            {
                StartCoroutine(scrollText());
            }
        }
    }

    private IEnumerator scrollText()
    {
        scrolling = true;
		controlIcon.gameObject.SetActive(false);

        string currLine = reader.ReadLine();

        // At the end of the text scrolling stays true, so Update starts no more coroutines and the
        // icon stays hidden.
        if (currLine == null)
        {
            textFinished = true;
            yield break;
        }

        if (talkSound)
            talkSound.Play();

        int lineLen = currLine.Length;
        // Example: 20 characters per second gives 0.05 s per character, or about 0.017 s while
        // Action3 is held.
        float waitTime = 1.0f / charactersPerSecond;
        int index = 0;

        while (index < lineLen)
        {
            // Incremented before the substring, so the first step already shows one character and
            // the last shows the whole line.
            index++;

            if (inputDevice.Action2.IsPressed)
            {
                index = lineLen;
            }

            bubbleText.text = currLine.Substring(0, index);
            yield return new WaitForSeconds(inputDevice.Action3.IsPressed ? (waitTime / 3) : waitTime);

        }

        if (talkSound)
            talkSound.Stop();

		controlIcon.gameObject.SetActive(true);

        scrolling = false;
    }

    public bool isFinished()
    {
        return textFinished;
    }

    public void SetUnderstandable(NPCType npcType)
    {
        // Types not listed leave b null, which keeps the readable font.
        Book b = null;
        switch (npcType)
        {
            case NPCType.kBurrower: b = PageManager.Instance.getBook("burrower_book_title"); break;
            case NPCType.kNester:   b = PageManager.Instance.getBook("nester_book_title"); break;
            case NPCType.kSeedling: b = PageManager.Instance.getBook("seedling_book_title"); break;
            case NPCType.kSlug:     b = PageManager.Instance.getBook("slug_book_title"); break;
            case NPCType.kYeti:     b = PageManager.Instance.getBook("yeti_book_title"); break;
        }

        // The text uses the garbled font until every page of the matching book has been found.
        if (b != null && !b.GetAllPagesFound())
        {
            bubbleText.font = garbledFont;
        }
    }

    private void OnActiveControllerChange(InControl.InputDevice device)
    {
        this.inputDevice = device;

        switch (device.Name.ToLower())
        {
            // Uses the same icon order as PlayerMgr and reads its list.
            case "keyboard": controlIcon.sprite = PlayerMgr.Instance.interactIcons[0]; break;
            case "xbox 360 controller": controlIcon.sprite = PlayerMgr.Instance.interactIcons[1]; break;
            case "playstation 4 controller": controlIcon.sprite = PlayerMgr.Instance.interactIcons[2]; break;
            default: break;
        }
    }
}
