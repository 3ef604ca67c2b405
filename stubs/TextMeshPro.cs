// Stand-in for TextMesh Pro (TMPro): a UI text graphic holding its values.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text { get; set; } = "";
        public float lineSpacing { set { } }
        public Vector4 margin { set { } }

        public void SetText(string sourceText) { text = sourceText; }
    }
}
