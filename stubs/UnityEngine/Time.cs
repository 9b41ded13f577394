// Stand-in for UnityEngine.Time: game time that the Engine's frame loop advances.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = Engine.FrameTime;
        public static float timeScale = 1f;
        public static int frameCount { get; internal set; }
    }
}
