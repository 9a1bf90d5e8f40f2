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
        if (clips[(int)sfx] != null) {
            source.PlayOneShot(clips[(int)sfx]);
        }
    }
}
