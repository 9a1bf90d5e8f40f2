// Stand-in for the Unity engine's UnityEngine.UI (Text, Image) and UnityEngine.Events (UnityEvent): no rendering, state for a reader.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI {
  public abstract class Graphic : Behaviour {
    public Color color = Color.white;
    public Material material;
  }
  public abstract class MaskableGraphic : Graphic { }

  public class Text : MaskableGraphic {
    public string text = "";
    public Font font;
    public int fontSize = 14;
  }

  public class Image : MaskableGraphic {
    public Sprite sprite;
    public float fillAmount = 1f;
  }
}

namespace UnityEngine.Events {
  public delegate void UnityAction();

  [Serializable]
  public class UnityEvent {
    [NonSerialized] readonly List<UnityAction> m_Listeners = new List<UnityAction>();
    public void AddListener(UnityAction call) { m_Listeners.Add(call); }
    public void RemoveListener(UnityAction call) { m_Listeners.Remove(call); }
    public void RemoveAllListeners() { m_Listeners.Clear(); }
    public void Invoke() { foreach (UnityAction a in m_Listeners.ToArray()) a(); }
  }
}
