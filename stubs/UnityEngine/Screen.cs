// Stand-in for UnityEngine.Screen; the host sets the size.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 1024;
        public static int height = 768;
        public static bool fullScreen = false;

        /// <summary>
        /// Fixed sizes; Unity lists the sizes the display supports.
        /// </summary>
        public static Resolution[] resolutions = { new Resolution { width = 800, height = 600 }, new Resolution { width = 1024, height = 768 }, new Resolution { width = 1920, height = 1080 } };

        public static void SetResolution(int newWidth, int newHeight, bool full)
        {
            width = newWidth;
            height = newHeight;
            fullScreen = full;
        }
    }
}
