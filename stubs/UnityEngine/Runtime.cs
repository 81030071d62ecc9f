// Stand-in for Unity's runtime services: simulated Time (a fixed 1/60 s step a frame), Application (the
// Android player's paths), Debug (to standard error), PlayerPrefs (a file under persistentDataPath),
// Input keys, AsyncOperation, and the plain Android bridge, Gizmos and SystemInfo.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Time
    {
        internal const float step = 1f / 60f;
        internal static int frameCount;
        internal static double now;

        public static float time
        {
            get { return (float)now; }
        }

        public static float deltaTime
        {
            get { return step; }
        }
    }

    public enum RuntimePlatform
    {
        Android = 11,
    }

    public enum SystemLanguage
    {
        Arabic = 1,
        English = 10,
        German = 15,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Portuguese = 28,
        Russian = 30,
        Spanish = 34,
        Thai = 36,
        Vietnamese = 39,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static string version
        {
            // This stub returns a fixed "1.0", unlike Unity, which returns the version set in the
            // player settings of the build.
            get { return "1.0"; }
        }

        public static SystemLanguage systemLanguage
        {
            // This stub always reports English, unlike Unity, which reports the language of the
            // device.
            get { return SystemLanguage.English; }
        }

        public static int targetFrameRate { get; set; }

        public static string dataPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Assets"); }
        }

        public static string streamingAssetsPath
        {
            get { return dataPath + "/StreamingAssets"; }
        }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(AppContext.BaseDirectory, "Persistent");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url)
        {
            // This stub only prints the address, unlike Unity, which hands it to the device's
            // browser or handler.
            Console.WriteLine("OpenURL " + url);
        }

        public static void Quit()
        {
            World.Quit();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; }
            public Dictionary<string, string> strings { get; set; }
        }

        static Store store;
        static string storePath;

        static Store Data
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (store == null || path != storePath)
                {
                    storePath = path;
                    store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
                    store.ints = store.ints ?? new Dictionary<string, int>();
                    store.strings = store.strings ?? new Dictionary<string, string>();
                }
                return store;
            }
        }

        static void Save()
        {
            File.WriteAllText(storePath, JsonSerializer.Serialize(store));
        }

        internal static void Forget()
        {
            store = null;
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return Data.ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Data.strings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Data.ints[key] = value;
            // Each set writes the whole file at once in this stub, whereas Unity keeps changes in
            // memory until PlayerPrefs.Save is called or the application quits.
            Save();
        }

        public static void SetString(string key, string value)
        {
            Data.strings[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Data.ints.Clear();
            Data.strings.Clear();
            Save();
        }
    }

    public enum KeyCode
    {
        Escape = 27,
        J = 106,
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return World.keysDown.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return World.keysUp.Contains(key);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool isDone;
        internal int startFrame = Time.frameCount;
        internal Action activate;
        float progressValue;

        internal AsyncOperation()
        {
            allowSceneActivation = true;
            World.operations.Add(this);
        }

        public bool allowSceneActivation { get; set; }

        public float progress
        {
            get { return isDone ? 1 : progressValue; }
        }

        internal void Tick()
        {
            int frames = Time.frameCount - startFrame;
            if (activate == null)
            {
                isDone = frames >= 1;
                return;
            }
            progressValue = Math.Min(0.9f, 0.3f * frames);
            if (progressValue >= 0.9f && allowSceneActivation)
            {
                isDone = true;
                activate();
            }
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return Environment.MachineName; }
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }

    public class AndroidJavaObject
    {
        internal readonly string className;

        internal AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            // This stub only logs the class and method name and drops the arguments, unlike Unity,
            // which invokes the Java method through JNI.
            Debug.Log("Android call " + className + "." + methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            // Only an AndroidJavaObject type yields a value here, a wrapper named after the field.
            // For any other T it casts null, while Unity reads the real static Java field.
            object value = typeof(T) == typeof(AndroidJavaObject) ? new AndroidJavaObject(className + "." + fieldName) : null;
            return (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
