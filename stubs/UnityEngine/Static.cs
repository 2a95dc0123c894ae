// Stand-in for the Unity engine (which can't be had here): application, screen, input, time, log,
// saved preferences, sound volume and layer settings, as the game's scripts call them. The example
// sets the screen, platform, input and preferences file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Scenes, platform, links and quitting.
    /// </summary>
    public static class Application
    {
        public static RuntimePlatform platform;

        public static int loadedLevel => Engine.loadedLevel;

        /// <summary>
        /// At frame end, destroys all but the kept objects and builds the named scene.
        /// </summary>
        public static void LoadLevel(string name) => Engine.loads.Add((name, false));

        /// <summary>
        /// At frame end, builds the named scene beside the current one.
        /// </summary>
        public static void LoadLevelAdditive(string name) => Engine.loads.Add((name, true));

        public static void OpenURL(string url)
        {
            Console.WriteLine("Application.OpenURL " + url);
            Engine.OpenedUrl = url;
        }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            Engine.Quitting = true;
        }
    }

    /// <summary>
    /// The screen size in pixels, set by the example.
    /// </summary>
    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    /// <summary>
    /// The pointer and named buttons, set by the example before a frame.
    /// </summary>
    public static class Input
    {
        private static bool wasHeld;
        private static bool up;

        public static Vector3 mousePosition;
        public static bool mouseHeld;
        public static HashSet<string> buttonsDown = new HashSet<string>();

        internal static void NextFrame()
        {
            up = wasHeld && !mouseHeld;
            wasHeld = mouseHeld;
        }

        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;

        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
    }

    /// <summary>
    /// The length of the current frame.
    /// </summary>
    public static class Time
    {
        public static float deltaTime;
    }

    /// <summary>
    /// Prints what the game logs.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>
    /// The one volume of all sound.
    /// </summary>
    public static class AudioListener
    {
        public static float volume = 1;
    }

    /// <summary>
    /// Which layers' colliders pass each other.
    /// </summary>
    public static class Physics2D
    {
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            Engine.ignored[layer1, layer2] = ignore;
            Engine.ignored[layer2, layer1] = ignore;
        }
    }

    /// <summary>
    /// Saved settings: in memory and, once the example names a file, kept there a key and its
    /// value a line.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values = new Dictionary<string, string>();
        private static string file;

        /// <summary>
        /// Reads the saved settings from the file and keeps every change there.
        /// </summary>
        public static void UseFile(string path)
        {
            file = path;
            values.Clear();
            foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
            {
                int space = line.IndexOf(' ');
                if (space > 0)
                {
                    values[line.Substring(0, space)] = line.Substring(space + 1);
                }
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return values.ContainsKey(key) && int.TryParse(values[key], out value) ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue) => values.ContainsKey(key) ? values[key] : defaultValue;

        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static void SetString(string key, string value)
        {
            values[key] = value;
            if (file != null)
            {
                File.WriteAllLines(file, values.Select(pair => pair.Key + " " + pair.Value));
            }
        }
    }
}
