using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Looks up the game's texts by token name, read from an XML file of
/// &lt;token name="..."&gt;text&lt;/token&gt; entries
/// </summary>
public class TokenMgr : MonoBehaviour {
    /// <summary>
    /// Singleton instance
    /// </summary>
    public static TokenMgr Instance;

    /// <summary>
    /// .XML file containing the tokens; the root element must come first
    /// </summary>
    public TextAsset tokens;

    private Dictionary<string, string> texts;

    private void Awake() {
        Instance = this;
        Load();
    }

    /// <summary>
    /// Returns the text of the token, or string.Empty for an unknown token
    /// </summary>
    public string GetText(string token) {
        string text;
        if (texts.TryGetValue(token, out text)) {
            return text;
        }
        return string.Empty;
    }

    /// <summary>
    /// Reads every token. The text and each of its lines lose their leading and trailing
    /// whitespace, so an indented multi-line entry (NPC speech, one line a speech line) reads clean.
    /// </summary>
    private void Load() {
        texts = new Dictionary<string, string>();
        if (tokens == null) {
            return;
        }

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(tokens.text);

        XmlNode root = doc.DocumentElement;
        foreach (XmlNode node in root.ChildNodes) {
            string name = node.Attributes["name"].Value;
            string[] lines = node.InnerText.Trim().Split('\n');
            for (int i = 0; i < lines.Length; i++) {
                lines[i] = lines[i].Trim();
            }
            texts[name] = string.Join("\n", lines);
        }
    }
}
