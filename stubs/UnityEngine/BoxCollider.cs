// Stand-in for UnityEngine.BoxCollider: keeps its size and centre.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center = Vector3.zero;
    }
}
