/*
 * A singleton that links the player's brain and ball. It tracks which of the two the camera
 * follows and freezes both bodies when control is taken away. It also keeps the interact icon
 * above the brain, using the sprite that matches the active input device. Setting setCanAct to
 * false zeroes the bodies' velocities at once, and Update keeps zeroing them every frame while
 * canAct is false. CanAct also returns false while a HUD menu is open. ReportAction passes actions
 * on to OnPlayerAction subscribers.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerMgr : MonoBehaviour
{
    public static PlayerMgr Instance;

    public Ball ball;
    public Brain brain;

    /// <summary>
    /// Write-only: setting false also zeroes the brain's velocity and the ball's linear and angular
    /// velocity right away.
    /// </summary>
    public bool setCanAct { set { if (!value) { brain.GetComponent<Rigidbody2D>().velocity = Vector2.zero; Rigidbody2D ballRB = ball.GetComponent<Rigidbody2D>(); ballRB.angularVelocity = 0; ballRB.velocity = Vector2.zero; } canAct = value; } }
    private bool canAct = true;

    public bool onBall = false;

    public List<Sprite> interactIcons;
    public delegate void PlayerActionDelegate(PlayerAction playerAction);
    private SpriteRenderer controlIcon;

    public PlayerActionDelegate OnPlayerAction;
    private Dictionary<PlayerAction, PlayerActionDelegate> actions;


    private void Awake()
    {
        Instance = this;
        InControl.InputManager.OnActiveDeviceChanged += OnActiveControllerChange;
        controlIcon = GetComponent<SpriteRenderer>();
        controlIcon.enabled = false;
        // Called once directly so the icon matches the device already active at startup.
        OnActiveControllerChange(InControl.InputManager.ActiveDevice);
    }

    void Update()
    {
        // The icon closes half the remaining gap to a point one unit above the brain each frame,
        // for example 4 units, then 2, then 1.
        controlIcon.transform.position += ((brain.transform.position + new Vector3(0, 1, 0)) - transform.position) * 0.5f;

        if (!canAct)
        {
			brain.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
			Rigidbody2D ballRB = ball.GetComponent <Rigidbody2D> ();
			ballRB.angularVelocity = 0;
			ballRB.velocity = Vector2.zero;
        }
    }

    private void OnActiveControllerChange(InControl.InputDevice device)
    {
        switch (device.Name.ToLower())
        {
            // interactIcons needs at least three entries. Device names not listed here leave the
            // sprite unchanged.
            case "keyboard": controlIcon.sprite = interactIcons[0]; break;
            case "xbox 360 controller": controlIcon.sprite = interactIcons[1]; break;
            case "playstation 4 controller": controlIcon.sprite = interactIcons[2]; break;
            default: break;
        }
    }

    public void ShowIcon(bool value)
    {
        controlIcon.enabled = value;
    }

    public void SetBrain(Brain brain)
    {
        this.brain = brain;

        // The camera switches only if the brain is the part being followed.
        if (!onBall)
            CameraMgr.Instance.SetPlayer(brain.transform);
    }

    public void SetBall(Ball ball)
    {
        this.ball = ball;

        if (onBall)
            CameraMgr.Instance.SetPlayer(ball.transform);
    }

    public void SetOnBall(bool b)
    {
        // No change means no camera call.
        if (onBall == b)
            return;

        onBall = b;

        if (onBall)
            CameraMgr.Instance.SetPlayer(ball.transform);
        else
            CameraMgr.Instance.SetPlayer(brain.transform);
    }

    public void ReportAction(PlayerAction playerAction)
    {
        if (OnPlayerAction != null)
            OnPlayerAction(playerAction);
    }

    public bool CanAct()
    {
        return canAct && !HUDMgr.Instance.MenuActive();
    }
}
