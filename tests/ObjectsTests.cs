/*
 * Unit tests that each build a small scene through World.Load, step the engine with
 * EngineHost.Frames or World.Hold, and then assert on what the game code left behind: positions,
 * animator triggers and integers, save flags, generated meshes and collider paths, input state and
 * colours. The helpers above the tests put boxes, triggers, child objects and walking NPCs in
 * place. Because the scene is built inside a builder lambda, each test declares its handles
 * outside the lambda and reads them after Load returns. Most tests end with
 * World.AssertNoExceptions, so an error logged during the run also fails them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InControl;
using UnityEngine;
using Xunit;

public class ObjectsTests
{
    /// <summary>
    /// Makes the object with a BoxCollider2D of size w by h, then adds the extra component types in
    /// the order given, so each of them finds the collider already sized.
    /// </summary>
    static GameObject Box(string name, float x, float y, float w, float h, params Type[] types)
    {
        GameObject go = World.Make(name, x, y, typeof(BoxCollider2D));
        go.GetComponent<BoxCollider2D>().size = new Vector2(w, h);
        foreach (Type t in types) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// A Box moved to layer 13 whose collider is a trigger. For example, a 4 by 4 trigger at (92,
    /// 2) covers x 90 to 94 and y 0 to 4.
    /// </summary>
    static GameObject Trigger(string name, float x, float y, float w, float h, params Type[] types)
    {
        GameObject go = Box(name, x, y, w, h, types);
        go.layer = 13;
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        return go;
    }

    /// <summary>
    /// SetParent with worldPositionStays false, followed by setting localPosition, makes x and y
    /// offsets from the parent wherever the parent sits. For example, (-0.4, -0.4) under the slug
    /// at (72, 3) lands at (71.6, 2.6).
    /// </summary>
    static GameObject Child(GameObject parent, string name, float x, float y, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// A walking NPC of type T placed at (x, 1), with a speed of 2 and a Sprite child. The
    /// assertions below expect it to stay within bounds of its start x.
    /// </summary>
    static T Walker<T>(string name, float x, float bounds) where T : NPC
    {
        GameObject go = World.Make(name, x, 1, typeof(Animator), typeof(T));
        T npc = go.GetComponent<T>();
        npc.walkBounds = new Vector2(bounds, 0);
        npc.walkSpeed = 2;
        npc.animator = go.GetComponent<Animator>();
        npc.sprite = Child(go, "Sprite", 0, 0);
        return npc;
    }

    static float X(Component c) { return c.transform.position.x; }

    [Fact]
    public void NpcsLive()
    {
        World.Start();
        // Declared outside the builder lambda so that it can fill them in and the assertions after
        // the loop can read them.
        NPC npc = null; BurrowerNPC burrower = null; SlugNPC slug = null; NesterHoverNPC bird = null;
        YetiThrow yeti = null; Rigidbody2D rock = null; GameObject wall = null;
        World.Load("npcs", () =>
        {
            npc = Walker<NPC>("wanderer", 60, 2);
            burrower = Walker<BurrowerNPC>("burrower", 66, 2);
            GameObject s = Box("slug", 72, 3, 1, 1, typeof(Rigidbody2D), typeof(ConstantForce2D), typeof(SlugNPC));
            s.layer = 14;
            slug = s.GetComponent<SlugNPC>();
            // The slug is marked Static. The assertions below check its Rigidbody2D's gravity
            // scale and its ConstantForce2D, not its walking.
            slug.Static = true;
            slug.sprite = Child(s, "Sprite", 0, 0);
            // The slimes sit at the slug's underside: 0.1 above the ground once it has landed.
            slug.leftSlime = Child(s, "LeftSlime", -0.4f, -0.4f, typeof(SlugSlime)).GetComponent<SlugSlime>();
            slug.midSlime = Child(s, "MidSlime", 0, -0.4f, typeof(SlugSlime)).GetComponent<SlugSlime>();
            slug.rightSlime = Child(s, "RightSlime", 0.4f, -0.4f, typeof(SlugSlime)).GetComponent<SlugSlime>();
            slug.leftSegment = Child(s, "LeftSegment", -0.4f, 0);
            slug.rightSegment = Child(s, "RightSegment", 0.4f, 0);
            GameObject b = Box("bird", 80, 0.5f, 1, 1, typeof(Rigidbody2D), typeof(Animator), typeof(NesterHoverNPC));
            bird = b.GetComponent<NesterHoverNPC>();
            bird.animator = b.GetComponent<Animator>();
            // xMax 3 from a start at x = 80 gives the far point of 83 that birdMax is checked
            // against.
            bird.xMax = 3;
            bird.jumpDelay = 0.2f;
            GameObject y = Trigger("yeti", 92, 2, 4, 4, typeof(Animator), typeof(NPC), typeof(YetiThrow));
            y.GetComponent<NPC>().Static = true;
            yeti = y.GetComponent<YetiThrow>();
            yeti.baseNPC = y.GetComponent<NPC>();
            // The Hands child sits at world (92, 4). The boulder at (93, 0.5) is expected to end
            // up parented here and kinematic before any throw.
            yeti.boulderParent = Child(y, "Hands", 0, 2).transform;
            yeti.ThrowForce = new Vector2(300, 300);
            yeti.cooldownTime = 1;
            rock = World.Make("boulder", 93, 0.5f, typeof(Rigidbody2D), typeof(CircleCollider2D)).GetComponent<Rigidbody2D>();
            // Over the player at x = 0; it walks 1 left and lets its boulder roll into the wall.
            GameObject pusher = Trigger("pusher", 0, 1, 1, 2, typeof(Animator), typeof(BurrowerBoostNPC));
            BurrowerBoostNPC boost = pusher.GetComponent<BurrowerBoostNPC>();
            boost.animator = pusher.GetComponent<Animator>();
            boost.xStop = -1;
            boost.WaitBeforeRollTime = 0.2f;
            // A local offset of (-2.5, -0.5) from the pusher at (0, 1) puts the boulder at world
            // (-2.5, 0.5), on the side of the wall at x = -8.
            boost.boulder = Child(pusher, "boulder", -2.5f, -0.5f);
            wall = Box("boost_wall", -8, 2, 1, 4, typeof(BoostSceneWall));
        });
        // Seeding Unity's random generator makes the NPCs' random choices repeat from run to run,
        // which the range assertions depend on.
        UnityEngine.Random.InitState(1);
        // The extremes start at the spawn x so that the measured range counts only movement.
        // birdBack starts high so that Min can lower it, and glideY at -1 means not yet recorded.
        float nMin = 60, nMax = 60, bMin = 66, bMax = 66, birdMax = 0, birdTop = 0, birdBack = 99, glideY = -1;
        bool slugFell = false;
        // 450 frames is 7.5 s at the 6 frames per 0.1 s used in CrusherDescendsPausesRetracts.
        for (int i = 0; i < 450; i++)
        {
            EngineHost.Frames(1);
            nMin = Math.Min(nMin, X(npc)); nMax = Math.Max(nMax, X(npc));
            bMin = Math.Min(bMin, X(burrower)); bMax = Math.Max(bMax, X(burrower));
            birdMax = Math.Max(birdMax, X(bird)); birdTop = Math.Max(birdTop, bird.transform.position.y);
            // Records the bird's height only once, on the first frame it is past 82.5, which is
            // within 0.5 of its far point of 83.
            if (X(bird) > 82.5f && glideY < 0) glideY = bird.transform.position.y;
            // After the bird has gone beyond 83, this tracks the least x it reaches afterwards.
            // The bird is expected to come back to about 80, where it started.
            if (birdMax > 83) birdBack = Math.Min(birdBack, X(bird));
            // Set if the gravity scale was 1 on any frame. Together with the final asserts (scale
            // 0, constant force (0, -1), y = 0.5), this requires the slug to have fallen under
            // gravity and then held on by the downward force.
            slugFell |= slug.GetComponent<Rigidbody2D>().gravityScale == 1;
        }
        // The wanderer must stay within 2 of x = 60 and must have covered more than 1, so a walker
        // that never moves fails too.
        Assert.True(nMin >= 58 && nMax <= 62 && nMax - nMin > 1, nMin + " " + nMax);
        Assert.True(bMin >= 64 && bMax <= 68 && bMax - bMin > 0.5f, bMin + " " + bMax);
        Assert.Contains("throwing", burrower.animator.Triggers);
        Assert.True(slugFell);
        Assert.Equal(0, slug.GetComponent<Rigidbody2D>().gravityScale);
        Assert.Equal(new Vector2(0, -1), slug.GetComponent<ConstantForce2D>().force);
        // Compared to 2 decimal places: a 1-high box resting with its centre 0.5 above the ground
        // top at y = 0.
        Assert.Equal(0.5f, slug.transform.position.y, 2);
        Assert.InRange(birdTop, 3, 4);
        Assert.InRange(birdMax, 83, 83.1f);
        // Still high near the far end: it glided there rather than fell.
        Assert.True(glideY > 1.5f, "" + glideY);
        Assert.InRange(birdBack, 79.9f, 80.1f);
        // The pusher's boulder reached the wall. The wall turned itself off and stored its broken
        // flag through SaveMgr.
        Assert.False(wall.activeSelf);
        Assert.True(SaveMgr.Instance.GetBool("boost_wall_broken_state", false));

        // The yeti started a throw during the 450 frames while holding the rock. The two messages
        // below are sent by name, in this order, to finish it.
        Assert.Contains("throw", yeti.GetComponent<Animator>().Triggers);
        Assert.Same(yeti.boulderParent, rock.transform.parent);
        Assert.True(rock.isKinematic);
        yeti.SendMessage("Throw");
        yeti.SendMessage("ThrowFinished");
        // Half a second after release, the rock must be unparented and dynamic, and it must have
        // moved up and right from the hands at (92, 4), the same signs as ThrowForce (300, 300).
        EngineHost.Frames(30);
        Assert.Null(rock.transform.parent);
        Assert.False(rock.isKinematic);
        Assert.True(X(rock) > 94 && rock.transform.position.y > 5);
        World.AssertNoExceptions();
    }

    [Fact]
    public void NpcTurnsAtTheEdgeBeforeWalking()
    {
        World.Start();
        NPC npc = null;
        // Bounds of 0.5 around x = 60 put the edges at 59.5 and 60.5.
        World.Load("npc", () => npc = Walker<NPC>("pacer", 60, 0.5f));
        UnityEngine.Random.InitState(5);
        Transform sprite = npc.sprite.transform;
        HashSet<float> turnedAt = new HashSet<float>();
        for (int i = 0; i < 400; i++)
        {
            // Position and facing are taken before the frame, so a turn is seen as the sign of the
            // sprite's x scale flipping during that frame.
            float x = X(npc), facing = Math.Sign(sprite.localScale.x);
            EngineHost.Frames(1);
            // At the edge it faces, a walk starts by turning round, in the same frame.
            if (x == 60 + 0.5f * facing && Math.Sign(sprite.localScale.x) == -facing && npc.GetState() == NPC.NPCState.walking) turnedAt.Add(x);
        }
        Assert.Equal(new[] { 59.5f, 60.5f }, turnedAt.OrderBy(x => x));
    }

    [Fact]
    public void YetiDropsItsBoulderWhenTalkedTo()
    {
        World.Start();
        // The speech bubble is borrowed from the tutorial NPC already in the started world, so the
        // yeti's NPC can talk.
        SpeechBubble bubble = World.Find<NPC>("tutorial_npc").speechBubble;
        YetiThrow yeti = null; Rigidbody2D rock = null;
        World.Load("yeti", () =>
        {
            // The trigger spans x 0 to 4, so it already covers the player at x = 0.
            GameObject y = Trigger("yeti", 2, 2, 4, 4, typeof(Animator), typeof(NPC), typeof(YetiThrow));
            NPC npc = y.GetComponent<NPC>();
            npc.Static = true;
            npc.sprite = Child(y, "Sprite", 0, 0);
            npc.speechBubble = bubble;
            yeti = y.GetComponent<YetiThrow>();
            yeti.baseNPC = npc;
            yeti.boulderParent = Child(y, "Hands", 0, 2).transform;
            rock = World.Make("boulder", 3, 0.5f, typeof(Rigidbody2D), typeof(CircleCollider2D)).GetComponent<Rigidbody2D>();
        });
        // Two frames give the yeti time to take the boulder at (3, 0.5) into its hands before
        // talking.
        EngineHost.Frames(2);
        Assert.Same(yeti.boulderParent, rock.transform.parent);
        // X is the key that KeyboardDrivesControlsAndIcons maps to Action3. Pressing it must start
        // the talk and make the yeti drop the rock and go back to idle in that same call.
        World.Press(KeyCode.X);
        Assert.Equal(NPC.NPCState.talking, yeti.baseNPC.GetState());
        Assert.Null(rock.transform.parent);
        Assert.False(rock.isKinematic);
        Assert.Contains("idle", yeti.GetComponent<Animator>().Triggers);
        World.AssertNoExceptions();
    }

    [Fact]
    public void BrokenBoostWallStaysBrokenAfterRestart()
    {
        World.Start();
        // The flag is set before quitting. Restarting with the same save folder checks that it was
        // written out and read back, not just kept in memory.
        SaveMgr.Instance.SetBool("boost_wall_broken_state", true);
        EngineHost.Quit();
        World.Start(World.SaveFolder);
        GameObject wall = null;
        World.Load("wall", () => wall = Box("boost_wall", -8, 2, 1, 4, typeof(BoostSceneWall)));
        EngineHost.Frames(1);
        Assert.False(wall.activeSelf);
    }

    [Fact]
    public void DoorOpensAndCloses()
    {
        World.Start();
        GameObject door = null;
        World.Load("door", () =>
        {
            // The door spans x 2.5 to 3.5. The trigger below spans x -1 to 5, so the player is
            // inside it from the first frame.
            door = Box("door", 3, 1.5f, 1, 3, typeof(Animator), typeof(Door));
            // Around the player at x = 0 and past the door.
            Trigger("door_trigger", 2, 1, 6, 2, typeof(DoorTrigger)).GetComponent<DoorTrigger>().door = door.GetComponent<Door>();
        });
        Animator anim = door.GetComponent<Animator>();
        BoxCollider2D col = door.GetComponent<BoxCollider2D>();
        EngineHost.Frames(1);
        Assert.Equal(1, anim.GetInteger("AnimState"));
        // The door's collider is turned off through the same message name the door answers to, so
        // the ball can roll past it. The later EnableDoorCollider must turn it back on.
        door.SendMessage("DisableDoorCollider");
        World.Hold(60, KeyCode.RightArrow);
        // Past x = 4, the ball is clear of the door's right edge at 3.5.
        Assert.True(X(Ball.Instance) > 4);
        Assert.Equal(2, anim.GetInteger("AnimState"));
        door.SendMessage("EnableDoorCollider");
        Assert.True(col.enabled);
        World.AssertNoExceptions();
    }

    [Fact]
    public void CrusherDescendsPausesRetracts()
    {
        World.Start();
        Crusher c = null;
        World.Load("crusher", () =>
        {
            GameObject go = World.Make("crusher", 100, 5, typeof(Crusher), typeof(AudioSource), typeof(AudioSource));
            c = go.GetComponent<Crusher>();
            c.crushSfx = go.GetComponents<AudioSource>()[0];
            c.crushSfx.clip = new AudioClip { name = "crush" };
            c.retractSfx = go.GetComponents<AudioSource>()[1];
            c.speed = 5;
            c.range = 2;
            c.pause = 0.1f;
        });
        AudioSource retract = c.retractSfx;
        // Pause 0.1 s = 6 frames, then 2 units at 0.1 a frame.
        EngineHost.Frames(6);
        Assert.Equal(5, c.transform.position.y);
        // One frame more than the 20 that the 2 units need, so the crusher has reached y = 3. The
        // crush clip must have played as a one-shot exactly once.
        EngineHost.Frames(21);
        Assert.Equal(3, c.transform.position.y, 3);
        Assert.Equal(new[] { c.crushSfx.clip }, c.crushSfx.OneShots);
        // At the bottom, the crusher waits out the 6-frame pause again before retracting, so the
        // retract sound is still off.
        EngineHost.Frames(6);
        Assert.Equal(3, c.transform.position.y, 3);
        Assert.False(retract.isPlaying);
        EngineHost.Frames(10);
        Assert.InRange(c.transform.position.y, 3.5f, 4.5f);
        Assert.True(retract.isPlaying);
        // By now the crusher is back at its start of 5 and the retract sound has stopped after
        // playing once. No second crush one-shot has played.
        EngineHost.Frames(11);
        Assert.Equal(5, c.transform.position.y);
        Assert.False(retract.isPlaying);
        Assert.Equal(1, retract.PlayCount);
        Assert.Single(c.crushSfx.OneShots);
        World.AssertNoExceptions();
    }

    static T Generator<T>(string name) where T : MeshGenerator
    {
        // Each generator sits at (50, 5) with its own MeshFilter. The asserted vertices and paths
        // are local, so this position does not appear in them.
        return World.Make(name, 50, 5, typeof(MeshFilter), typeof(T)).GetComponent<T>();
    }

    static Vector2[] Path(Component c) { return c.GetComponent<PolygonCollider2D>().GetPath(0); }

    static Vector2 V(float x, float y) { return new Vector2(x, y); }

    [Fact]
    public void MeshGenerators()
    {
        World.Start();
        SquareMeshGenerator grid = null; SquareBezierMeshGenerator cut = null; MeshGenerator sample = null;
        World.Load("meshes", () =>
        {
            grid = Generator<SquareMeshGenerator>("grid");
            grid.bounds = new Bounds(Vector3.zero, new Vector3(4, 2, 0));
            cut = Generator<SquareBezierMeshGenerator>("cut");
            cut.bounds = new Bounds(Vector3.zero, new Vector3(4, 4, 0));
            cut.a = V(-3, 0); cut.b = V(-1, 2); cut.c = V(1, -2); cut.d = V(3, 3);
            cut.pointDistance = 0.1f;
            sample = Generator<MeshGenerator>("sample");
        });
        EngineHost.Frames(1);
        // Generation is called by hand after one frame, once the fields set in the builder are in
        // place.
        grid.GenerateMesh();
        cut.GenerateMesh();
        sample.GenerateMesh();

        Mesh m = grid.GetComponent<MeshFilter>().mesh;
        // A 4 by 2 box on unit spacing gives 5 × 3 = 15 vertices, and 8 cells × 2 triangles × 3
        // indices = 48.
        Assert.Equal(15, m.vertexCount);
        Assert.Equal(48, m.triangles.Length);
        Assert.Equal(new[] { 1, 3, 0, 1, 4, 3 }, m.triangles.Take(6));
        // The collider path walks the box border at unit steps, counter-clockwise from the
        // bottom-left corner, with no repeat of the first point at the end.
        Assert.Equal(new[] { V(-2, -1), V(-1, -1), V(0, -1), V(1, -1), V(2, -1), V(2, 0), V(2, 1), V(1, 1), V(0, 1),
            V(-1, 1), V(-2, 1), V(-2, 0) }, Path(grid));

        // The curve crosses the box from its left side to its right (and the top's line, outside the box); the mesh fills below it.
        Vector3[] v = cut.GetComponent<MeshFilter>().mesh.vertices;
        // 7 points on the clipped curve, then the 4 box corners. v[0] sits on the left side and
        // v[6] on the right.
        Assert.Equal(11, v.Length);
        Assert.Equal(-2, v[0].x, 3);
        Assert.Equal(2, v[6].x, 3);
        Assert.Equal(new Vector3[] { V(-2, -2), V(-2, 2), V(2, 2), V(2, -2) }, v.Skip(7));
        // A fan around vertex 7, the bottom-left corner (-2, -2), through consecutive curve
        // points. It closes with 6, 10, 7 via the bottom-right corner, vertex 10.
        Assert.Equal(new[] { 0, 1, 7, 1, 2, 7, 2, 3, 7, 3, 4, 7, 4, 5, 7, 5, 6, 7, 6, 10, 7 }, cut.GetComponent<MeshFilter>().mesh.triangles);
        Assert.Equal(v.Take(7).Select(p => (Vector2)p).Concat(new[] { V(2, -2), V(-2, -2) }), Path(cut));

        // Straight curves that start inside the box, end inside, lie wholly inside (the mesh is right of travel),
        // then lie wholly outside at y = 5 (the collider is left as it was).
        string Cut(float ax, float bx, float cx, float dx, float y = 0)
        {
            // All four control points lie on one horizontal line, so the curve is a straight
            // segment along it. The returned string is the path, for comparing whole outlines.
            cut.a = V(ax, y); cut.b = V(bx, y); cut.c = V(cx, y); cut.d = V(dx, y);
            cut.GenerateMesh();
            return string.Join(" ", Path(cut));
        }
        cut.pointDistance = 0.25f;
        Assert.Equal("(0.00, 0.00) (0.75, 0.00) (2.00, 0.00) (2.00, -2.00) (-2.00, -2.00)", Cut(0, 1, 2, 3));
        // Reversed travel runs right to left, so the filled side, which is right of travel, is now
        // above the line and the path closes over the top corners.
        Assert.Equal("(2.00, 0.00) (1.25, 0.00) (0.00, 0.00) (-2.00, 2.00) (2.00, 2.00)", Cut(3, 2, 1, 0));
        string inside = Cut(-1.5f, -0.5f, 0.5f, 1.5f);
        Assert.Equal("(-1.50, 0.00) (-0.75, 0.00) (0.00, 0.00) (0.75, 0.00) (1.50, 0.00) (2.00, -2.00) (-2.00, -2.00)", inside);
        // At y = 5 the segment misses the 4 by 4 box entirely, and the path must still equal the
        // one from the previous call.
        Assert.Equal(inside, Cut(-5, -4, 4, 5, 5));
        // A bump on the bottom edge: the fan moves on from the bottom-right corner to the min one, bridged clockwise.
        cut.pointDistance = 0.1f;
        cut.a = V(0, -4); cut.b = V(2, -1); cut.c = V(1, -1); cut.d = V(0, -4);
        cut.GenerateMesh();
        Assert.Equal(new[] { 2, 7, 4 }, cut.GetComponent<MeshFilter>().mesh.triangles.Skip(9));

        m = sample.GetComponent<MeshFilter>().mesh;
        // A MeshGenerator with no fields set, checked only by its vertex and index counts, its
        // path length and its first path point.
        Assert.Equal(300, m.vertexCount);
        Assert.Equal(1188, m.triangles.Length);
        Assert.Equal(202, Path(sample).Length);
        Assert.Equal(V(-25, 3.5f), Path(sample)[0]);
    }

    static CutsceneTrigger Cutscene(float x)
    {
        // A 1 by 2 trigger at (x, 1) whose CutsceneTrigger drives its own Animator.
        GameObject go = Trigger("cutscene" + x, x, 1, 1, 2, typeof(Animator), typeof(CutsceneTrigger));
        go.GetComponent<CutsceneTrigger>().anim = go.GetComponent<Animator>();
        return go.GetComponent<CutsceneTrigger>();
    }

    [Fact]
    public void CutsceneTrigger()
    {
        World.Start();
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        // Left of the tutorial: a static camera zone, so the camera is still but for the cutscene.
        World.Load("cutscene", () =>
        {
            // Ground spanning x -40 to -20, walled at x = -40, under a camera zone of the same
            // width centred at x = -30.
            Box("cut_ground", -30, -1, 20, 2);
            Box("cut_wall", -40, 5, 1, 10);
            World.Make("cut_zone", -30, 5, typeof(StaticCameraBounds)).GetComponent<StaticCameraBounds>().camBounds =
                new Bounds(Vector3.zero, new Vector3(20, 30, 0));
            // The trigger at -23 is reached first when walking left from x = 0, and it spawns the
            // intro prefab. The one at -26 runs the camera glide.
            Cutscene(-23).cutscenePrefab = EngineHost.Prefab("intro");
            CutsceneTrigger glide = Cutscene(-26);
            glide.animController = controller;
            glide.camStart = World.Make("cam_start", -35, 3).transform;
            // A child of the camera, as the trigger asks: (-35, 3, -10) once the camera holds the zone.
            glide.camStart.SetParent(Camera.main.transform);
            // SetParent kept the world position (-35, 3) from Make, but this line replaces it with
            // an offset from the camera.
            glide.camStart.localPosition = new Vector3(-5, -2, 0);
        });
        bool between = false;
        for (int i = 0; i < 220; i++)
        {
            World.Hold(1, KeyCode.LeftArrow);
            float x = X(Camera.main);
            // The camera is seen strictly between the zone centre at -30 and the start at -35
            // while no cutscene_object exists yet, which shows the glide was still under way.
            between |= x < -30.01f && x > -34.99f && GameObject.Find("cutscene_object") == null;
        }
        Assert.NotNull(GameObject.Find("intro(Clone)"));
        Assert.True(between);
        Transform cam = Camera.main.transform;
        // The glide stops within 0.01 of the start.
        Assert.True(Vector3.Distance(new Vector3(-35, 3, -10), cam.position) < 0.01f);
        // After the glide, the camera hangs under the cutscene object, whose Animator was given
        // the trigger's controller.
        Assert.Equal("cutscene_object", cam.parent.name);
        Assert.Same(controller, cam.parent.GetComponent<Animator>().runtimeAnimatorController);
        // The ball's two colliders and the head all entered each trigger: one cutscene each.
        Assert.Single(GameObject.FindObjectsOfType<Transform>(), t => t.name == "intro(Clone)");
        Assert.Single(GameObject.FindObjectsOfType<Transform>(), t => t.name == "cutscene_object");
        World.AssertNoExceptions();
    }

    [Fact]
    public void KeyboardDrivesControlsAndIcons()
    {
        World.Start();
        ControlTips tips = null;
        World.Load("tips", () =>
        {
            tips = World.Make("tips", 5, 3, typeof(SpriteRenderer), typeof(ControlTips)).GetComponent<ControlTips>();
            tips.keyboard = new Sprite();
            tips.x360 = new Sprite();
            tips.ps4 = new Sprite();
        });
        EngineHost.Frames(1);
        // After one frame with the keyboard as the active device, the tips show the keyboard
        // sprite and the player's icon is interactIcons[0].
        Assert.Same(tips.keyboard, tips.GetComponent<SpriteRenderer>().sprite);
        Assert.Same(PlayerMgr.Instance.interactIcons[0], PlayerMgr.Instance.GetComponent<SpriteRenderer>().sprite);

        InputDevice d = InputManager.ActiveDevice;
        Assert.Equal("Keyboard", d.Name);
        // The buttons are matched index for index with the keys below. Holding each key must press
        // its own button and no other.
        InputControl[] buttons = { d.Action1, d.Action2, d.Action3, d.Action4, d.LeftBumper, d.RightBumper };
        KeyCode[] keys = { KeyCode.Space, KeyCode.Z, KeyCode.X, KeyCode.V, KeyCode.LeftShift, KeyCode.C };
        for (int i = 0; i < keys.Length; i++)
        {
            World.Hold(1, keys[i]);
            Assert.Equal(i, Array.FindIndex(buttons, b => b.IsPressed));
            Assert.Equal(1, buttons.Count(b => b.IsPressed));
        }
        var axes = new (KeyCode, float, float)[] { (KeyCode.LeftArrow, -1, 0), (KeyCode.A, -1, 0), (KeyCode.RightArrow, 1, 0),
            (KeyCode.D, 1, 0), (KeyCode.UpArrow, 0, 1), (KeyCode.W, 0, 1), (KeyCode.DownArrow, 0, -1), (KeyCode.S, 0, -1) };
        // Both the arrows and WASD must give unit directions along one axis, with 0 on the other.
        foreach (var (key, x, y) in axes)
        {
            World.Hold(1, key);
            Assert.Equal(V(x, y), V(d.Direction.X, d.Direction.Y));
        }
        World.AssertNoExceptions();
    }

    [Fact]
    public void ClothingColour()
    {
        World.Start();
        ClothingColor clothes = null;
        World.Load("clothes", () =>
        {
            GameObject go = World.Make("villager", 5, 1, typeof(ClothingColor));
            clothes = go.GetComponent<ClothingColor>();
            clothes.clothing = new[] { Child(go, "hat", 0, 0.5f, typeof(SpriteRenderer)), Child(go, "coat", 0, 0, typeof(SpriteRenderer)) };
            clothes.clothesColor = Color.red;
        });
        // One frame applies the colour to every SpriteRenderer in the clothing array. Changing
        // clothesColor is picked up again on the next frame.
        EngineHost.Frames(1);
        Assert.All(clothes.clothing, c => Assert.Equal(Color.red, c.GetComponent<SpriteRenderer>().color));
        clothes.clothesColor = Color.blue;
        EngineHost.Frames(1);
        Assert.All(clothes.clothing, c => Assert.Equal(Color.blue, c.GetComponent<SpriteRenderer>().color));
    }
}
