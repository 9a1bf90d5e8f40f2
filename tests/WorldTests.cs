/*
 * Plays the game through world features and checks what they save and show: powerup pickups, book
 * pages and logs, checkpoints and warps, hazards that reset the player, camera zones with their
 * letterbox bars, NPC dialog, and the saved five-digit final number. Extra objects come from
 * World.Load scenes built with Trigger and Npc. Saved state is checked by starting again in the
 * same save folder, either after play through QuitAndRestart or with values written first through
 * StartWithSave. A few tests call managers directly, without play, to cover edge cases.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WorldTests
{
    static HUDMgr Hud { get { return HUDMgr.Instance; } }
    static float Fade { get { return ScreenFade.Instance.image.color.a; } }
    static float BallX { get { return Ball.Instance.transform.position.x; } }

    /// <summary>
    /// Moves only the ball to x, at the height 0.5 where it rests on the ground; the head is not
    /// moved here.
    /// </summary>
    static void Put(float x)
    {
        Ball.Instance.transform.position = new Vector3(x, 0.5f, 0);
    }

    /// <summary>
    /// Quits and starts again in the same save folder, so the new session reads what the old one
    /// saved.
    /// </summary>
    static void QuitAndRestart()
    {
        EngineHost.Quit();
        World.Start(World.SaveFolder);
    }

    /// <summary>
    /// The setup writes into the first session's SaveMgr and saves it; the test then runs in a
    /// second session started from that folder.
    /// </summary>
    static void StartWithSave(Action<SaveMgr> save)
    {
        World.Start();
        save(SaveMgr.Instance);
        SaveMgr.Instance.Save();
        World.Start(World.SaveFolder);
    }

    /// <summary>
    /// Builds a 1 by 3 trigger box on layer 13 centered at y = 1, spanning y -0.5 to 2.5, so a ball
    /// at y = 0.5 passes through it at x.
    /// </summary>
    static GameObject Trigger(string name, float x, params Type[] types)
    {
        GameObject go = World.Make(name, x, 1, types);
        go.layer = 13;
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(1, 3);
        box.isTrigger = true;
        return go;
    }

    /// <summary>
    /// Needs a started world, because it borrows the tutorial NPC's speech bubble. The NPC is made
    /// static with a bare sprite object, and T must be among types for GetComponent to find it.
    /// </summary>
    static T Npc<T>(string name, float x, NPCType type, params Type[] types) where T : NPC
    {
        SpeechBubble bubble = World.Find<NPC>("tutorial_npc").speechBubble;
        T npc = Trigger(name, x, types).GetComponent<T>();
        npc.npcType = type;
        npc.Static = true;
        npc.sprite = new GameObject("sprite");
        npc.speechBubble = bubble;
        return npc;
    }

    static SpeechBubble Bubble(string npc)
    {
        return World.Find<NPC>(npc).GetComponentInChildren<SpeechBubble>();
    }

    /// <summary>
    /// Three frames let the ball settle in the NPC's trigger, X starts the talk, and holding Z
    /// completes the typed line, as TalkToNpc shows Z doing, before the bubble's text is read.
    /// </summary>
    static string Talk(float x, string npc)
    {
        Put(x);
        World.Hold(3);
        World.Press(KeyCode.X);
        World.Hold(3, KeyCode.Z);
        return Bubble(npc).bubbleText.text;
    }

    /// <summary>
    /// Waits 5 frames, then one press of Z moves the dialog on a line.
    /// </summary>
    static void Next()
    {
        World.Hold(5);
        World.Press(KeyCode.Z);
    }

    /// <summary>
    /// Passes when the two points lie less than 0.001 apart; the message shows both.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual);
    }

    [Fact]
    public void PowerupPickup()
    {
        World.Start();
        // 83 frames right from the start reach the OnOffBall pickup.
        World.Hold(83, KeyCode.RightArrow);
        Assert.Equal("You can now hop on and off the ball.", Hud.messageText.text);
        Assert.Contains(AudioMgr.Instance.source.OneShots, c => c.name == "kPowerupCollected");
        Assert.True(World.Find<EnablePowerupTrigger>("OnOffBall_powerup") == null);
        // After a restart, OnOffBall is still enabled and Hover never was.
        QuitAndRestart();
        Assert.True(PowerupManager.Instance.Enabled("OnOffBall"));
        Assert.False(PowerupManager.Instance.Enabled("Hover"));
        // UnlockAll takes effect in the running session, yet after starting again in the same
        // folder neither OnOffBall nor Throw is enabled.
        PowerupManager.Instance.resetAllPowerups();
        PowerupManager.Instance.UnlockAll();
        Assert.True(PowerupManager.Instance.Enabled("Throw"));
        World.Start(World.SaveFolder);
        Assert.False(PowerupManager.Instance.Enabled("OnOffBall"));
        Assert.False(PowerupManager.Instance.Enabled("Throw"));
        World.AssertNoExceptions();
    }

    [Fact]
    public void Pages()
    {
        World.Start();
        World.Load("discover", () =>
        {
            PageDiscoverable d = Trigger("discoverable", 3, typeof(PageDiscoverable)).GetComponent<PageDiscoverable>();
            d.book = "seedling_book_title";
            d.pageNumber = 1;
        });
        // 60 frames right reach the discoverable page at x = 3; the message names the book by its
        // display title.
        World.Hold(60, KeyCode.RightArrow);
        Assert.Equal("Collected page 1 of Sayings of the Burrowers", Hud.messageText.text);
        Assert.True(GameObject.Find("page") == null);
        QuitAndRestart();
        PageManager pages = PageManager.Instance;
        Assert.True(GameObject.Find("page") == null);
        Book burrower = pages.getBook("burrower_book_title");
        // The saved state has one burrower page, index 0, collected. Seedling page 1 is
        // discovered, but GetAnyPagesFound stays false because it was not collected.
        Assert.True(pages.PageCollected("burrower_book_title", 0));
        Assert.Equal(1, burrower.GetNumberPagesCollected());
        Assert.False(burrower.GetAllPagesFound());
        Assert.True(pages.getBook("seedling_book_title").GetPages()[1].discovered);
        Assert.False(pages.getBook("seedling_book_title").GetAnyPagesFound());
        Assert.Equal(5, pages.getBookCount());
        Assert.Equal(5, pages.getBooks().Count);
        // A title that was never used returns null.
        Assert.Null(pages.getBook("no_book"));
        Assert.Equal(2, pages.getLogs().Count);
        Assert.StartsWith("Log 02: The Forest", pages.getLogs()[1].title);
        Assert.Contains("\nA round companion", pages.getLogs()[0].text);
        World.AssertNoExceptions();
    }

    [Fact]
    public void Checkpoints()
    {
        StartWithSave(s => s.SetBool("forest_checkpoint_discovered", true));
        // x = 34 is at the tutorial checkpoint. Pressing X there opens the log menu, collects log
        // 0, and saves the checkpoint as discovered and last touched.
        Put(34);
        World.Hold(3);
        World.Press(KeyCode.X);
        Assert.True(Hud.menu.activeSelf);
        Assert.Equal("Log 01: Waking Up", Hud.menuTitle.text);
        Assert.True(PageManager.Instance.getLogs()[0].collected);
        Assert.True(SaveMgr.Instance.GetBool("tutorial_checkpoint_discovered", false));
        Assert.Equal("tutorial_checkpoint", SaveMgr.Instance.GetString("last_touched", null));
        // Z closes the menu; X then opens the teleport map, which lists the discovered checkpoints
        // with > before the selected one.
        World.Press(KeyCode.Z);
        World.Press(KeyCode.X);
        Assert.Equal("> tutorial_checkpoint\nforest_checkpoint", Hud.teleportMapText.text);
        // Down selects the forest and X confirms; 10 frames later the map is closed, the loading
        // popup shows and the fade has passed 0.3.
        World.Press(KeyCode.DownArrow);
        World.Press(KeyCode.X);
        World.Hold(10);
        Assert.False(Hud.teleportMap.activeSelf);
        Assert.True(Hud.loadingPopup.activeSelf);
        Assert.True(Fade > 0.3f);
        // After 60 more frames the load is done: no fade, the tutorial checkpoint object is gone,
        // and the forest scene and camera are current with the ball near x = 200.
        World.Hold(60);
        Assert.False(Hud.loadingPopup.activeSelf);
        Assert.Equal(0, Fade);
        Assert.True(GameObject.Find("tutorial_checkpoint") == null);
        Assert.Equal("forest", SceneMgr.Instance.GetCurrentScene().sceneName);
        Assert.Equal("forest_camera", CameraMgr.Instance.camera.name);
        Assert.Equal(200, BallX, 1);
        Assert.Equal("forest_checkpoint", SaveMgr.Instance.GetString("last_touched", null));
        // Pressing G and waiting 60 frames brings the ball back to the tutorial, near the
        // checkpoint at x = 34.
        World.Press(KeyCode.G);
        World.Hold(60);
        Assert.Equal("tutorial", SceneMgr.Instance.GetCurrentScene().sceneName);
        Assert.Equal(34, BallX, 1);
        World.AssertNoExceptions();
    }

    [Fact]
    public void Reset()
    {
        World.Start();
        AudioSource sfx = null;
        // sfx is assigned inside the build action; its OneShots list records each sound played.
        World.Load("reset", () =>
        {
            Trigger("reset_point", 3, typeof(ResetPoint));
            GameObject hazard = Trigger("hazard", 8, typeof(AudioSource), typeof(ResetTrigger));
            sfx = hazard.GetComponent<AudioSource>();
            sfx.clip = new AudioClip { name = "death" };
            hazard.GetComponent<ResetTrigger>().deathSfx = sfx;
        });
        // 75 frames right carry the riding player into the hazard at x = 8: the death sound plays
        // and the fade starts.
        World.Hold(75, KeyCode.RightArrow);
        Assert.NotEmpty(sfx.OneShots);
        Assert.True(Fade > 0.3f);
        // 50 frames later the ball and head are both back at the reset point, x = 3, and the fade
        // is gone.
        World.Hold(50);
        Assert.Equal(3, BallX, 1);
        Assert.Equal(3, Brain.Instance.transform.position.x, 1);
        Assert.Equal(0, Fade);
        int sounds = sfx.OneShots.Count;
        // Z gets off and 20 frames let the head land; the ball alone is then put in the hazard.
        // Two frames later it is back at 3 with no fade and no new sound.
        World.Press(KeyCode.Z);
        World.Hold(20);
        Put(8);
        World.Hold(2);
        Assert.Equal(3, BallX, 1);
        Assert.Equal(0, Fade);
        Assert.Equal(sounds, sfx.OneShots.Count);
        World.AssertNoExceptions();
    }

    [Fact]
    public void CameraZones()
    {
        World.Start();
        World.Load("cams", () =>
        {
            // A second scene, "cams", centered at x = 130: its own camera starts inactive, and a
            // 16 by 6 zone at (130, 3) switches to it.
            Scene scene = World.Make("cams", 130, 0, typeof(Scene)).GetComponent<Scene>();
            scene.sceneName = "cams";
            scene.camera = World.Make("cams_camera", 0, 0, typeof(Camera), typeof(CameraFollow)).GetComponent<Camera>();
            scene.camera.transform.position = new Vector3(0, 0, -10);
            scene.camera.gameObject.SetActive(false);
            GameObject zone = World.Make("cams_zone", 130, 3, typeof(StaticCameraBounds), typeof(SceneTransition));
            zone.GetComponent<StaticCameraBounds>().camBounds = new Bounds(Vector3.zero, new Vector3(16, 6, 0));
            zone.GetComponent<SceneTransition>().scene = scene;
            World.Make("cams_ground", 130, -1, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().size = new Vector2(30, 2);
        });
        Camera tutorial = CameraMgr.Instance.camera;
        // x = -18 is near the tutorial zone's left edge at -20, so after 100 frames the camera's x
        // is clamped.
        Put(-18);
        World.Hold(100);
        // The tutorial zone (x -20 to 120) less half the 16:9 view of size 5.
        Near(new Vector3(-20 + 5 * 16f / 9f, 1.5f, -10), tutorial.transform.position);
        // Three frames after the ball is moved into the zone, the cams camera and scene take over
        // and the tutorial camera is turned off.
        Put(130);
        World.Hold(3);
        Camera cam = CameraMgr.Instance.camera;
        Assert.Equal("cams_camera", cam.name);
        Assert.Equal("cams", SceneMgr.Instance.GetCurrentScene().sceneName);
        Assert.False(tutorial.gameObject.activeSelf);
        Near(new Vector3(130, 3, -10), cam.transform.position);
        // Fit to the width 16: size 16 / (16/9) / 2 = 4.5, bars 1.5 high.
        Assert.Equal(4.5f, cam.orthographicSize, 3);
        Assert.True(cam.transform.GetChild(0).gameObject.activeSelf);
        // Child 0 is a bar: the view is 2 * 4.5 = 9 high and the zone 6, so each bar is (9 - 6) /
        // 2 = 1.5 high and 16 wide.
        Near(new Vector3(16, 1.5f, 1), cam.transform.GetChild(0).localScale);
        // Back at x = 0, the tutorial camera returns with size 5, its follow enabled again and its
        // bar hidden.
        Put(0);
        World.Hold(3);
        Assert.Same(tutorial, CameraMgr.Instance.camera);
        Assert.Equal("tutorial", SceneMgr.Instance.GetCurrentScene().sceneName);
        Assert.Equal(5, tutorial.orthographicSize, 3);
        Assert.True(tutorial.GetComponent<CameraFollow>().enabled);
        Assert.False(tutorial.transform.GetChild(0).gameObject.activeSelf);
        World.AssertNoExceptions();
    }

    [Fact]
    public void TalkToNpc()
    {
        World.Start();
        // The SpriteRenderer on PlayerMgr turns on near the NPC at x = 27 and off while the player
        // talks.
        SpriteRenderer icon = PlayerMgr.Instance.GetComponent<SpriteRenderer>();
        Assert.False(icon.enabled);
        Put(27);
        World.Hold(3);
        Assert.True(icon.enabled);
        World.Press(KeyCode.X);
        SpeechBubble bubble = Bubble("tutorial_npc");
        Assert.False(icon.enabled);
        // The burrower book is incomplete at the start, so the bubble uses the Garbled font.
        Assert.Equal("Garbled", bubble.bubbleText.font?.name);
        // Right arrow during the talk leaves the ball within 2 of x = 27.
        World.Hold(15, KeyCode.RightArrow);
        Assert.Equal(27, BallX, 2);
        // After 15 frames the bubble shows 3 to 10 characters; 15 frames holding X add 12 to 20
        // more, so X speeds up the typing.
        int slow = bubble.bubbleText.text.Length;
        World.Hold(15, KeyCode.X);
        Assert.InRange(slow, 3, 10);
        Assert.InRange(bubble.bubbleText.text.Length - slow, 12, 20);
        // The bubble text is passed as the expected start, so this checks that what is shown so
        // far is a prefix of the full line.
        Assert.StartsWith(bubble.bubbleText.text, "Oh! A head without a body. That is new.");
        World.Press(KeyCode.Z);
        Assert.Equal("Oh! A head without a body. That is new.", bubble.bubbleText.text);
        Next();
        Assert.Equal("Your rolling friend seems eager to carry you.", bubble.bubbleText.text);
        Next();
        Assert.Equal("Try hopping on and see where it takes you.", bubble.bubbleText.text);
        Assert.False(PlayerMgr.Instance.CanAct());
        // After the last line, one more frame destroys the bubble, lets the player act, shows the
        // sprite again, and right arrow moves the ball once more.
        Next();
        World.Hold(1);
        Assert.True(bubble == null);
        Assert.True(PlayerMgr.Instance.CanAct());
        Assert.True(icon.enabled);
        World.Hold(10, KeyCode.RightArrow);
        Assert.True(BallX > 27.1f);
        World.AssertNoExceptions();
    }

    [Fact]
    public void ChiefsTellDigits()
    {
        StartWithSave(s => s.SetInt("FinalNumber", 98765));
        World.Load("chiefs", () =>
        {
            // %0 in each token marks where the chief's digit goes.
            World.Make("ChiefTokens", 0, 0, typeof(TokenMgr)).GetComponent<TokenMgr>().tokens =
                new TextAsset("<tokens><token name=\"chief\">Digit %0</token><token name=\"slug_chief\">Slime %0</token></tokens>");
            Npc<ChiefNPC>("chief", -6, NPCType.kSeedling, typeof(ChiefNPC));
            // The slug chief gets a kinematic body, one slime object for all three slime fields,
            // and one segment for both segment fields.
            SlugChiefNPC slug = Npc<SlugChiefNPC>("slug_chief", -14, NPCType.kSlug, typeof(Rigidbody2D), typeof(ConstantForce2D), typeof(SlugChiefNPC));
            slug.GetComponent<Rigidbody2D>().isKinematic = true;
            slug.midSlime = slug.leftSlime = slug.rightSlime = World.Make("slime", -14, 1, typeof(SlugSlime)).GetComponent<SlugSlime>();
            slug.leftSegment = slug.rightSegment = new GameObject("segment");
        });
        // 98765: the seedling's digit is index 1, the slug's index 2.
        Assert.Equal("Digit 6", Talk(-6, "chief"));
        // Next moves past the chief's line before the slug chief is visited.
        Next();
        Assert.Equal("Slime 7", Talk(-14, "slug_chief"));
        World.AssertNoExceptions();
    }

    [Fact]
    public void CheatCollectsAll()
    {
        World.Start();
        // Keypad9 collects everything; after a restart, every book and log is collected and no
        // page object remains, so the cheat saved it all.
        World.Press(KeyCode.Keypad9);
        QuitAndRestart();
        Assert.All(PageManager.Instance.getBooks(), b => Assert.True(b.GetAllPagesFound()));
        Assert.All(PageManager.Instance.getLogs(), l => Assert.True(l.collected));
        Assert.True(GameObject.Find("page") == null);
        World.AssertNoExceptions();
    }

    [Fact]
    public void GarbledFontOnlyWhileBookIncomplete()
    {
        World.Start();
        SpeechBubble prefab = World.Find<NPC>("tutorial_npc").speechBubble;
        List<Font> fonts = new List<Font>();
        // A fresh bubble is made before each page is collected: with 0 or 1 burrower pages it is
        // Garbled, and after pages 0 and 1 it gets no font, so two pages make burrowers
        // understandable.
        for (int page = 0; page < 3; page++)
        {
            SpeechBubble bubble = UnityEngine.Object.Instantiate(prefab);
            bubble.SetUnderstandable(NPCType.kBurrower);
            fonts.Add(bubble.bubbleText.font);
            PageManager.Instance.CollectPage("burrower_book_title", page);
        }
        Assert.Equal("Garbled", fonts[0].name);
        Assert.Equal("Garbled", fonts[1].name);
        Assert.Null(fonts[2]);
    }

    [Fact]
    public void OwnedPowerupShowsNothing()
    {
        World.Start();
        // With Hover already owned, 10 frames at its pickup, x = 13, show no message, play no
        // sound and leave the pickup in place.
        PowerupManager.Instance.EnablePowerup("Hover");
        Put(13);
        World.Hold(10);
        Assert.Equal("", Hud.messageText.text);
        Assert.Empty(AudioMgr.Instance.source.OneShots);
        Assert.NotNull(World.Find<EnablePowerupTrigger>("Hover_powerup"));
    }

    [Fact]
    public void WarpToUndiscoveredOrUnknownCheckpointIsRefused()
    {
        World.Start();
        // The forest has not been discovered, "nowhere" is unknown, and this fresh save has
        // touched no checkpoint, so none of the three warps may start.
        CheckpointMgr.Instance.WarpToCheckpoint("forest_checkpoint");
        CheckpointMgr.Instance.WarpToCheckpoint("nowhere");
        CheckpointMgr.Instance.WarpToLastCheckpoint();
        World.Hold(50);
        Assert.False(Hud.loadingPopup.activeSelf);
        Assert.Equal(0, Fade);
        Assert.Equal("tutorial", SceneMgr.Instance.GetCurrentScene().sceneName);
        Assert.True(GameObject.Find("forest") == null);
        Assert.Equal(0, BallX, 1);
        World.AssertNoExceptions();
    }

    [Fact]
    public void CameraZoneFitBarsAndFollowClamp()
    {
        World.Start();
        Camera cam = new GameObject("cam", typeof(Camera)).GetComponent<Camera>();
        GameObject top = new GameObject("top"), bottom = new GameObject("bottom");
        StaticCameraBounds zone = new GameObject("zone", typeof(StaticCameraBounds)).GetComponent<StaticCameraBounds>();
        // Aspect 2 and size 3 give a view 12 wide and 6 high.
        cam.aspect = 2;
        cam.orthographicSize = 3;
        // Extents (8,3), size 3, aspect 2: fit to the width, size 4, bars 1 high.
        zone.camBounds = new Bounds(Vector3.zero, new Vector3(16, 6, 0));
        zone.AdjustCamera(cam, top, bottom);
        Assert.Equal(4, cam.orthographicSize, 3);
        Assert.True(bottom.activeSelf);
        // With size 4 the view is 16 by 8, so each bar is (8 - 6) / 2 = 1 high, centered at ±(3 +
        // 0.5) = ±3.5.
        Near(new Vector3(16, 1, 1), top.transform.localScale);
        Near(new Vector3(0, 3.5f, 1), top.transform.localPosition);
        Near(new Vector3(0, -3.5f, 1), bottom.transform.localPosition);
        cam.orthographicSize = 3;
        zone.camBounds = new Bounds(Vector3.zero, new Vector3(10, 8, 0));
        zone.AdjustCamera(cam, top, bottom);
        // Fit to the height 8: size 4, view 16 wide, bars 3 wide at the sides.
        Assert.Equal(4, cam.orthographicSize, 3);
        // The view is 16 wide against a zone 10 wide, so the side bars are (16 - 10) / 2 = 3 wide;
        // the left one is centered at -(5 + 1.5) = -6.5.
        Near(new Vector3(3, 8, 1), top.transform.localScale);
        Near(new Vector3(-6.5f, 0, 1), bottom.transform.localPosition);
        cam.orthographicSize = 3;
        // A 12 by 6 zone matches the 12 by 6 view exactly: the size stays 3 and the bars are
        // hidden.
        zone.camBounds = new Bounds(Vector3.zero, new Vector3(12, 6, 0));
        zone.AdjustCamera(cam, top, bottom);
        Assert.Equal(3, cam.orthographicSize, 3);
        Assert.False(top.activeSelf);
        FollowCameraBounds follow = World.Make("follow", 7, 2, typeof(FollowCameraBounds)).GetComponent<FollowCameraBounds>();
        follow.camBounds = new Bounds(Vector3.zero, new Vector3(10, 20, 0));
        Bounds bounds = follow.GetFollowBounds(cam);
        // With size 3 the view's half-extents are 6 by 3. The zone's half-width 5 minus 6 falls
        // below 0 and becomes 0, and its half-height 10 minus 3 is 7; the bounds are centered on
        // the object's position (7, 2).
        Near(new Vector3(0, 7, 0), bounds.extents);
        Near(new Vector3(7, 2, 0), bounds.center);
        // A follow zone lower than the view (size 4) but wider (30 > 16): bars 1 high top and bottom.
        follow.camBounds = new Bounds(Vector3.zero, new Vector3(30, 6, 0));
        // cameraSize 4 gives a view 8 high, so each bar is (8 - 6) / 2 = 1 high and spans the
        // zone's 30 width.
        follow.cameraSize = 4;
        follow.AdjustCamera(cam, top, bottom);
        Assert.True(top.activeSelf && bottom.activeSelf);
        Near(new Vector3(30, 1, 1), top.transform.localScale);
    }

    [Fact]
    public void FinalNumberDigits()
    {
        World.Start();
        // A fresh save already holds a FinalNumber between 0 and 99999, since the default -1 would
        // fail.
        Assert.InRange(SaveMgr.Instance.GetInt("FinalNumber", -1), 0, 99999);
        StartWithSave(s => s.SetInt("FinalNumber", 98765));
        FinalNumber number = FinalNumber.Instance;
        Assert.Equal(98765, number.getFullNumber());
        // Index 0 is the ones place: 98765 gives 5 at index 0 and 9 at index 4.
        Assert.Equal(5, number.getDigit(0));
        Assert.Equal(9, number.getDigit(4));
        // Burrower maps to index 0, nester to 3 and yeti to 4; a type with no index, such as 99,
        // gives 0.
        Assert.Equal(5, number.getDigit(NPCType.kBurrower));
        Assert.Equal(8, number.getDigit(NPCType.kNester));
        Assert.Equal(9, number.getDigit(NPCType.kYeti));
        Assert.Equal(0, number.getDigit((NPCType)99));
    }

    [Fact]
    public void PagesOutOfRangeOrOfUnknownBooksAreIgnored()
    {
        World.Start();
        PageManager pages = PageManager.Instance;
        Book nester = pages.getBook("nester_book_title");
        // Page indices 1, 3 and 5 all lie outside the nester book, so none of the three calls
        // changes it.
        nester.SetPageCollected(1);
        nester.SetPageDiscovered(5);
        pages.CollectPage("nester_book_title", 3);
        Assert.False(nester.GetAnyPagesFound());
        Assert.False(nester.GetPages()[0].discovered);
        // After CollectPage on an unknown title, getBook returns an empty book for it rather than
        // the null a never-used title gives, yet the book count stays 5.
        pages.CollectPage("unknown_book", 0);
        Assert.Equal(0, pages.getBook("unknown_book").PageCount());
        Assert.Equal(5, pages.getBookCount());
        World.AssertNoExceptions();
    }

    [Fact]
    public void GetOffBeforeAnyZoneIsActiveMovesTheCameraTarget()
    {
        World.Start();
        // Scenes.Start runs again with no frame stepped, so the frame holding Z is the new scene's
        // first, before any camera zone has become active.
        Scenes.Start(World.SaveFolder);
        World.Hold(1, KeyCode.Z);
        Assert.True(Brain.Instance.IsIndependent());
        Assert.Same(Brain.Instance.transform, CameraMgr.Instance.player);
        Assert.Same(Brain.Instance.transform, CameraMgr.Instance.followCamera.target);
        World.AssertNoExceptions();
    }
}
