// Stand-in for Unity's legacy Input manager (UnityEngine.InputLegacyModule): keys (mouse buttons are keys too)
// are state that the host sets (SetKey); the pointer stays at the origin. A press
// or release made between frames counts as "down"/"up" during the next frame. There are no touches.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> downFrame = new Dictionary<KeyCode, int>();
        static readonly Dictionary<KeyCode, int> upFrame = new Dictionary<KeyCode, int>();

        // A new start of the engine counts its frames from 0 again: no key stays held or pressed from the last run.
        static Input()
        {
            EngineHost.Booted += () => { held.Clear(); downFrame.Clear(); upFrame.Clear(); };
        }

        public static Vector3 mousePosition { get; private set; }

        public static Touch[] touches
        {
            get { return new Touch[0]; }
        }

        public static int touchCount
        {
            get { return 0; }
        }

        // Host hook.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down == held.Contains(key))
            {
                return;
            }
            if (down)
            {
                held.Add(key);
                downFrame[key] = Time.frameCount + 1;
            }
            else
            {
                held.Remove(key);
                upFrame[key] = Time.frameCount + 1;
            }
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return downFrame.TryGetValue(key, out int frame) && frame == Time.frameCount;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return upFrame.TryGetValue(key, out int frame) && frame == Time.frameCount;
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }
    }
}
