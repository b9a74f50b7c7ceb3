// Stand-in for Unity's runtime services: Time, Input (set by the host for one frame or held), Screen,
// Application (persistentDataPath from the RUNNER_DATA_PATH setting, a desktop player platform, Quit,
// LoadLevel), PlayerPrefs (kept in a file in persistentDataPath), Debug (to the console), Gizmos (draws
// nothing), WaitForSeconds and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        /// <summary>Back to the state of a freshly started player.</summary>
        public static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public enum KeyCode
    {
        Space, KeypadEnter, Return, Escape,
        Alpha1, Alpha2, Alpha3, Alpha4, P, Q, R
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static bool mouseDown, mouseHeld;
        static readonly Touch[] touches = new Touch[0];

        /// <summary>Host: the key goes down for the coming frame (and is held during it).</summary>
        public static void PressKey(KeyCode key)
        {
            down.Add(key);
        }

        /// <summary>Host: holds an axis ("Horizontal", "Jump") at a value until it is set again.</summary>
        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        /// <summary>Host: the left mouse button goes down for the coming frame.</summary>
        public static void Click()
        {
            mouseDown = mouseHeld = true;
        }

        internal static void EndFrame()
        {
            down.Clear();
            mouseDown = mouseHeld = false;
        }

        public static void Reset()
        {
            EndFrame();
            axes.Clear();
        }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        /// <summary>
        /// Returns the held value as is, with no smoothing, and 0 for an axis that was never set.
        /// Unity smooths keyboard axes toward their target and throws for an axis that the Input
        /// Manager does not define. "Jump" reads 1 only in a frame where Space went down.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            if (axisName == "Jump" && down.Contains(KeyCode.Space))
                return 1f;
            float v;
            return axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        /// <summary>
        /// Only the left button (0) can read true here, while Unity also reports the right and
        /// middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }

    /// <summary>
    /// These are fixed at 1280 by 720 and writable here, while in Unity they are read-only and
    /// report the real window size.
    /// </summary>
    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public enum RuntimePlatform
    {
        OSXEditor, WindowsEditor, LinuxPlayer, Android, IPhonePlayer, WP8Player
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static event Action quitting;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("RUNNER_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "runner");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static RuntimePlatform platform
        {
            // Always LinuxPlayer here, whatever system runs the code, while Unity reports the
            // platform that is actually running.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static void Quit()
        {
            PlayerPrefs.Save();
            if (quitting != null)
                quitting();
        }

        /// <summary>Loads the scene registered under that name at the end of the frame.</summary>
        public static void LoadLevel(string name)
        {
            Engine.RequestScene(name);
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string loadedFrom;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = new Dictionary<string, int>();
                    if (File.Exists(loadedFrom))
                    {
                        foreach (string line in File.ReadAllLines(loadedFrom))
                        {
                            int eq = line.LastIndexOf('=');
                            if (eq > 0)
                                values[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
        }

        /// <summary>Drops what is held in memory, as a new process starts: the next read loads the file.</summary>
        public static void Reset()
        {
            values = null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
        /// <summary>
        /// Draws nothing in this stub, while Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
