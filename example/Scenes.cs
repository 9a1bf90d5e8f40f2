using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scenes through the engine stand-in: "main" (managers, camera, player),
/// "tutorial" (a first walk: page, powerups, NPC, checkpoint, wall) and "forest" (far to the
/// right). Start is the engine's part of starting the game; the tests call it too.
/// </summary>
public static class Scenes {
    /// <summary>
    /// Layer the player's ground and wall checks skip (HeadController's IGNORE_PLAYER_MASK), so
    /// pickups and talk zones are not taken for ground.
    /// </summary>
    const int TRIGGER_LAYER = 13;
    const int PLAYER_LAYER = 10;

    /// <summary>
    /// A fresh engine with saves in saveFolder: main, then the tutorial. The game's singletons
    /// (Brain.Instance, Ball.Instance, PlayerMgr.Instance, HUDMgr.Instance...) and
    /// GameObject.Find reach what it built.
    /// </summary>
    public static void Start(string saveFolder) {
        EngineHost.Reset();
        EngineHost.PersistentDataPath = saveFolder;
        // The project's script execution order: the camera manager polls the zones after they
        // have turned themselves off, so the zone it picks is switched on (SceneTransition).
        EngineHost.ExecutionOrder[typeof(CameraMgr)] = 100;
        EngineHost.RegisterScene("main", MainScene);
        EngineHost.RegisterScene("tutorial", TutorialScene);
        EngineHost.RegisterScene("forest", ForestScene);
        EngineHost.LoadScene("main");
        EngineHost.LoadScene("tutorial");
    }

    public static void MainScene() {
        // SaveMgr first: CheckpointMgr.Awake reads saves.
        Make("SaveMgr", 0, 0, typeof(SaveMgr));
        Make("TokenMgr", 0, 0, typeof(TokenMgr)).GetComponent<TokenMgr>().tokens = Data("tokens.xml");
        PageManager pages = Make("PageManager", 0, 0, typeof(PageManager)).GetComponent<PageManager>();
        pages.allBooks = Data("books.xml");
        pages.allLogs = Data("logs.xml");
        Make("PowerupManager", 0, 0, typeof(PowerupManager)).GetComponent<PowerupManager>().powerupNames =
            new string[] { "OnOffBall", "Hover", "Boost", "Magnet", "Throw" };
        Make("CheckpointMgr", 0, 0, typeof(CheckpointMgr)).GetComponent<CheckpointMgr>().checkpointDataFile = Data("checkpoints.xml");
        Make("SceneMgr", 0, 0, typeof(SceneMgr));

        HUDMgr hud = Make("HUDMgr", 0, 0, typeof(HUDMgr)).GetComponent<HUDMgr>();
        hud.messageText = UIText("Message", hud.gameObject);
        hud.menu = Child("Menu", hud.gameObject);
        hud.menuTitle = UIText("MenuTitle", hud.menu);
        hud.menuText = UIText("MenuText", hud.menu);
        hud.teleportMap = Child("TeleportMap", hud.gameObject);
        hud.teleportMapText = UIText("TeleportMapText", hud.teleportMap);
        hud.loadingPopup = Child("LoadingPopup", hud.gameObject);
        hud.menu.SetActive(false);
        hud.teleportMap.SetActive(false);
        hud.loadingPopup.SetActive(false);

        AudioMgr audio = Make("AudioMgr", 0, 0, typeof(AudioSource), typeof(AudioMgr)).GetComponent<AudioMgr>();
        audio.source = audio.GetComponent<AudioSource>();
        audio.clips = new AudioClip[3];
        foreach (Sfx sfx in Enum.GetValues(typeof(Sfx))) {
            audio.clips[(int)sfx] = new AudioClip { name = sfx.ToString() };
        }

        ScreenFade fade = Make("ScreenFade", 0, 0, typeof(Image), typeof(ScreenFade)).GetComponent<ScreenFade>();
        fade.image = fade.GetComponent<Image>();
        fade.image.color = new Color(0, 0, 0, 0);

        FinalNumber final = Make("FinalNumber", 0, 0, typeof(FinalNumber)).GetComponent<FinalNumber>();
        final.seedlingNumberInOrder = 1;
        final.slugNumberInOrder = 2;
        final.birdNumberInOrder = 3;
        final.yetiNumberInOrder = 4;
        Make("CheatMgr", 0, 0, typeof(CheatMgr)).GetComponent<CheatMgr>().allowCheats = true;

        // The camera, and a start zone far from the player so the level's zone takes over.
        CameraMgr cameras = Make("CameraMgr", 0, 0, typeof(CameraMgr)).GetComponent<CameraMgr>();
        cameras.camera = MakeCamera("Main Camera");
        cameras.followCamera = cameras.camera.GetComponent<CameraFollow>();
        cameras.cameraCover = EngineHost.Prefab("CameraCover");
        cameras.cameraCover.AddComponent<SpriteRenderer>();
        FollowCameraBounds start = Make("StartBounds", -1000, -1000, typeof(FollowCameraBounds)).GetComponent<FollowCameraBounds>();
        start.camBounds = new Bounds(Vector3.zero, new Vector3(20, 12, 0));
        start.cameraSize = 5;
        cameras.startBounds = start;

        // The player, riding: the ball on the ground at x = 0 and the head 1 above it.
        PlayerMgr player = Make("PlayerMgr", 0, 1, typeof(SpriteRenderer), typeof(PlayerMgr)).GetComponent<PlayerMgr>();
        player.interactIcons = new List<Sprite> { new Sprite { name = "keyboard_x" }, new Sprite { name = "xbox_x" }, new Sprite { name = "ps4_square" } };
        player.onBall = true;

        GameObject head = Make("Brain", 0, 1.5f, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(HeadController),
            typeof(Brain), typeof(ConnectedBrain), typeof(SetResetPoint), typeof(Animator), typeof(BrainAnimator));
        GameObject ball = Make("Ball", 0, 0.5f, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(CircleCollider2D),
            typeof(ConstantForce2D), typeof(BallController), typeof(AimController), typeof(BallRotation), typeof(Ball), typeof(SetResetPoint));

        head.tag = "Brain";
        head.layer = PLAYER_LAYER;
        // HeadController applies its own gravity; the body adds none.
        head.GetComponent<Rigidbody2D>().gravityScale = 0;
        // BrainAnimator turns the head with an x scale of +-1.7; the box stays 0.8 wide in the world.
        head.transform.localScale = new Vector3(1.7f, 1, 1);
        head.GetComponent<BoxCollider2D>().size = new Vector2(0.8f / 1.7f, 0.8f);
        HeadController control = head.GetComponent<HeadController>();
        control.hoverParticles = Child("HoverParticles", head, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        control.groundCheck = new Vector2(0, -0.5f);
        control.leftWallCheck = new Vector2(-0.5f, 0);
        control.rightWallCheck = new Vector2(0.5f, 0);
        head.GetComponent<Brain>().independent = false;
        head.GetComponent<ConnectedBrain>().body = ball.GetComponent<BallRotation>();
        head.GetComponent<BrainAnimator>().brain = control;
        head.GetComponent<BrainAnimator>().ball = ball.GetComponent<BallController>();

        ball.tag = "Ball";
        ball.layer = PLAYER_LAYER;
        Rigidbody2D ballBody = ball.GetComponent<Rigidbody2D>();
        ballBody.gravityScale = 1;
        ballBody.mass = 1;
        CircleCollider2D[] circles = ball.GetComponents<CircleCollider2D>();
        circles[0].radius = 0.5f;
        // The wide trigger tells the head the ball is near (HeadController.OnTriggerEnter2D).
        circles[1].radius = 1.2f;
        circles[1].isTrigger = true;
        // The scene's tuning: a push and a throw strong enough to roll and throw the ball.
        ball.GetComponent<BallController>().accelSpeed = 400;
        ball.GetComponent<BallController>().throwStrength = 500;
        ball.GetComponent<BallController>().magnetParticles = Child("MagnetParticles", ball, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        AimController aim = ball.GetComponent<AimController>();
        aim.enabled = false;
        aim.brain = head.GetComponent<Rigidbody2D>();
        aim.ballDist = 1;
        aim.throwPreview = Make("ThrowPreview", 0, 0, typeof(MeshFilter), typeof(MeshRenderer), typeof(KinematicMeshGenerator))
            .GetComponent<KinematicMeshGenerator>();
        aim.throwPreview.gameObject.SetActive(false);
        ball.GetComponent<Ball>().independent = false;

        player.ball = ball.GetComponent<Ball>();
        player.brain = head.GetComponent<Brain>();
        cameras.followCamera.target = ball.transform;
    }

    public static void TutorialScene() {
        Level("tutorial", 50, 140);
        // A first walk meets them in this order.
        PageAt("page", 6, "burrower_book_title", 0);
        PowerupAt("OnOffBall", 10, "onoffball_powerup_message");
        PowerupAt("Hover", 13, "hover_powerup_message");
        PowerupAt("Boost", 16, "boost_powerup_message");
        PowerupAt("Magnet", 19, "magnet_powerup_message");
        PowerupAt("Throw", 22, "throw_powerup_message");

        GameObject bubble = EngineHost.Prefab("SpeechBubble");
        SpeechBubble speech = bubble.AddComponent<SpeechBubble>();
        speech.charactersPerSecond = 20;
        speech.bubbleText = bubble.AddComponent<Text>();
        speech.controlIcon = Child("ControlIcon", bubble, typeof(Image)).GetComponent<Image>();
        speech.garbledFont = new Font { name = "Garbled" };

        // Named after its tokens entry: its speech.
        GameObject npc = Make("tutorial_npc", 28, 1, typeof(BoxCollider2D), typeof(NPC));
        npc.layer = TRIGGER_LAYER;
        npc.GetComponent<BoxCollider2D>().size = new Vector2(3, 2);
        npc.GetComponent<BoxCollider2D>().isTrigger = true;
        NPC talker = npc.GetComponent<NPC>();
        talker.npcType = NPCType.kBurrower;
        talker.Static = true;
        talker.sprite = Child("Sprite", npc, typeof(SpriteRenderer));
        talker.speechBubble = speech;

        CheckpointAt("tutorial_checkpoint", 34, 0);
        Make("wall", 40, 5, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().size = new Vector2(1, 10);
    }

    public static void ForestScene() {
        Level("forest", 200, 60);
        CheckpointAt("forest_checkpoint", 200, 1);
    }

    /// <summary>
    /// A level's Scene with its camera (off until its zone switches to it), the camera zone that
    /// does the switch, and a ground of that width, top at y = 0, centred on x.
    /// </summary>
    static void Level(string name, float x, float width) {
        Scene scene = Make(name, x, 0, typeof(Scene)).GetComponent<Scene>();
        scene.sceneName = name;
        scene.camera = MakeCamera(name + "_camera");
        scene.camera.gameObject.SetActive(false);

        GameObject zone = Make(name + "_zone", x, 5, typeof(FollowCameraBounds), typeof(SceneTransition));
        zone.GetComponent<FollowCameraBounds>().camBounds = new Bounds(Vector3.zero, new Vector3(width, 30, 0));
        zone.GetComponent<FollowCameraBounds>().cameraSize = 5;
        zone.GetComponent<SceneTransition>().scene = scene;

        Make(name + "_ground", x, -1, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().size = new Vector2(width, 2);
    }

    static void PageAt(string name, float x, string book, int page) {
        PageCollectible p = Trigger(name, x, 1, 2, typeof(PageCollectible)).GetComponent<PageCollectible>();
        p.bookName = book;
        p.pageNumber = page;
    }

    static void PowerupAt(string powerup, float x, string token) {
        EnablePowerupTrigger p = Trigger(powerup + "_powerup", x, 1, 2, typeof(EnablePowerupTrigger)).GetComponent<EnablePowerupTrigger>();
        p.powerupName = powerup;
        p.messageToken = token;
    }

    /// <summary>
    /// The player lands 1 below a checkpoint when warping to it: on the ground.
    /// </summary>
    static void CheckpointAt(string name, float x, int log) {
        Trigger(name, x, 1.5f, 3, typeof(Checkpoint)).GetComponent<Checkpoint>().logNumber = log;
    }

    static GameObject Trigger(string name, float x, float y, float height, Type script) {
        GameObject go = Make(name, x, y, typeof(BoxCollider2D), script);
        go.layer = TRIGGER_LAYER;
        go.GetComponent<BoxCollider2D>().size = new Vector2(1, height);
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        return go;
    }

    static Camera MakeCamera(string name) {
        GameObject go = Make(name, 0, 0, typeof(Camera), typeof(CameraFollow));
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0, 0, -10);
        Camera cam = go.GetComponent<Camera>();
        cam.orthographicSize = 5;
        cam.aspect = 16f / 9f;
        return cam;
    }

    static Text UIText(string name, GameObject parent) {
        return Child(name, parent, typeof(Text)).GetComponent<Text>();
    }

    /// <summary>
    /// A child at its parent's place.
    /// </summary>
    static GameObject Child(string name, GameObject parent, params Type[] components) {
        GameObject go = new GameObject(name, components);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject Make(string name, float x, float y, params Type[] components) {
        GameObject go = new GameObject(name, components);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    static TextAsset Data(string file) {
        return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", file)));
    }
}
