// Stand-in for UnityEngine.Input: the host presses keys; a key-up lasts one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition = Vector3.zero;
        private static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        public static bool GetKeyUp(KeyCode key)
        {
            return keysUp.Contains(key);
        }

        /// <summary>A key pressed and released, seen by GetKeyUp during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            keysUp.Add(key);
        }

        internal static void EndFrame()
        {
            keysUp.Clear();
        }
    }
}
