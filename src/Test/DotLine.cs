using System;
using UnityEngine;

namespace Test
{
    /// <summary>
    /// A dotted line drawn from one point to another (tutorial hints).
    /// </summary>
    public class DotLine : MonoBehaviour
    {
        /// <summary>
        /// Centres the line between the points, turns it towards the second one and makes it as
        /// long as the distance in canvas units.
        /// </summary>
        public void SetPositions(Transform from, Transform to, float scaleFactor)
        {
            var rectTransform = transform as RectTransform;
            Vector3 delta = to.position - from.position;
            rectTransform.position = (from.position + to.position) / 2f;
            rectTransform.sizeDelta = new Vector2(delta.magnitude / scaleFactor, rectTransform.sizeDelta.y);
            rectTransform.rotation = Quaternion.Euler(0f, 0f, (float) (Math.Atan2(delta.y, delta.x) * 180 / Math.PI));
        }
    }
}
