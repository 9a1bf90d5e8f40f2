/// <summary>
/// Actions the player's scripts report through PlayerMgr.ReportAction.
/// </summary>
public enum PlayerAction {
    kJump,
    kHoverStart,
    kHoverEnd,
    kBoost,
    kGetOn,
    kGetOff,
    kStartThrow,
    kEndThrow,
    kMagnetStart,
    kMagnetEnd,
    kFootstep
}
