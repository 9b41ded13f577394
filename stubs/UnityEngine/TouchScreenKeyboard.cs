// Stand-in for UnityEngine.TouchScreenKeyboard: the host types into the last opened keyboard or
// cancels it.
namespace UnityEngine
{
    public class TouchScreenKeyboard
    {
        /// <summary>The keyboard the game opened last.</summary>
        public static TouchScreenKeyboard Opened;

        public string text;
        public bool done;
        public bool wasCanceled;

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false)
        {
            Opened = new TouchScreenKeyboard { text = text };
            return Opened;
        }
    }
}
