/// <summary>
/// Movement state of the head; play starts at the first member, riding the ball.
/// </summary>
public enum BrainState {
    OnBall,
    Grounded,
    Jumping,
    Falling,
    Wall,
    WallJumping,
    Hovering
}
