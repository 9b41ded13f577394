// Stand-ins for the UnityEngine enums the game uses.
namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, WebGLPlayer }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { Chinese, Danish, Dutch, English, Finnish, French, German, Italian, Japanese, Korean, Norwegian, Portuguese, Russian, Spanish, Swedish, Unknown }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum KeyCode { None, Escape, Menu, Return, Space }

    public enum TouchScreenKeyboardType { Default }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }
}
