// Stand-in for the engine's UI kit (UnityEngine.UI), TextMesh Pro and the event system: components
// that hold what they show; nothing is drawn.


namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class InputField : Behaviour
    {
        private string _text = string.Empty;
        /// <summary>The label that shows the text.</summary>
        public Text textComponent;
        /// <summary>The end-of-edit listener: a method of a script, with the label as its argument.</summary>
        public Component onEndEditTarget;
        public string onEndEditMethod;

        public string text
        {
            get { return _text; }
            set
            {
                _text = value;
                if (textComponent != null) textComponent.text = value;
            }
        }

        /// <summary>The player typed text and left the field.</summary>
        public void Type(string value)
        {
            text = value;
            if (onEndEditTarget != null) Engine.Call(onEndEditTarget, onEndEditMethod, textComponent);
        }
    }

    public class ScrollRect : Behaviour { }

    public class AspectRatioFitter : Behaviour
    {
        public float aspectRatio = 1f;
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = string.Empty;
    }
}
