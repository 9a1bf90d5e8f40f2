using UnityEngine;

/// <summary>
/// Plays the game's sound effects on one AudioSource
/// </summary>
public class AudioMgr : MonoBehaviour {
    /// <summary>
    /// Singleton instance
    /// </summary>
    public static AudioMgr Instance;

    public AudioSource source;

    /// <summary>
    /// One clip for each Sfx, indexed by (int)Sfx; a missing clip plays nothing
    /// </summary>
    public AudioClip[] clips;

    private void Awake() {
        Instance = this;
    }

    public void PlaySfx(Sfx sfx) {
        int index = (int)sfx;
        if (clips == null || index < 0 || index >= clips.Length || clips[index] == null) {
            return;
        }
        source.PlayOneShot(clips[index]);
    }
}
