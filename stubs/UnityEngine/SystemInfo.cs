// Stand-in for UnityEngine.SystemInfo, as on a desktop (its graphics card's texture size); the host
// may set the values.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string operatingSystem = "Linux (stand-in)";
        public static string deviceModel = "Stand-in device";
        public static DeviceType deviceType = DeviceType.Desktop;
        public static int maxTextureSize = 16384;
        public static int systemMemorySize = 2048;
    }
}
