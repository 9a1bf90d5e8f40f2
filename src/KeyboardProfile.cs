/*
 * Maps keyboard keys onto InControl controls, so keyboard play reads the same device controls as a
 * gamepad. Space, Z and V feed Action1, Action2 and Action4, which the head code reads for
 * jumping, getting on or off the ball and throwing. Key pairs drive the stick axes.
 */
using UnityEngine;

using InControl;

public class KeyboardProfile : UnityInputDeviceProfile {
  public KeyboardProfile() {
    Name = "Keyboard";
    Meta = "Keyboard profile for InControl";

    // The profile is offered only on these two platforms.
    SupportedPlatforms = new string[] {
      "Windows",
      "Mac"
    };

    //
    // Optionally, you may set up a deadzone which cuts off input below a 
    // certain value. This may not be desirable for certain devices, such as
    // gamepads or other analog inputs. This example shows a good starting
    // point of a deadzone, but feel free to adjust the range for your device.
    //
    Sensitivity = 1.0f;
    // With sensitivity 1 and dead zones from 0 to 1, a held key gives its full value, so a right
    // arrow reads exactly 1, as the wall attach test needs.
    LowerDeadZone = 0.0f;
    UpperDeadZone = 1.0f;

    // Keys listed here become buttons, read with WasPressed and WasReleased, while keys in
    // AnalogMappings become axis values.
    ButtonMappings = new[] {
      new InputControlMapping {
        Handle  = "Jump - Keyboard",
        Target  = InputControlType.Action1,
        Source  = KeyCodeButton( KeyCode.Space )
      },
      new InputControlMapping {
        Handle  = "Interact - Keyboard",
        Target  = InputControlType.Action3,
        Source  = KeyCodeButton( KeyCode.X )
      }, 
      new InputControlMapping {
        Handle  = "OnOff Ball - Keyboard",
        Target  = InputControlType.Action2,
        Source  = KeyCodeButton( KeyCode.Z )
      },
      new InputControlMapping {
        Handle  = "Boost - Keyboard",
        Target  = InputControlType.RightBumper,
        Source  = KeyCodeButton( KeyCode.C)
      },
      new InputControlMapping {
        Handle  = "Magnet - Keyboard",
        Target  = InputControlType.LeftBumper,
        Source  = KeyCodeButton( KeyCode.LeftShift )
      },
      new InputControlMapping {
        Handle  = "Throw - Keyboard",
        Target  = InputControlType.Action4,
        Source  = KeyCodeButton( KeyCode.V )
      },
      new InputControlMapping {
        Handle	= "Start - Keyboard",
        Target	= InputControlType.Start,
        Source	= KeyCodeButton( KeyCode.Escape )
      },
      new InputControlMapping {
        Handle	= "Select - Keyboard",
        Target	= InputControlType.Select,
        Source	= KeyCodeButton( KeyCode.O )
      }
    };

    // KeyCodeAxis takes the negative key first, so LeftArrow gives -1 and RightArrow gives +1 on
    // LeftStickX.
    AnalogMappings = new[] {
      new InputControlMapping {
        // The arrow keys and A/D both target LeftStickX, so either pair moves the head; T and Y
        // drive RightStickY.
        Handle  = "Horizontal (Arrows) - Keyboard",
        Target  = InputControlType.LeftStickX,
        Source  = KeyCodeAxis( KeyCode.LeftArrow, KeyCode.RightArrow ),
      },
      new InputControlMapping {
        Handle  = "Horizontal (A, D) - Keyboard",
        Target  = InputControlType.LeftStickX,
        Source  = KeyCodeAxis( KeyCode.A, KeyCode.D ),
      },
      new InputControlMapping {
        Handle  = "Vertical (Arrows) - Keyboard",
        Target  = InputControlType.LeftStickY,
        Source  = KeyCodeAxis( KeyCode.DownArrow, KeyCode.UpArrow ),
      },
      new InputControlMapping {
        Handle  = "Vertical (W, S) - Keyboard",
        Target  = InputControlType.LeftStickY,
        Source  = KeyCodeAxis( KeyCode.S, KeyCode.W ),
      },
      new InputControlMapping {
        Handle  = "Horizontal (T, Y) - Keyboard",
        Target  = InputControlType.RightStickY,
        Source  = KeyCodeAxis( KeyCode.T, KeyCode.Y ),
      }
    };
  }
}
