// Stand-in for UnityEngine.UI.Image (a graphic holding a sprite and a fill amount) and RawImage.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }

        public float fillAmount { get; set; } = 1f;
    }

    public class RawImage : MaskableGraphic
    {
    }
}
