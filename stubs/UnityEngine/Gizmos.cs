// Plain stand-in of Unity's editor gizmos: nothing is drawn, what is set is kept.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireMesh(Mesh mesh, Vector3 position)
        {
        }
    }
}
