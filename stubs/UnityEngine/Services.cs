// Stand-in for the Unity engine (UnityEngine): logging, level loading, saved preferences, the
// camera, sound sources, animators and the inspector attributes. There is no screen, sound device
// or scene file here: each keeps its state, and logs what it would do.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class Application
    {
        // Scenes are not part of this code: the request is logged.
        public static void LoadLevelAdditive(string name)
        {
            Debug.Log("Application: load level \"" + name + "\" additively");
        }
    }

    // Kept in memory.
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values = new Dictionary<string, object>();

        private static T Get<T>(string key, T defaultValue)
        {
            object value;
            return _values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static void SetString(string key, string value) { _values[key] = value; }
        public static void SetInt(string key, int value) { _values[key] = value; }
        public static void DeleteAll() { _values.Clear(); }
    }

    public class Camera : Behaviour
    {
        // The camera made last.
        public static Camera main { get; private set; }

        public float orthographicSize = 5;
        public float aspect = 1.6f;

        public Camera()
        {
            main = this;
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool isPlaying { get; private set; }

        public void PlayDelayed(float delay)
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    // No clips play: a trigger is logged, and the animation events that the scene gives it
    // (trigger to method name) are sent to the object's scripts.
    public class Animator : Behaviour
    {
        public Dictionary<string, string> events = new Dictionary<string, string>();

        public void SetTrigger(string trigger)
        {
            Debug.Log(name + " animator: " + trigger);
            string methodName;
            if (events.TryGetValue(trigger, out methodName))
                gameObject.SendMessage(methodName);
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class HideInInspector : Attribute { }

    public class MultilineAttribute : Attribute { }

    public class ContextMenu : Attribute
    {
        public readonly string menuItem;

        public ContextMenu(string itemName)
        {
            menuItem = itemName;
        }
    }
}
