// Stand-in for TextMesh Pro (TMPro): the UI and the 3D text components keep their text and colour.
// The game's own TMPro.FastAction stays in src/.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text = string.Empty;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
