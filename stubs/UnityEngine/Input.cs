// Stands in for the Unity engine: input, screen, time, levels, logging, and the attributes and options the scripts name.
using System;

namespace UnityEngine {
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public struct Touch {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;
    }

    // Touches come from Engine.touches; there is no mouse.
    public static class Input {
        public static Touch[] touches { get { return Engine.touches; } }
        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
    }

    public static class Screen {
        public static int width { get { return 1024; } }
        public static int height { get { return 768; } }
    }

    public static class Time {
        public static float deltaTime { get { return 0.02f; } }
        public static float fixedDeltaTime { get { return deltaTime; } }
    }

    public static class Application {
        // The level loads at the end of the frame.
        public static void LoadLevel(string name) { Engine.nextLevel = name; }
    }

    // Standard output is the screen; the log goes to standard error.
    public static class Debug {
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    public class SerializeField : Attribute { }

    public class RequireComponent : Attribute {
        public RequireComponent(Type requiredComponent) { }
    }
}
