/// <summary>
/// Sound effects AudioMgr plays; the value is the index into AudioMgr.clips
/// </summary>
public enum Sfx {
    kPageCollected,
    kWallBreak,
    kPowerupCollected
}
