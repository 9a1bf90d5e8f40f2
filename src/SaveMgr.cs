using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Keeps the saved values in memory; Save writes them to save.txt under the persistent data path,
/// and Awake reads that file back. One entry a line: kind, key and value, tab-separated.
/// </summary>
public class SaveMgr : MonoBehaviour {
    private const string FILE_NAME = "save.txt";
    private const string BOOL = "bool";
    private const string INT = "int";
    private const string STRING = "string";

    /// <summary>
    /// Singleton instance; it must wake before the scripts that read saves in their Awake
    /// </summary>
    public static SaveMgr Instance;

    private Dictionary<string, bool> bools = new Dictionary<string, bool>();
    private Dictionary<string, int> ints = new Dictionary<string, int>();
    private Dictionary<string, string> strings = new Dictionary<string, string>();

    private void Awake() {
        Instance = this;
        Load();
    }

    private void OnApplicationQuit() {
        Save();
    }

    public bool GetBool(string key, bool defaultValue) {
        bool value;
        return bools.TryGetValue(key, out value) ? value : defaultValue;
    }

    public void SetBool(string key, bool value) {
        bools[key] = value;
    }

    public int GetInt(string key, int defaultValue) {
        int value;
        return ints.TryGetValue(key, out value) ? value : defaultValue;
    }

    public void SetInt(string key, int value) {
        ints[key] = value;
    }

    public string GetString(string key, string defaultValue) {
        string value;
        return strings.TryGetValue(key, out value) ? value : defaultValue;
    }

    public void SetString(string key, string value) {
        strings[key] = value;
    }

    /// <summary>
    /// Writes every value to the save file, replacing what it held
    /// </summary>
    public void Save() {
        StringBuilder text = new StringBuilder();
        foreach (KeyValuePair<string, bool> entry in bools) {
            AppendLine(text, BOOL, entry.Key, entry.Value ? "1" : "0");
        }
        foreach (KeyValuePair<string, int> entry in ints) {
            AppendLine(text, INT, entry.Key, entry.Value.ToString(CultureInfo.InvariantCulture));
        }
        foreach (KeyValuePair<string, string> entry in strings) {
            AppendLine(text, STRING, entry.Key, entry.Value);
        }
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(SavePath(), text.ToString());
    }

    /// <summary>
    /// Reads the save file back, if there is one; lines of an unknown kind are skipped
    /// </summary>
    private void Load() {
        bools.Clear();
        ints.Clear();
        strings.Clear();
        string path = SavePath();
        if (!File.Exists(path)) {
            return;
        }

        foreach (string line in File.ReadAllLines(path)) {
            string[] parts = line.Split('\t');
            if (parts.Length != 3) {
                continue;
            }
            string key = Unescape(parts[1]);
            string value = Unescape(parts[2]);
            switch (parts[0]) {
                case BOOL: bools[key] = value == "1"; break;
                case INT: ints[key] = int.Parse(value, CultureInfo.InvariantCulture); break;
                case STRING: strings[key] = value; break;
                default: break;
            }
        }
    }

    private static string SavePath() {
        return Path.Combine(Application.persistentDataPath, FILE_NAME);
    }

    private static void AppendLine(StringBuilder text, string kind, string key, string value) {
        text.Append(kind).Append('\t').Append(Escape(key)).Append('\t').Append(Escape(value)).Append('\n');
    }

    /// <summary>
    /// Backslash, tab, newline and carriage return become \\, \t, \n and \r, so an entry stays on
    /// one line with exactly two tabs
    /// </summary>
    private static string Escape(string s) {
        if (s == null) {
            return string.Empty;
        }
        return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
    }

    private static string Unescape(string s) {
        StringBuilder result = new StringBuilder();
        for (int i = 0; i < s.Length; i++) {
            if (s[i] == '\\' && i + 1 < s.Length) {
                i++;
                switch (s[i]) {
                    case 't': result.Append('\t'); break;
                    case 'n': result.Append('\n'); break;
                    case 'r': result.Append('\r'); break;
                    default: result.Append(s[i]); break;
                }
            } else {
                result.Append(s[i]);
            }
        }
        return result.ToString();
    }
}
