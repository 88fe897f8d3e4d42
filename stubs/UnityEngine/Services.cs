// Stand-in for the Unity engine's services and built-in components (UnityEngine: Debug, PlayerPrefs kept in a JSON
// file, Resources, TextAsset, Texture2D, WWW, Camera, Animator with host-bound animation events, AudioClip,
// AudioSource, Renderer). Called members only; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Log
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write(message, LogType.Log);
        }

        public static void LogError(object message)
        {
            Write(message, LogType.Error);
        }

        static void Write(object message, LogType type)
        {
            var text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            if (Application.logCallback != null)
            {
                Application.logCallback(text, string.Empty, type);
            }
        }
    }

    /// <summary>Kept in a JSON file; the path comes from the PLAYERPREFS_FILE setting (default PlayerPrefs.json).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> _values;
        static string _filePath = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.json";

        public static string FilePath
        {
            get { return _filePath; }
            set
            {
                _filePath = value;
                _values = null;
            }
        }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = File.Exists(_filePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(_filePath))
                        : new Dictionary<string, JsonElement>();
                }
                return _values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? (int)e.GetDouble() : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? (float)e.GetDouble() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void Save()
        {
            File.WriteAllText(_filePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>Files under Resources/ beside the program, found by name without extension.</summary>
    public static class Resources
    {
        public static Object Load(string path, Type type)
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            var dir = Path.GetDirectoryName(Path.Combine(folder, path));
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null || !type.IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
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

        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            return true;
        }

        /// <summary>Takes the size from a PNG's header; false for anything else.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
            {
                return false;
            }
            return Resize(BigEndian(data, 16), BigEndian(data, 20));
        }

        static int BigEndian(byte[] d, int i)
        {
            return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];
        }
    }

    /// <summary>Reads a file:// URL or a loopback http URL; nothing else is reachable here.</summary>
    public class WWW
    {
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }

        public WWW(string url)
        {
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile)
                {
                    bytes = File.ReadAllBytes(uri.LocalPath);
                }
                else if (uri.IsLoopback)
                {
                    using (var client = new HttpClient())
                    {
                        bytes = client.GetByteArrayAsync(uri).Result;
                    }
                }
                else
                {
                    error = "Host not reachable: " + uri.Host;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            texture.LoadImage(bytes);
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public bool orthographic;
        public float orthographicSize = 5;
        public int pixelWidth = 800;
        public int pixelHeight = 480;

        public static Camera main
        {
            get
            {
                var cameras = Engine.LiveComponents(typeof(Camera)).Cast<Camera>().ToList();
                return cameras.FirstOrDefault(c => c.tag == "MainCamera") ?? cameras.FirstOrDefault();
            }
        }

        Vector3 LocalDirection(Vector3 screen)
        {
            var aspect = (float)pixelWidth / pixelHeight;
            var x = screen.x / pixelWidth * 2 - 1;
            var y = screen.y / pixelHeight * 2 - 1;
            var half = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector3(x * half * aspect, y * half, 1);
        }

        public Ray ScreenPointToRay(Vector3 screen)
        {
            if (orthographic)
            {
                var local = LocalDirection(screen);
                return new Ray(transform.TransformPoint(new Vector3(local.x, local.y, 0)), transform.forward);
            }
            return new Ray(transform.position, transform.rotation * LocalDirection(screen));
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            var local = LocalDirection(screen);
            var offset = orthographic ? new Vector3(local.x, local.y, screen.z) : local * screen.z;
            return transform.position + transform.rotation * offset;
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            var local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            var unit = LocalDirection(new Vector3(pixelWidth, pixelHeight));
            var depth = orthographic ? 1 : local.z;
            return new Vector3((local.x / depth / unit.x + 1) / 2 * pixelWidth, (local.y / depth / unit.y + 1) / 2 * pixelHeight, local.z);
        }
    }

    /// <summary>An animation event the host binds: after the bool parameter turns true, the method is sent.</summary>
    public class AnimationEventBinding
    {
        public string Parameter;
        public string Method;
        public float Delay;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        readonly List<KeyValuePair<AnimationEventBinding, float>> _pending = new List<KeyValuePair<AnimationEventBinding, float>>();

        public List<AnimationEventBinding> Events = new List<AnimationEventBinding>();

        /// <summary>As Unity does when the animator's object is deactivated: parameters back to their defaults.</summary>
        internal void ResetState()
        {
            _parameters.Clear();
            _pending.Clear();
        }

        public void AddEvent(string parameter, string method, float delay)
        {
            Events.Add(new AnimationEventBinding { Parameter = parameter, Method = method, Delay = delay });
        }

        T Get<T>(string name)
        {
            object value;
            return _parameters.TryGetValue(name, out value) ? (T)value : default(T);
        }

        public void SetBool(string name, bool value)
        {
            if (value && !Get<bool>(name))
            {
                foreach (var e in Events.Where(e => e.Parameter == name))
                {
                    _pending.Add(new KeyValuePair<AnimationEventBinding, float>(e, Time.time + e.Delay));
                }
            }
            _parameters[name] = value;
        }

        public bool GetBool(string name) { return Get<bool>(name); }
        public void SetFloat(string name, float value) { _parameters[name] = value; }
        public void SetInteger(string name, int value) { _parameters[name] = value; }
        /// <summary>Nothing is drawn, so layers are not blended.</summary>
        public void SetLayerWeight(int layer, float weight)
        {
        }


        internal override void EngineUpdate(float deltaTime)
        {
            foreach (var p in _pending.Where(p => p.Value <= Time.time).ToList())
            {
                _pending.Remove(p);
                if (GetBool(p.Key.Parameter) && enabled)
                {
                    gameObject.SendMessage(p.Key.Method);
                }
            }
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

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public float time;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            time = 0;
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        internal override void EngineUpdate(float deltaTime)
        {
            if (!isPlaying)
            {
                return;
            }
            time += deltaTime;
            if (time >= clip.length)
            {
                time = loop ? 0 : clip.length;
                isPlaying = loop;
            }
        }
    }

    public class Renderer : Behaviour
    {
    }

    public class MeshRenderer : Renderer
    {
    }
}
