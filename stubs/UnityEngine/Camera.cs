// Stand-in for UnityEngine.Camera: one world unit is one screen pixel, with the world origin at
// the centre of the screen (a pixel-perfect 2D camera).
namespace UnityEngine
{
    public class Camera : MonoBehaviour
    {
        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x + Screen.width / 2f, position.y + Screen.height / 2f, position.z);
        }
    }
}
