// Stand-in for the Unity engine (UnityEngine 4.x API): Application, AsyncOperation, PlayerPrefs,
// Debug, Shader, the Android Java bridge (only the default-locale query) and KeyCode.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying => true;
        public static bool isEditor => false;

        // $GAME_DATA_PATH, else ~/.local/share/shooting-gallery (XDG data home); created on demand.
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "shooting-gallery");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        // Done on the next frame: the host builds the scene (EngineHost.sceneBuilder).
        public static AsyncOperation LoadLevelAsync(string name) => EngineHost.loadLevel(name);
        public static void Quit() => EngineHost.quitRequested = true;
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    // Kept as "key=value" lines in <persistentDataPath>/playerprefs.txt (re-read when the path changes).
    public static class PlayerPrefs
    {
        static Dictionary<string, int> _values;
        static string _file;

        static Dictionary<string, int> values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "playerprefs.txt");
                if (file == _file) return _values;
                _file = file;
                _values = new Dictionary<string, int>();
                if (File.Exists(file))
                    foreach (var line in File.ReadAllLines(file))
                    {
                        int eq = line.LastIndexOf('=');
                        if (eq > 0 && int.TryParse(line.Substring(eq + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v))
                            _values[line.Substring(0, eq)] = v;
                    }
                return _values;
            }
        }

        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var kv in values) lines.Add(kv.Key + "=" + kv.Value.ToString(CultureInfo.InvariantCulture));
            File.WriteAllLines(_file, lines);
        }

        internal static void forget() => _file = null;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
    }

    public class Shader : Object
    {
        // Nothing to do: the renderer is not rebuilt, so there are no shaders to compile.
        public static void WarmupAllShaders() { }
    }

    // The bridge answers the one Java call the game makes: java.util.Locale.getDefault().getLanguage(),
    // with this machine's language ($LANG, else the current culture).
    public class AndroidJavaObject
    {
        readonly string _className, _language; // _language: set on the Locale object that getDefault() returns

        internal AndroidJavaObject(string className, string language)
        {
            _className = className;
            _language = language;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            if (_language != null && methodName == "getLanguage") return (T)(object)_language;
            throw new NotSupportedException("Java call " + _className + "." + methodName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (_className == "java/util/Locale" && methodName == "getDefault") return (T)(object)new AndroidJavaObject(_className, machineLanguage());
            throw new NotSupportedException("Java static call " + _className + "." + methodName);
        }

        static string machineLanguage()
        {
            string lang = Environment.GetEnvironmentVariable("LANG");
            if (!string.IsNullOrEmpty(lang) && lang != "C" && lang != "POSIX" && !lang.StartsWith("C."))
                return lang.Split('_', '.', '@')[0].ToLowerInvariant();
            string iso = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            return iso == "iv" ? "en" : iso;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, null) { }
    }

    public enum KeyCode
    {
        Escape = 27,
    }
}
