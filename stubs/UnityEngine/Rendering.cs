// Stand-in for Unity's mesh renderers, 3D text, physics ray casts and gizmos. Nothing is drawn and
// there is no physics scene: a ray hits nothing.
namespace UnityEngine
{
    public class MeshRenderer : Renderer { }
    public class TextMesh : Component { public string text = ""; public Color color = Color.white; }
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }
    public struct RaycastHit { public Transform transform { get; internal set; } }
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit) { hit = default(RaycastHit); return false; }
    }
    public static class Gizmos
    {
        public static Color color;
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
