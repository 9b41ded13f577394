// Stand-in for UnityEngine.Application; the host sets platform, reachability and system language.
namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static bool isEditor = false;
        public static string loadedLevelName = string.Empty;
        public static string unityVersion = "4.6 (stand-in)";

        /// <summary>The data folder the host names.</summary>
        public static string persistentDataPath
        {
            get { return Engine.DataPath; }
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            Engine.GameLogCallback = handler;
        }

        /// <summary>No browser or store here: the address is logged.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }

        /// <summary>Sends OnApplicationQuit and ends the frame loop.</summary>
        public static void Quit()
        {
            Engine.Quit();
        }

        /// <summary>The named scene is built at the end of the frame by the builder the host registered.</summary>
        public static void LoadLevel(string name)
        {
            Engine.LoadLevel(name);
        }
    }
}
