// Stand-in for UnityEngine.UI.Extensions.RadialLayout: places the active children evenly on a circle
// of radius fDistance, from StartAngle across MinAngle..MaxAngle (degrees), when the layout is
// calculated.
namespace UnityEngine.UI.Extensions
{
    public class RadialLayout : LayoutGroup
    {
        public float fDistance;
        [Range(0f, 360f)] public float MinAngle;
        [Range(0f, 360f)] public float MaxAngle = 360f;
        [Range(0f, 360f)] public float StartAngle;

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();

            int count = 0;
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf)
                {
                    count++;
                }
            }

            if (count == 0)
            {
                return;
            }

            float step = (MaxAngle - MinAngle) / count;
            float angle = StartAngle;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }

                float rad = angle * Mathf.PI / 180f;
                // Only the position is set; the package's layout also centres each child's anchors
                // and pivot and marks them driven.
                child.localPosition = new Vector3(Mathf.Cos(rad) * fDistance, Mathf.Sin(rad) * fDistance, 0f);
                angle += step;
            }
        }
    }
}
