// Stand-in for UnityEngine.SphereCollider: keeps its centre and radius.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
    }
}
