// Stand-in for TextMeshPro's text types (TMPro.TMP_Text, TextMeshProUGUI): a graphic that stores its
// string as given (rich-text tags included).
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
