/*
 * Drives the head and ball with scripted keys, frame by frame, and checks their states, positions,
 * velocities and animation clips, then checks two geometry helpers from Utl on fixed inputs. Each
 * test starts a world, steps it with World.Hold or World.Press, and asserts between steps, so the
 * frame counts set where each check lands. The static helpers assume World.Start has already run.
 * StartWalking, JumpPeak, LoadBreakableWall and ThrowAndLand hold input sequences that more than
 * one test, or one test twice, uses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// Each property reads Brain.Instance or Ball.Instance again on every access, so the values
    /// follow a world that a test has started again.
    /// </summary>
    static HeadController Head { get { return Brain.Instance.GetComponent<HeadController>(); } }
    static Vector3 HeadPos { get { return Brain.Instance.transform.position; } }
    static Vector3 BallPos { get { return Ball.Instance.transform.position; } }
    /// <summary>
    /// The sign of the head's x scale is its facing: the tests expect -1.7 after walking left and
    /// 1.7 after walking right.
    /// </summary>
    static float Facing { get { return Brain.Instance.transform.localScale.x; } }
    static string Clip { get { return Brain.Instance.GetComponent<Animator>().CurrentClip; } }
    static Rigidbody2D BallBody { get { return Ball.Instance.GetComponent<Rigidbody2D>(); } }

    /// <summary>Starts the game with the powerups and gets off the ball (Z); the head lands beside it.</summary>
    static void StartWalking(params string[] powerups)
    {
        World.Start();
        foreach (string p in powerups) PowerupManager.Instance.EnablePowerup(p);
        World.Press(KeyCode.Z);
        // 25 frames cover the whole drop: WalkJumpLand sees the head still Falling at 15 frames
        // and Grounded by 25.
        World.Hold(25);
    }

    /// <summary>
    /// Checks that the head rides: not independent, in OnBall, exactly one unit above the ball's
    /// center (within 0.001), and the camera manager's player and follow target are both
    /// cameraTarget, which every caller passes as the ball's transform.
    /// </summary>
    static void AssertRiding(Transform cameraTarget)
    {
        Assert.False(Brain.Instance.IsIndependent());
        Assert.Equal(BrainState.OnBall, Head.GetState());
        Assert.Equal(0f, Vector3.Distance(BallPos + Vector3.up, HeadPos), 0.001f);
        Assert.Same(cameraTarget, CameraMgr.Instance.player);
        Assert.Same(cameraTarget, CameraMgr.Instance.followCamera.target);
    }

    [Fact]
    public void WalkJumpLand()
    {
        World.Start();
        World.Press(KeyCode.Z);
        World.Hold(15);
        Assert.Equal(BrainState.Falling, Head.GetState());
        Assert.Equal("MarbleheadFall", Clip);
        World.Hold(10);
        Assert.Equal(BrainState.Grounded, Head.GetState());
        // 0.4 is the head's resting height on the ground; both jumps below must end back at it.
        Assert.Equal(0.4f, HeadPos.y, 0.01f);
        Assert.Equal("MarbleheadIdle", Clip);
        // 20 frames of 0.02 s carry the head from beside the ball near x = 0 to -2, about 5 units
        // per second.
        World.Hold(20, KeyCode.LeftArrow);
        Assert.Equal(-2f, HeadPos.x, 0.05f);
        Assert.Equal("MarbleheadWalk", Clip);
        Assert.Equal(-1.7f, Facing);
        // Two frames of the opposite key are enough to flip the facing sign.
        World.Hold(2, KeyCode.RightArrow);
        Assert.Equal(1.7f, Facing);
        // Full is measured first; each JumpPeak call runs 50 frames, so the head is back on the
        // ground before the cut jump starts. Holding 30 frames peaks near 3; letting go after 4
        // frames peaks between 1.5 and 2.5, so an early release shortens the jump.
        float full = JumpPeak(30), cut = JumpPeak(4);
        Assert.InRange(full, 2.9f, 3.1f);
        Assert.InRange(cut, 1.5f, 2.5f);
        Assert.Equal(BrainState.Grounded, Head.GetState());
        Assert.Equal(0.4f, HeadPos.y, 0.01f);
        Assert.Equal("MarbleheadIdle", Clip);
        World.AssertNoExceptions();
        // a scene may start the head off the ball: its first physics step comes before any Update
        Scenes.Start(World.SaveFolder);
        // The flags are set right after Scenes.Start, before any frame runs, so the first step
        // already sees the head off the ball.
        Brain.Instance.independent = Ball.Instance.independent = true;
        World.Hold(30);
        Assert.Equal(BrainState.Grounded, Head.GetState());
        World.AssertNoExceptions();
    }

    /// <summary>Jumps with Space held that many frames; the highest point of the next second.</summary>
    static float JumpPeak(int held)
    {
        // The peak starts at 0, so it only tracks heights above zero.
        float peak = 0;
        // 50 frames of 0.02 s make up the one second.
        for (int i = 0; i < 50; i++)
        {
            // Space is held for the first held frames and released after; with held of 50 or more
            // it stays held throughout.
            if (i < held) World.Hold(1, KeyCode.Space); else World.Hold(1);
            // Checked on the third frame of every call, whatever held is.
            if (i == 2) Assert.Equal("MarbleheadJump", Clip);
            peak = Math.Max(peak, HeadPos.y);
        }
        return peak;
    }

    [Fact]
    public void WallGrabSlideJump()
    {
        StartWalking();
        // the tutorial wall stands at x = 40
        Brain.Instance.transform.position = new Vector3(37, 0.4f, 0);
        // 25 frames running right from x = 37 bring the head to the wall; the 10 frames with Space
        // then jump and grab it.
        World.Hold(25, KeyCode.RightArrow);
        World.Hold(10, KeyCode.RightArrow, KeyCode.Space);
        Assert.Equal(BrainState.Wall, Head.GetState());
        Assert.Equal("MarbleheadWallHang", Clip);
        // While hanging on a wall to its right the head faces left, away from the wall.
        Assert.Equal(-1.7f, Facing);
        // After 30 more frames pressing into the wall, 10 further frames leave the height exactly
        // unchanged: pressing toward the wall holds the hang still.
        World.Hold(30, KeyCode.RightArrow);
        float y = HeadPos.y;
        World.Hold(10, KeyCode.RightArrow);
        Assert.Equal(y, HeadPos.y);
        // With no key, the head slides down at exactly 2 units per second.
        World.Hold(5);
        Assert.Equal(-2f, Head.GetVelocity().y);
        Assert.True(HeadPos.y < y);
        float x = HeadPos.x;
        // A press on the slide turns into a wall jump with horizontal speed -6, away from the
        // wall; 10 frames later the head is over 1 unit left of and higher than where it jumped.
        World.Press(KeyCode.Space);
        Assert.Equal(BrainState.WallJumping, Head.GetState());
        Assert.Equal(-6f, Head.GetVelocity().x);
        World.Hold(10);
        Assert.True(HeadPos.x < x - 1);
        Assert.True(HeadPos.y > y);
        // pressing away from the wall, then jumping off before the drop: the drop comes to nothing
        Brain.Instance.transform.position = new Vector3(37, 0.4f, 0);
        World.Hold(25, KeyCode.RightArrow);
        World.Hold(10, KeyCode.RightArrow, KeyCode.Space);
        World.Hold(30, KeyCode.RightArrow);
        // Five frames pressing away, then the jump; 8 frames later the state is still WallJumping
        // at -6.
        World.Hold(5, KeyCode.LeftArrow);
        World.Press(KeyCode.Space);
        World.Hold(8);
        Assert.Equal(BrainState.WallJumping, Head.GetState());
        Assert.Equal(-6f, Head.GetVelocity().x);
        World.AssertNoExceptions();
    }

    [Fact]
    public void HoverSlowFallSideways()
    {
        StartWalking("Hover");
        // Eight frames of Space jump, one frame lets go, so the next Space is a new press in the
        // air that starts the hover.
        World.Hold(8, KeyCode.Space);
        World.Hold(1);
        World.Hold(10, KeyCode.Space, KeyCode.RightArrow);
        Assert.Equal(BrainState.Hovering, Head.GetState());
        // g = -2 * 2.75 / 0.4^2; hovering sinks at g / 32 and moves at 5 / 1.5
        Assert.Equal(-34.375f / 32, Head.GetVelocity().y, 0.001f);
        Assert.Equal(5 / 1.5f, Head.GetVelocity().x, 0.001f);
        float y = HeadPos.y;
        World.Hold(10, KeyCode.Space, KeyCode.RightArrow);
        // 10 frames of 0.02 s at the hover's sink speed of 34.375 / 32 ≈ 1.074 lower the head by
        // about 0.215.
        Assert.Equal(y - 10 * 0.02f * 34.375f / 32, HeadPos.y, 0.01f);
        // Two frames with no key end the hover.
        World.Hold(2);
        Assert.Equal(BrainState.Falling, Head.GetState());
        // the release ends the hover without a cut: the fall speeds up from the hover's sink
        Assert.Equal(-34.375f / 32 - 34.375f * 0.02f, Head.GetVelocity().y, 0.01f);
        World.AssertNoExceptions();
    }

    [Fact]
    public void RideAndRollTheBall()
    {
        World.Start();
        // 100 frames (2 s) of left bring the ball to a speed of exactly 10 and past x = -10.
        World.Hold(100, KeyCode.LeftArrow);
        Assert.Equal(-10f, BallBody.velocity.x);
        Assert.True(BallPos.x < -10);
        AssertRiding(Ball.Instance.transform);
        // off the ground's end at x = -20, in the air for 0.5 s: only 5% of the push applies there
        World.Hold(60, KeyCode.LeftArrow);
        Assert.True(BallPos.y < -0.5f);
        // The small push in the air lifts the speed only slightly above 10, while the head stays
        // riding and upright.
        Assert.InRange(BallBody.velocity.x, -10.4f, -10.1f);
        AssertRiding(Ball.Instance.transform);
        Assert.Equal(Quaternion.identity, Brain.Instance.transform.rotation);
        // into the tutorial wall at x = 40, then back away from it: the ground, not the wall, is under the ball
        World.Start();
        Ball.Instance.transform.position = new Vector3(36, 0.5f, 0);
        World.Hold(60, KeyCode.RightArrow);
        // The ball's center stops at 39 against the wall, and the head still rides.
        Assert.Equal(39f, BallPos.x, 0.01f);
        AssertRiding(Ball.Instance.transform);
        // After 40 frames backing away, the head must still ride and stay unrotated.
        World.Hold(40, KeyCode.LeftArrow);
        Assert.True(BallPos.x < 37);
        AssertRiding(Ball.Instance.transform);
        Assert.Equal(Quaternion.identity, Brain.Instance.transform.rotation);
        World.AssertNoExceptions();
    }

    [Fact]
    public void BoostBreaksAWallAndTheBreakIsSaved()
    {
        World.Start();
        PowerupManager.Instance.EnablePowerup("Boost");
        // The wall is loaded after Boost is enabled, in an extra scene.
        GameObject wall = LoadBreakableWall();
        // Ten frames without the boost: the wall stays up even though the ball's trigger already
        // touches it.
        World.Hold(10);
        Assert.True(wall.activeSelf);
        // One press of C boosts: in that same step the clip switches, the wall is deactivated and
        // the first one-shot sound is the wall break.
        World.Press(KeyCode.C);
        Assert.Equal("MarbleheadBoost", Clip);
        Assert.False(wall.activeSelf);
        Assert.Equal("kWallBreak", AudioMgr.Instance.source.OneShots[0].name);
        World.Hold(10);
        // With no key held, the boost drives the ball right at exactly 12.
        Assert.Equal(12f, BallBody.velocity.x);
        // Quitting and starting again in the same save folder, then loading the wall again: one
        // frame later it is inactive, so the break was saved.
        EngineHost.Quit();
        World.Start(World.SaveFolder);
        wall = LoadBreakableWall();
        World.Hold(1);
        Assert.False(wall.activeSelf);
        // a boost started moving left keeps going left when the stick is let go
        World.Hold(10, KeyCode.LeftArrow);
        // C is pressed while left is still held, then every key is let go for 15 frames; the ball
        // still moves at -12.
        World.Hold(1, KeyCode.LeftArrow, KeyCode.C);
        World.Hold(15);
        Assert.Equal(-12f, BallBody.velocity.x);
        World.AssertNoExceptions();
    }

    /// <summary>A breakable wall whose break trigger the ball's wide trigger already touches.</summary>
    static GameObject LoadBreakableWall()
    {
        GameObject wall = null;
        // The wall is assigned inside the build action, so the return value is whatever that
        // action set, null if it never ran.
        World.Load("breakable", () =>
        {
            wall = World.Make("cave_wall", 1.5f, 2, typeof(BoxCollider2D), typeof(BreakableWall));
            wall.GetComponent<BoxCollider2D>().size = new Vector2(1, 4);
        });
        return wall;
    }

    [Fact]
    public void MagnetClingsAndMovesAlongASurface()
    {
        World.Start();
        PowerupManager.Instance.EnablePowerup("Magnet");
        World.Load("magnetic", () =>
        {
            // The wall is 1 wide and 10 tall, centered at (4, 5): its left face is at x = 3.5 and
            // it spans y 0 to 10. It goes on layer 12.
            GameObject m = World.Make("magnetic_wall", 4, 5, typeof(BoxCollider2D));
            m.layer = 12;
            m.GetComponent<BoxCollider2D>().size = new Vector2(1, 10);
        });
        // 40 frames right bring the ball to the wall, but without Shift it stays Normal.
        World.Hold(40, KeyCode.RightArrow);
        Assert.Equal(BallState.Normal, Ball.Instance.GetState());
        // Holding Shift magnetizes the ball: gravity scale 0, center at x = 3, one radius of 0.5
        // from the face at 3.5, and with right still held it has climbed above y = 2.
        World.Hold(30, KeyCode.RightArrow, KeyCode.LeftShift);
        Assert.Equal(BallState.Magnetized, Ball.Instance.GetState());
        Assert.Equal(0f, BallBody.gravityScale);
        Assert.Equal(3f, BallPos.x, 0.01f);
        Assert.True(BallPos.y > 2);
        // One frame with only Shift lets it settle; over the next 10 frames its height moves by
        // less than 0.01, so the cling holds it in place.
        World.Hold(1, KeyCode.LeftShift);
        float y = BallPos.y;
        World.Hold(10, KeyCode.LeftShift);
        Assert.Equal(y, BallPos.y, 0.01f);
        // a menu stops the player acting: the magnet lets go, and takes hold again once it closes
        HUDMgr.Instance.OpenMenuToLog(0);
        World.Hold(1, KeyCode.LeftShift);
        Assert.Equal(BallState.Normal, Ball.Instance.GetState());
        Assert.Equal(1f, BallBody.gravityScale);
        // Letting go also clears the ConstantForce2D force and restores gravity scale 1.
        Assert.Equal(Vector2.zero, Ball.Instance.GetComponent<ConstantForce2D>().force);
        HUDMgr.Instance.CloseMenu();
        World.Hold(1, KeyCode.LeftShift);
        Assert.Equal(BallState.Magnetized, Ball.Instance.GetState());
        y = BallPos.y;
        // Ten frames without Shift: the magnet lets go and the ball falls more than 0.1.
        World.Hold(10);
        Assert.Equal(BallState.Normal, Ball.Instance.GetState());
        Assert.Equal(1f, BallBody.gravityScale);
        Assert.Equal(Vector2.zero, Ball.Instance.GetComponent<ConstantForce2D>().force);
        Assert.True(BallPos.y < y - 0.1f);
        World.AssertNoExceptions();
    }

    [Fact]
    public void GetOffGetOnAndRecall()
    {
        World.Start();
        PowerupManager.Instance.EnablePowerup("Throw");
        // One press of Z makes both independent, and the camera switches to the head at once,
        // before the head lands.
        World.Press(KeyCode.Z);
        Assert.True(Brain.Instance.IsIndependent());
        Assert.True(Ball.Instance.IsIndependent());
        Assert.Same(Brain.Instance.transform, CameraMgr.Instance.player);
        Assert.Same(Brain.Instance.transform, CameraMgr.Instance.followCamera.target);
        World.Hold(25);
        Assert.Equal(BrainState.Grounded, Head.GetState());
        // Pressing Z next to the ball, then waiting 20 frames, puts the head back on it.
        World.Press(KeyCode.Z);
        World.Hold(20);
        AssertRiding(Ball.Instance.transform);
        World.Press(KeyCode.Z);
        World.Hold(25);
        // Walking 20 frames right takes the head to x = 2 while the ball stays at 0.
        World.Hold(20, KeyCode.RightArrow);
        World.Hold(2);
        Assert.Equal(2f, HeadPos.x, 0.05f);
        Assert.Equal(0f, BallPos.x, 0.01f);
        // Pressing Z away from the ball recalls it: in that same step the ball's x equals the
        // head's, and 20 frames later the head rides it at about x = 2.
        World.Press(KeyCode.Z);
        Assert.Equal(HeadPos.x, BallPos.x);
        World.Hold(20);
        AssertRiding(Ball.Instance.transform);
        Assert.Equal(2f, BallPos.x, 0.05f);
        World.AssertNoExceptions();
    }

    [Fact]
    public void AimThrowLandWherePreviewed()
    {
        World.Start();
        PowerupManager.Instance.EnablePowerup("Throw");
        // After the first throw, which goes left, the head stands with the exit clip playing until
        // it walks.
        ThrowAndLand(KeyCode.LeftArrow);
        Assert.Equal("MarbleheadExitBall", Clip);
        World.Hold(5, KeyCode.RightArrow);
        Assert.Equal("MarbleheadWalk", Clip);
        World.Press(KeyCode.Z);
        World.Hold(20);
        AssertRiding(Ball.Instance.transform);
        // The second throw goes right with the ball's mass set to 2, and its landing must still
        // match the preview.
        BallBody.mass = 2;
        ThrowAndLand(KeyCode.RightArrow);
        World.AssertNoExceptions();
    }

    /// <summary>Aims to that side, throws, and checks the ball against the preview's end at the previewed time.</summary>
    static void ThrowAndLand(KeyCode side)
    {
        KinematicMeshGenerator preview = Ball.Instance.GetComponent<AimController>().throwPreview;
        World.Hold(1, KeyCode.V);
        // the preview starts at the ball, held 1.5 above the head
        Assert.Equal(0f, Vector3.Distance(HeadPos + Vector3.up * 1.5f, preview.transform.position), 0.001f);
        // V is held 25 frames in all before the aiming checks.
        World.Hold(24, KeyCode.V);
        Assert.True(Ball.Instance.IsAiming());
        Assert.True(Brain.Instance.IsIndependent());
        Assert.True(preview.gameObject.activeSelf);
        // 20 frames with the side key aim the throw; the last frame with V alone freezes the
        // preview to read.
        World.Hold(20, KeyCode.V, side);
        World.Hold(1, KeyCode.V);
        // The ball is held on the aimed side of the head.
        Assert.Equal(side == KeyCode.LeftArrow, BallPos.x < HeadPos.x);
        Vector3[] path = preview.GetComponent<MeshFilter>().mesh.vertices;
        Assert.Equal(40, path.Length);
        // The preview mesh must have 40 vertices; the midpoint of the last two, offset by the
        // preview's position, is taken as the predicted landing point.
        Vector3 end = preview.transform.position + (path[38] + path[39]) / 2;
        // Releasing V for one frame throws: aiming ends, the preview hides and the ball flies on
        // its own.
        World.Hold(1);
        Assert.False(Ball.Instance.IsAiming());
        Assert.False(preview.gameObject.activeSelf);
        Assert.True(Ball.Instance.IsIndependent());
        // The preview's time in seconds over 0.02 s a frame gives the frames to wait; a time of
        // 0.8 would give 40 frames.
        World.Hold(Mathf.RoundToInt(preview.time / 0.02f));
        // At that frame the ball's x is within 0.1 of the predicted end and it rests at y = 0.5,
        // while the end point's own y lies between 0.1 and 0.5.
        Assert.Equal(end.x, BallPos.x, 0.1f);
        Assert.Equal(0.5f, BallPos.y, 0.01f);
        Assert.InRange(end.y, 0.1f, 0.5f);
    }

    [Fact]
    public void BezierLineIntersectFindsCrossingsOnTheCurveAndSegmentOnly()
    {
        // control points evenly spaced on a line: the curve is (3t, 0)
        Vector2 a = new Vector2(0, 0), b = new Vector2(1, 0), c = new Vector2(2, 0), d = new Vector2(3, 0);
        // x = 3t meets x = 0.75 at t = 0.25, and the segment from y = -1 to 1 crosses y = 0.
        Assert.Equal(new List<float> { 0.25f }, Utl.BezierLineIntersect(a, b, c, d, new Vector2(0.75f, -1), new Vector2(0.75f, 1)));
        // The same vertical line, but the segment from y = 1 to 2 never reaches the curve, so only
        // crossings inside the segment count.
        Assert.Empty(Utl.BezierLineIntersect(a, b, c, d, new Vector2(0.75f, 1), new Vector2(0.75f, 2)));
        // x = 3.75 would need t = 1.25, past the curve's end at t = 1.
        Assert.Empty(Utl.BezierLineIntersect(a, b, c, d, new Vector2(3.75f, -1), new Vector2(3.75f, 1)));
        // an arch from (0,0) to (1,0) with y = 3t(1-t): it meets y = 0.5 twice
        List<float> ts = Utl.BezierLineIntersect(a, new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(-1, 0.5f), new Vector2(2, 0.5f));
        Assert.Equal(2, ts.Count);
        Assert.Equal(0.5f - Mathf.Sqrt(1f / 12), ts[0], 0.0001f);
        Assert.Equal(0.5f + Mathf.Sqrt(1f / 12), ts[1], 0.0001f);
    }

    [Fact]
    public void DetermineCollisionTimeStepsToTheFirstHitOnTheMask()
    {
        World.Start();
        // The box is 1 by 1 at (5, 50) on layer 8, so its top is at y = 50.5 and its left face at
        // x = 4.5.
        World.Load("box", () => World.Make("box", 5, 50, typeof(BoxCollider2D)).layer = 8);
        Vector2 above = new Vector2(5, 60);
        // the circle reaches the box top (y = 50.5) when 60 - 5t^2 <= 51: t = 1.342, so the 0.05 step after
        Assert.Equal(1.35f, Utl.DetermineCollisionTime(above, Vector2.zero, -10, 2, 0.05f, 0.5f, 1 << 8), 0.0001f);
        // A mask of layer 0 only misses the box, so the result is the time limit, 2.
        Assert.Equal(2f, Utl.DetermineCollisionTime(above, Vector2.zero, -10, 2, 0.05f, 0.5f, 1 << 0));
        // Moving right at 1 from x = 0 with no gravity, the radius-0.5 circle reaches the face at
        // 4.5 at t = 4, exactly on a 0.1 step.
        Assert.Equal(4f, Utl.DetermineCollisionTime(new Vector2(0, 50), Vector2.right, 0, 5, 0.1f, 0.5f, 1 << 8), 0.0001f);
        // Moving left never hits the box, so the result is the limit, 5.
        Assert.Equal(5f, Utl.DetermineCollisionTime(new Vector2(0, 50), Vector2.left, 0, 5, 0.1f, 0.5f, 1 << 8));
    }
}
