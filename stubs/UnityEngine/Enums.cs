// Stand-ins for the UnityEngine enums the game uses.
namespace UnityEngine
{
    /// <summary>
    /// All but NetworkReachability hold only some of Unity's members, and RuntimePlatform, LogType
    /// and KeyCode number theirs differently from Unity.
    /// </summary>
    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { Chinese, Danish, Dutch, English, Finnish, French, German, Italian, Japanese, Korean, Norwegian, Portuguese, Russian, Spanish, Swedish, Unknown }

    public enum LogType { Assert, Log, Exception }

    public enum KeyCode { Escape, Menu }

    public enum TouchScreenKeyboardType { Default }

    public enum DeviceType { Desktop }
}
