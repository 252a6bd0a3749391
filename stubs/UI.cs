// Plain stand-in for UnityEngine.UI and TMPro; nothing is drawn.
namespace UnityEngine.UI
{
    public class Button : MonoBehaviour { }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.MonoBehaviour
    {
        public string text;
        public UnityEngine.Color color;
        public FontStyles fontStyle;
    }

    [System.Flags]
    public enum FontStyles { Italic = 2 }
}
