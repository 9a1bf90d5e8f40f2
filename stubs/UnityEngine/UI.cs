// Stand-in for the Unity engine's UnityEngine.UI (Text, Image) and UnityEngine.Events (UnityEvent): no rendering, state for a reader.
using System;

namespace UnityEngine.UI {
  public abstract class Graphic : Behaviour {
    public Color color = Color.white;
  }
  public abstract class MaskableGraphic : Graphic { }

  public class Text : MaskableGraphic {
    public string text = "";
    public Font font;
  }

  public class Image : MaskableGraphic {
    public Sprite sprite;
  }
}

namespace UnityEngine.Events {
  [Serializable]
  public class UnityEvent { }
}
