// Stand-in for UnityEngine.RectTransformUtility: screen points are the cameras' plain projection
// (Camera.WorldToScreenPoint gives x, y back), and a rect's local point is measured from its world position.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector2 world = cam == null ? screenPoint : (Vector2)cam.ScreenToWorldPoint(screenPoint);
            Vector2 origin = rect.position;
            localPoint = new Vector2(world.x - origin.x, world.y - origin.y);
            return true;
        }
    }
}
