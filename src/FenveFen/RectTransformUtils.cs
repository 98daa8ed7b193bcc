using UnityEngine;

namespace FenveFen
{
    public static class RectTransformUtils
    {
        /// <summary>
        /// Moves the pivot to the centre and shifts the position by as much, so the rect stays
        /// where it was.
        /// </summary>
        public static void CenterPivot(RectTransform rt)
        {
            Vector2 center = new Vector2(0.5f, 0.5f);
            Vector2 shift = center - rt.pivot;
            rt.pivot = center;
            rt.anchoredPosition += new Vector2(shift.x * rt.rect.width, shift.y * rt.rect.height);
        }
    }
}
