// Stand-in for TextMesh Pro's UI text component (text kept as set, rich-text tags included).
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text = "";
    }
}
