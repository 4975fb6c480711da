// Stands in for the Unity engine: Time, advanced by Host.RunFrame by the time the host gives each frame.
namespace UnityEngine
{
    public static class Time
    {
        static float _time, _deltaTime, _unscaledTime, _unscaledDeltaTime;
        static int _frameCount;

        public static float time { get { return _time; } }
        public static float deltaTime { get { return _deltaTime; } }
        public static int frameCount { get { return _frameCount; } }
        public static float timeScale { get; set; } = 1f;

        // The time of the run: the sum of the frames' unscaled times.
        public static float realtimeSinceStartup { get { return _unscaledTime; } }

        internal static void Advance(float deltaTime)
        {
            _frameCount++;
            _unscaledDeltaTime = deltaTime;
            _unscaledTime += deltaTime;
            _deltaTime = deltaTime * timeScale;
            _time += _deltaTime;
        }
    }
}
