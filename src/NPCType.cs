/// <summary>
/// The kinds of NPC; each listed kind has a book that makes its speech readable
/// </summary>
public enum NPCType {
    kBurrower,
    kSeedling,
    kNester,
    kSlug,
    kYeti
}
