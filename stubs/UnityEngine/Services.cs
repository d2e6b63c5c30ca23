// Stand-in for the Unity engine (UnityEngine Camera, Screen, Input, Resources, PlayerPrefs, Application, Debug, Animator,
// audio, textures and sprites; UnityEngine.SceneManagement): only what the Mivarel scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;

        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main =>
            Runtime.objects.Where(g => g.CompareTag("MainCamera") && g.activeInHierarchy)
                .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>A screen point (pixels, origin bottom left) at <paramref name="distance"/> in front of the camera, in camera space.</summary>
        Vector3 ScreenToCamera(Vector3 screen, float distance)
        {
            float nx = 2f * screen.x / Screen.width - 1f, ny = 2f * screen.y / Screen.height - 1f;
            if (orthographic) return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, distance);
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(nx * tan * aspect * distance, ny * tan * distance, distance);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Transform t = transform;
            Vector3 near = t.position + t.rotation * ScreenToCamera(position, nearClipPlane);
            Vector3 far = t.position + t.rotation * ScreenToCamera(position, nearClipPlane + 1f);
            return new Ray(near, far - near);
        }

        /// <summary>position.z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + transform.rotation * ScreenToCamera(position, position.z);
    }

    /// <summary>The host sets the size (default 1280 x 720).</summary>
    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static bool fullScreen { get; set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Reads what the host set through EngineHost (mouse buttons, mouse position, touch count).</summary>
    public static class Input
    {
        internal static readonly bool[] held = new bool[3], pendingDown = new bool[3], pendingUp = new bool[3];
        static readonly bool[] down = new bool[3], up = new bool[3];

        public static Vector3 mousePosition => EngineHost.mousePosition;
        public static int touchCount => EngineHost.touchCount;
        public static bool GetMouseButton(int button) => held[button];
        /// <summary>True during the frame after EngineHost.PressMouse.</summary>
        public static bool GetMouseButtonDown(int button) => down[button];
        /// <summary>True during the frame after EngineHost.ReleaseMouse.</summary>
        public static bool GetMouseButtonUp(int button) => up[button];

        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                down[i] = pendingDown[i];
                up[i] = pendingUp[i];
                pendingDown[i] = pendingUp[i] = false;
            }
        }

        internal static void EndFrame() { Array.Clear(down); Array.Clear(up); }
        internal static void Clear() { Array.Clear(held); Array.Clear(pendingDown); Array.Clear(pendingUp); EndFrame(); }
    }

    /// <summary>Loads the images in the Resources folder beside the running program (AppContext.BaseDirectory/Resources).</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
        static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>A Sprite when asked for one, else the Texture2D; null when there is no such image (or another type is asked for).</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Texture2D texture = LoadTexture(path);
            if (texture == null) return null;
            // In Unity a Sprite comes back only for an image imported as a sprite. Here every
            // image found gives one, pivoted at its centre, and it is cached per path.
            if (systemTypeInstance == typeof(Sprite))
            {
                if (!sprites.TryGetValue(path, out Sprite sprite) || sprite == null)
                {
                    sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    sprite.name = texture.name;
                    sprites[path] = sprite;
                }
                return sprite;
            }
            return systemTypeInstance.IsInstanceOfType(texture) ? texture : null;
        }

        static Texture2D LoadTexture(string path)
        {
            if (textures.TryGetValue(path, out Texture2D cached) && cached != null) return cached;
            foreach (string extension in new[] { ".png", ".jpg", ".jpeg" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                if (!File.Exists(file)) continue;
                var texture = new Texture2D(2, 2) { name = Path.GetFileName(path) };
                texture.LoadImage(File.ReadAllBytes(file));
                return textures[path] = texture;
            }
            return null;
        }

        /// <summary>
        /// Unloads nothing: the texture and sprite caches keep everything loaded so far until
        /// Clear.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        internal static void Clear() { textures.Clear(); sprites.Clear(); }
    }

    /// <summary>In memory.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void DeleteAll() => values.Clear();
        /// <summary>
        /// Writes nothing, unlike Unity, which stores the values on disk. Here they last only while
        /// the program runs.
        /// </summary>
        public static void Save() { }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static NetworkReachability internetReachability => EngineHost.internetReachability;

        /// <summary>Records the address in EngineHost.lastOpenedURL.</summary>
        public static void OpenURL(string url)
        {
            EngineHost.lastOpenedURL = url;
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>Sets EngineHost.quitRequested.</summary>
        public static void Quit()
        {
            EngineHost.quitRequested = true;
            Debug.Log("Application.Quit");
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + (message ?? "Null"));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    /// <summary>No state machine: it keeps the triggers set, in order.</summary>
    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name) => triggers.Add(name);
    }

    public sealed class AudioClip : Object
    {
        AudioClip() { }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    /// <summary>Makes no sound: it tracks what is playing, by game time and the clip's length.</summary>
    public class AudioSource : Behaviour
    {
        double playStarted;
        bool playing;
        AudioClip playingClip;

        public float volume = 1f;
        public bool loop;
        public AudioClip clip;

        /// <summary>
        /// With no clip, Play still counts as playing until Stop, whereas in Unity nothing starts.
        /// </summary>
        public bool isPlaying => playing && (loop || playingClip == null || Runtime.time - playStarted < playingClip.length);

        public void Play() => Begin(clip);
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
            // Unity plays a one-shot over whatever is already playing and scales it by
            // volumeScale. Here a one-shot is tracked only when nothing plays, and volumeScale is
            // ignored.
            if (!isPlaying) Begin(clip);
        }

        void Begin(AudioClip playClip)
        {
            playing = true;
            playingClip = playClip;
            playStarted = Runtime.time;
        }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Takes the size from PNG data (its IHDR chunk); other data gives false and an 8 x 8 texture, as in Unity.</summary>
        public bool LoadImage(byte[] data)
        {
            byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
            // Unity's LoadImage also decodes JPG data, but here JPG bytes take this branch, so a
            // .jpg found by Resources gives an 8 x 8 texture. No pixels are kept for any image,
            // only the size.
            if (data == null || data.Length < 24 || !data.Take(8).SequenceEqual(signature) || System.Text.Encoding.ASCII.GetString(data, 12, 4) != "IHDR")
            {
                width = height = 8;
                return false;
            }
            width = ReadBigEndian(data, 16);
            height = ReadBigEndian(data, 20);
            return true;
        }

        static int ReadBigEndian(byte[] d, int i) => d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];
    }

    public sealed class Sprite : Object
    {
        Sprite() { }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>In pixels, from the rect's bottom left corner.</summary>
        public Vector2 pivot { get; private set; }

        /// <summary><paramref name="pivot"/> is relative to the rect (0.5, 0.5 = centre). A rect outside the texture gives null and an error, as in Unity.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            if (texture == null) throw new ArgumentNullException(nameof(texture));
            if (rect.x < 0 || rect.y < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
            {
                Debug.LogError("Could not create sprite: the rectangle " + rect + " is outside of the texture (" + texture.width + " x " + texture.height + ").");
                return null;
            }
            // pixelsPerUnit is not kept here, unlike Unity's Sprite, which reports it.
            return new Sprite
            {
                name = texture.name, texture = texture, rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
            };
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public string name { get; }
        public int buildIndex { get; }
        public bool IsValid() => buildIndex >= 0;
    }

    public enum LoadSceneMode { Single, Additive }

    /// <summary>The scenes are those the host registered (EngineHost.RegisterScene).</summary>
    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => Runtime.activeScene;

        /// <summary>Single: destroys every root object not kept by DontDestroyOnLoad, builds the scene, raises sceneLoaded, sends
        /// OnLevelWasLoaded(index). Requested during a frame, it happens at the end of that frame.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Runtime.RequestScene(sceneName, mode);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Runtime.scenes.Count)
                Debug.LogError("Cannot load scene: invalid build index " + sceneBuildIndex);
            else
                Runtime.RequestScene(Runtime.scenes[sceneBuildIndex].name, mode);
        }

        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode) => sceneLoaded?.Invoke(scene, mode);
        internal static void ClearHandlers() => sceneLoaded = null;
    }
}
