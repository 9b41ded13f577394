// Stand-in for UnityEngine.Collider (no physics here).
namespace UnityEngine
{
    public class Collider : Component
    {
    }
}
