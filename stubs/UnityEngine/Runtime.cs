// Stand-in for Unity's runtime services: time, screen, input, log, saved preferences, JSON,
// resources, scenes and the device. Plain: values are held, files are read beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Each frame advances a fixed sixtieth of a second, scaled by timeScale, whereas Unity
        /// measures the real time between frames.
        /// </summary>
        const float FrameSeconds = 1f / 60f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        internal static float unscaledDeltaTime { get; private set; }
        internal static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance()
        {
            unscaledDeltaTime = FrameSeconds;
            deltaTime = FrameSeconds * timeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            time = 0;
            deltaTime = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public static class Screen
    {
        public static int width
        {
            // The width and height are fixed here, whereas Unity reports the resolution of the
            // real display.
            get { return 1920; }
        }

        public static int height
        {
            get { return 1080; }
        }
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public enum TouchPhase
    {
        Began,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
        public float deltaTime;
    }

    // The host sets the touches and keys of the next frame; they last that frame only.
    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; }

        public static Touch[] touches { get; internal set; } = new Touch[0];

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        internal static void EndFrame()
        {
            touches = new Touch[0];
            keysDown.Clear();
        }
    }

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
        public static string dataPath
        {
            // This gives the program's own folder, whereas in Unity it is the game's data folder.
            get { return AppContext.BaseDirectory; }
        }

        // The phone would open the address in its browser.
        public static void OpenURL(string url)
        {
            Console.WriteLine("[phone] open URL: " + url);
        }
    }

    public static class SystemInfo
    {
        // From the setting DEVICE_ID, else derived from this machine.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = Environment.GetEnvironmentVariable("DEVICE_ID");
                if (!string.IsNullOrEmpty(id))
                {
                    return id;
                }
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    // Kept in the file named by the setting PLAYERPREFS_FILE (default: playerprefs.json in the
    // working folder), written on every change, so that a later start sees what an earlier saved.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json"; }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        // Each value is kept with its kind: "i:", "f:" or "s:"; a value read as another kind gives
        // the default, as in Unity.
        static string Get(string key, string kind)
        {
            return Values.TryGetValue(key, out string v) && v.StartsWith(kind) ? v.Substring(2) : null;
        }

        static void Set(string key, string kind, string value)
        {
            Values[key] = kind + value;
            Save();
        }

        static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static IDictionary<string, string> All
        {
            get { return Values; }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key, "i:");
            return v == null ? defaultValue : int.Parse(v);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "i:", value.ToString());
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string v = Get(key, "f:");
            return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, "f:", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, "s:") ?? defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, "s:", value);
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                Save();
            }
        }

        public static void DeleteAll()
        {
            values = new Dictionary<string, string>();
            Save();
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        // Public fields by exact name.
        public static T FromJson<T>(string json)
        {
            // With IncludeFields, System.Text.Json fills public properties as well as fields,
            // whereas Unity's JsonUtility leaves properties alone.
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }

        public override string ToString()
        {
            return text;
        }
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { rect = rect, name = texture.name };
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    // Reads Resources/ beside the program: .json as TextAsset, .wav as AudioClip, .png as
    // Texture2D; a folder of .png files as sprites named by file name.
    public static class Resources
    {
        static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static Object Load(string path)
        {
            foreach (string ext in new[] { ".json", ".wav", ".png" })
            {
                string file = Path.Combine(Root, path + ext);
                if (File.Exists(file))
                {
                    return Read(file, Path.GetFileName(path));
                }
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir))
            {
                return new T[0];
            }
            // Only .png files are read, and each becomes a Sprite, so a T that is neither Sprite
            // nor a base of it gives an empty array. Unity loads every asset of type T in the
            // folder.
            return Directory.GetFiles(dir, "*.png").OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => (Texture2D)Read(f, Path.GetFileNameWithoutExtension(f)))
                .Select(t => Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f)))
                .OfType<T>().ToArray();
        }

        static Object Read(string file, string name)
        {
            switch (Path.GetExtension(file))
            {
                case ".png":
                    byte[] png = File.ReadAllBytes(file);
                    // Only the size is taken, from the width and height fields of the PNG header,
                    // so the texture holds no pixels, unlike Unity's.
                    return new Texture2D(BigEndian(png, 16), BigEndian(png, 20)) { name = name };
                case ".wav":
                    byte[] wav = File.ReadAllBytes(file);
                    int byteRate = BitConverter.ToInt32(wav, 28);
                    int blockAlign = BitConverter.ToInt16(wav, 32);
                    int data = IndexOf(wav, "data");
                    int samples = BitConverter.ToInt32(wav, data + 4) / blockAlign;
                    return AudioClip.Create(name, samples, 1, byteRate / blockAlign, false);
                default:
                    return new TextAsset { name = name, text = File.ReadAllText(file) };
            }
        }

        static int BigEndian(byte[] bytes, int at)
        {
            return bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];
        }

        static int IndexOf(byte[] bytes, string tag)
        {
            for (int i = 12; i + 8 <= bytes.Length; i += 8 + BitConverter.ToInt32(bytes, i + 4))
            {
                if (Encoding.ASCII.GetString(bytes, i, 4) == tag)
                {
                    return i;
                }
            }
            throw new InvalidDataException("no " + tag + " chunk");
        }
    }

    public class AsyncOperation
    {
        internal int sceneIndex;

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            // This returns the first Camera found, whatever its tag, whereas Unity returns the
            // enabled camera tagged MainCamera.
            get { return (Camera)Object.FindObjectOfType(typeof(Camera)); }
        }

        // An orthographic camera showing the 1920 x 1080 screen at 100 pixels a unit.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - Screen.width / 2f) / 100f, p.y + (position.y - Screen.height / 2f) / 100f, p.z + position.z);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    // The switch happens at the end of the frame.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            LoadScene(Engine.SceneIndex(sceneName));
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.pendingScene = sceneBuildIndex;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { sceneIndex = Engine.SceneIndex(sceneName) };
            Engine.operations.Add(op);
            return op;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Engine.activeScene };
        }
    }
}
