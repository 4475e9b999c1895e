// Stand-in for Unity's UI package (InputField, RawImage, Image) and TextMeshPro's TextMeshProUGUI:
// components that hold their text, texture or sprite; nothing is drawn.
using UnityEngine;

namespace UnityEngine.UI
{
    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class RawImage : Behaviour
    {
        public Texture texture;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}
