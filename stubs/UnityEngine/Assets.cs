// Stand-ins for UnityEngine asset and component types used only as plain values or fields:
// Sprite, Texture, Texture2D, Camera, Canvas, Animator.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite();
        }
    }

    public sealed class Camera : Behaviour
    {
    }

    public sealed class Canvas : Behaviour
    {
        public float scaleFactor { get; } = 1f;

        public static void ForceUpdateCanvases()
        {
        }
    }

    public sealed class Animator : Behaviour
    {
        public void SetTrigger(string name)
        {
        }

        public void Rebind()
        {
        }
    }
}
