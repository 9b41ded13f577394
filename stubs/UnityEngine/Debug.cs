// Stand-in for UnityEngine.Debug: log lines go to the host and to the game's log callback.
namespace UnityEngine
{
    public static class Debug
    {
        public static void LogException(System.Exception exception)
        {
            Engine.LogException(exception);
        }

        public static void Log(object message)
        {
            Engine.Log(message == null ? "Null" : message.ToString(), string.Empty, LogType.Log);
        }
    }
}
