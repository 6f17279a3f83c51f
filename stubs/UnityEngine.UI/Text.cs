// Stand-in for UnityEngine.UI.Text: a graphic that stores its string as given.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }
}
