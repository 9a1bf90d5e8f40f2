/// <summary>
/// Whether the ball rolls freely or clings to a magnetic surface.
/// </summary>
public enum BallState {
    Normal,
    Magnetized
}
