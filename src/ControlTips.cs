using UnityEngine;

/// <summary>
/// Changes the displayed control tips to match the player's input method
/// </summary>
public class ControlTips : MonoBehaviour {
    /// <summary>
    /// Name of the keyboard input method
    /// </summary>
    private const string KEYBOARD = "Keyboard";

    /// <summary>
    /// Sprites to use for each input method
    /// </summary>
    public Sprite keyboard, x360, ps4;

    /// <summary>
    /// Set up callbacks for when the active input method changes
    /// </summary>
    void Start() {
        // Running the handler once here shows the right sprite for the current device before any
        // change happens.
        InControl.InputManager.OnActiveDeviceChanged += OnActiveControllerChange;
        OnActiveControllerChange(InControl.InputManager.ActiveDevice);
    }

    /// <summary>
    /// Unsubscribing stops the static event from calling this destroyed component.
    /// </summary>
    private void OnDestroy() {
        InControl.InputManager.OnActiveDeviceChanged -= OnActiveControllerChange;
    }

    /// <summary>
    /// Set scenes to use the control tips for the new device
    /// </summary>
    /// <param name="device">Device to switch to</param>
    private void OnActiveControllerChange(InControl.InputDevice device) {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        Debug.Log(device.Name);

        // Names are compared in lowercase; any other device leaves the current sprite unchanged.
        switch(device.Name.ToLower()) {
            case "keyboard":
                sr.sprite = keyboard;
                break;
            case "xbox 360 controller":
                sr.sprite = x360;
                break;
            case "playstation 4 controller":
                sr.sprite = ps4;
                break;
        }
    }
}
