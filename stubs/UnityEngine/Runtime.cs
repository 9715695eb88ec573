// Stand-in for Unity's runtime services (UnityEngine: Time, coroutine yields, Debug, Application, PlayerPrefs kept in a
// file, QualitySettings, Resources, TextAsset, the inspector attributes; UnityEngine.SceneManagement.SceneManager).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, real, levelStart;

        public static float time => (float)now;
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = Host.FrameTime;
        public static float timeSinceLevelLoad => (float)(now - levelStart);
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            now = real = levelStart = 0;
            deltaTime = 0;
            timeScale = 1;
            frameCount = 0;
        }

        internal static void Advance(float frame)
        {
            frameCount++;
            real += frame;
            deltaTime = frame * timeScale;
            now += deltaTime;
        }

        internal static void LevelLoaded() => levelStart = now;
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal System.Collections.IEnumerator routine;
        internal object wait;
        internal int frame;
        internal double until;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time) => seconds = time;
    }

    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public static class Debug
    {
        /// <summary>
        /// Always false in this stub; Unity gives true in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => false;

        public static void Log(object message) => Host.Out.WriteLine("log: " + message);

        public static void LogError(object message) => Host.Out.WriteLine("log error: " + message);
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = Path.Combine(Directory.GetCurrentDirectory(), "save");
        public static bool isPlaying => true;

        /// <summary>
        /// Only logs the address; nothing is opened, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) => Host.Out.WriteLine("open url: " + url);
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        internal static void Load()
        {
            values.Clear();
            if (File.Exists(FilePath))
            {
                foreach (var line in File.ReadAllLines(FilePath))
                {
                    var tab = line.IndexOf('\t');
                    if (tab > 0)
                    {
                        values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                }
            }
        }

        static void Save() => File.WriteAllLines(FilePath, values.Select(p => p.Key + "\t" + p.Value));

        public static int GetInt(string key, int defaultValue) =>
            values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;

        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out var v) ? v : defaultValue;

        /// <summary>
        /// Every set rewrites the whole file at once; Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        public static void SetString(string key, string value)
        {
            values[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }
    }

    public static class QualitySettings
    {
        static int level;

        /// <summary>
        /// A fixed list of six names; Unity reads the levels from the project's quality settings.
        /// </summary>
        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

        internal static void Reset() => level = 3;

        public static int GetQualityLevel() => level;

        public static void SetQualityLevel(int index) => level = index;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;

        public string text { get; }
    }

    public static class Resources
    {
        // Prefabs the host registered, else text files of the game's Resources folder copied next to the program.
        public static T Load<T>(string path) where T : Object
        {
            if (Host.resources.TryGetValue(path, out var asset))
            {
                return asset as T;
            }

            // Only files ending in .txt are found here, while Unity also loads text assets from
            // .json, .bytes, .csv and other text extensions.
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return typeof(T).IsAssignableFrom(typeof(TextAsset)) && File.Exists(file)
                ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } as T
                : null;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName) => Host.LoadSceneAsync(sceneName);
    }
}
