using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does (main and tutorial, saves in a fresh folder) and steps it
/// with keys held.
/// </summary>
static class World
{
    public static string SaveFolder;

    public static void Start(string saveFolder = null)
    {
        SaveFolder = saveFolder ?? Path.Combine(Path.GetTempPath(), "platformer-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(SaveFolder);
        Scenes.Start(SaveFolder);
        EngineHost.Frames(2);
    }

    /// <summary>Holds the keys for that many frames.</summary>
    public static void Hold(int frames, params KeyCode[] keys)
    {
        EngineHost.SetKeys(keys);
        EngineHost.Frames(frames);
    }

    /// <summary>Presses the key for one frame and lets it go for the next.</summary>
    public static void Press(KeyCode key)
    {
        Hold(1, key);
        Hold(1);
    }

    /// <summary>Builds an extra scene of the test's own objects (they get their fields before Awake).</summary>
    public static void Load(string name, Action build)
    {
        EngineHost.RegisterScene(name, build);
        EngineHost.LoadScene(name);
    }

    public static GameObject Make(string name, float x, float y, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    public static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    /// <summary>No script threw (the engine logs and swallows script exceptions, as Unity does).</summary>
    public static void AssertNoExceptions()
    {
        Assert.Empty(EngineHost.Exceptions);
    }
}
