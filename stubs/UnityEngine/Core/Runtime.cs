// Stand-in for Unity's Time, Debug, Application, Screen and the yield instructions: simulated time that
// EngineHost advances frame by frame, log output to standard output, the device's screen and folders.
using System;
using System.Collections;

namespace UnityEngine
{
    public static class Time
    {
        static float timeScaleValue = 1f;
        internal static bool inFixedStep;
        internal static float levelLoadTime;

        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// This is the simulated unscaled time, not the wall clock that Unity reads.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : unscaledDeltaTime * timeScaleValue; }
        }

        public static float fixedDeltaTime
        {
            get { return EngineHost.FixedDeltaTime; }
            set { EngineHost.FixedDeltaTime = value; }
        }

        public static float timeScale
        {
            get { return timeScaleValue; }
            set { timeScaleValue = Mathf.Max(0f, value); }
        }

        internal static void Reset()
        {
            time = unscaledTime = unscaledDeltaTime = levelLoadTime = 0f;
            frameCount = 0;
            timeScaleValue = 1f;
        }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            time += step * timeScaleValue;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }

    public static class Application
    {
        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static string identifier
        {
            // The identifier is taken from the APP_IDENTIFIER environment variable, not from the
            // player settings.
            get { return Environment.GetEnvironmentVariable("APP_IDENTIFIER") ?? "com.example.football"; }
        }

        public static string persistentDataPath
        {
            get { return EngineHost.DataPath; }
        }

        /// <summary>There is no browser here: the address is logged.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            EngineHost.Quit();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, writable sizes rather than the device's real screen, which Unity
        /// reports as read-only.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
        public static float dpi = 326f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        /// <summary>The screen less a notch: SCREEN_NOTCH pixels off the left and the right edge, as a notched phone
        /// held sideways reports it; the whole screen when unset.</summary>
        public static Rect safeArea
        {
            get
            {
                int notch;
                int.TryParse(Environment.GetEnvironmentVariable("SCREEN_NOTCH"), out notch);
                return new Rect(notch, 0, width - 2 * notch, height);
            }
        }
    }

    public class YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;

        public float progress
        {
            // Progress reads 0.9 until Finish and then 1, while Unity's progress rises from 0.
            get { return isDone ? 1f : 0.9f; }
        }

        internal void Finish()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }
}
