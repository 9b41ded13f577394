// Stand-in for UnityEngine.Mesh: only its bounds.
namespace UnityEngine
{
    public class Mesh : Object
    {
        public Bounds bounds;
    }
}
