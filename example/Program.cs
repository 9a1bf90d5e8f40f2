using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: does the engine's part (scenes, frames, keys) and plays a key script read from
/// standard input, one status line after each script line.
/// </summary>
public static class Program {
    public static void Main(string[] args) {
        string saveFolder = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("SAVE_DIR");
        if (string.IsNullOrEmpty(saveFolder)) {
            saveFolder = Path.Combine(Path.GetTempPath(), "platformer-save-" + Guid.NewGuid().ToString("N"));
        }
        Directory.CreateDirectory(saveFolder);
        // A first start begins as if the player had reached the forest once.
        if (!File.Exists(Path.Combine(saveFolder, "save.txt"))) {
            File.Copy(Path.Combine(AppContext.BaseDirectory, "start-save.txt"), Path.Combine(saveFolder, "save.txt"));
        }

        Scenes.Start(saveFolder);

        // Each line: FRAMES [KEY ...] — those keys held for that many frames.
        string line;
        while ((line = Console.In.ReadLine()) != null) {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) {
                continue;
            }
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            KeyCode[] keys = new KeyCode[words.Length - 1];
            for (int i = 1; i < words.Length; i++) {
                keys[i - 1] = (KeyCode)Enum.Parse(typeof(KeyCode), words[i], true);
            }
            EngineHost.SetKeys(keys);
            EngineHost.Frames(int.Parse(words[0], CultureInfo.InvariantCulture));
            Console.WriteLine(Status());
        }

        // OnApplicationQuit: the game saves.
        EngineHost.Quit();
    }

    static string Status() {
        Brain head = Brain.Instance;
        HUDMgr hud = HUDMgr.Instance;
        string menu = "-";
        if (hud.menu.activeSelf) {
            menu = hud.menuTitle.text + ": " + hud.menuText.text;
        } else if (hud.teleportMap.activeSelf) {
            menu = "map: " + hud.teleportMapText.text;
        }
        Scene scene = SceneMgr.Instance.GetCurrentScene();
        return string.Format(CultureInfo.InvariantCulture,
            "frame {0} | head {1} {2} | ball {3} | {4} | clip {5} | msg \"{6}\" | menu \"{7}\" | scene {8}",
            EngineHost.CurrentFrame,
            Pos(head.transform.position), head.GetComponent<HeadController>().GetState(),
            Pos(Ball.Instance.transform.position),
            head.IsIndependent() ? "walking" : "riding",
            head.GetComponent<Animator>().CurrentClip ?? "-",
            OneLine(hud.messageText.text), OneLine(menu),
            scene != null ? scene.sceneName : "-");
    }

    static string Pos(Vector3 p) {
        return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", p.x, p.y);
    }

    static string OneLine(string text) {
        return text.Replace("\r", "").Replace("\n", " / ");
    }
}
