// Stand-in for the Unity engine (UnityEngine): only the members that the menu scripts, the example and
// the tests call, and PlayerLoop, the host's entry that runs frames as Unity's player would. What the
// engine would show or play, it prints.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking { }
namespace UnityEngine.Monetization { }

namespace UnityEngine {
    public class Object {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        // The live objects of a type on active objects: GameObjects themselves or their components.
        public static T[] FindObjectsOfType<T>() where T : Object {
            return SceneManager.objects.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.Prepend<Object>(go)).OfType<T>().ToArray();
        }

        /// <summary>
        /// Makes only a shallow copy of this object's fields and registers nothing, unlike Unity,
        /// which clones the whole GameObject with its children and components.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object { return (T)original.MemberwiseClone(); }
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name) {
            this.name = name;
            // Every new object gets a RectTransform here; in Unity a new GameObject gets a plain
            // Transform.
            transform = AddComponent<RectTransform>();
            SceneManager.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component, new() {
            T component = new T { gameObject = this, name = name };
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy) {
                behaviour.Activate(true);
            }
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public void SetActive(bool value) {
            bool wasActive = activeInHierarchy;
            active = value;
            if (wasActive != activeInHierarchy) {
                Activate(!wasActive);
            }
        }

        void Activate(bool on) {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray()) {
                behaviour.Activate(on);
            }
            foreach (Transform child in transform.children.ToArray()) {
                if (child.gameObject.active) {
                    child.gameObject.Activate(on);
                }
            }
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        bool awoken;
        internal bool started;
        readonly List<IEnumerator> routines = new List<IEnumerator>();

        public static void print(object message) { Debug.Log(message); }

        public void StartCoroutine(IEnumerator routine) {
            if (routine.MoveNext()) {
                routines.Add(routine);
            }
        }

        public void StartCoroutine(string methodName, object value) { StartCoroutine((IEnumerator)Call(methodName, value)); }

        // Calls a method by name, private ones too, as Unity calls Awake, Start, Update and the rest.
        internal object Call(string method, params object[] args) {
            MethodInfo info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return info?.Invoke(this, args);
        }

        internal void Activate(bool on) {
            if (on && !awoken) {
                awoken = true;
                Call("Awake");
            }
            if (enabled) {
                Call(on ? "OnEnable" : "OnDisable");
            }
            if (!on) {
                routines.Clear();
            }
        }

        // Resumes each coroutine whose wait is over: a WaitForSeconds once its time has come, else next frame.
        internal void StepCoroutines() {
            foreach (IEnumerator routine in routines.ToArray()) {
                if (!routines.Contains(routine) || routine.Current is WaitForSeconds wait && Time.time < wait.until) {
                    continue;
                }
                if (!routine.MoveNext()) {
                    routines.Remove(routine);
                }
            }
        }
    }

    // The host's entry: runs frames at 60 a second, each calling Start once, then Update, then the coroutines.
    public static class PlayerLoop {
        public static void Run(float seconds) {
            for (int frame = (int)(seconds * 60); frame > 0; frame--) {
                Time.deltaTime = Time.timeScale / 60f;
                Time.time += Time.deltaTime;
                MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
                foreach (MonoBehaviour behaviour in behaviours) {
                    if (!behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy) {
                        behaviour.started = true;
                        if (behaviour.Call("Start") is IEnumerator routine) {
                            behaviour.StartCoroutine(routine);
                        }
                    }
                }
                foreach (MonoBehaviour behaviour in behaviours) {
                    if (behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy) {
                        behaviour.Call("Update");
                    }
                }
                foreach (MonoBehaviour behaviour in behaviours) {
                    if (behaviour.gameObject.activeInHierarchy) {
                        behaviour.StepCoroutines();
                    }
                }
            }
        }
    }

    public class Transform : Component {
        public Vector3 localPosition;
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// worldPositionStays is ignored and localPosition never changes; Unity, given true,
        /// adjusts localPosition to keep the world position.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays) {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class RectTransform : Transform {
        /// <summary>
        /// A settable field here; in Unity rect is read-only, computed from anchors and size.
        /// </summary>
        public Rect rect;
        public Vector2 offsetMin;
        public Vector2 offsetMax;
    }

    public struct Vector2 {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Rect {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public override string ToString() { return $"(x:{x}, y:{y}, width:{width}, height:{height})"; }
    }

    public static class Time {
        public static float deltaTime;
        public static float time;
        public static float timeScale = 1f;
    }

    public class WaitForSeconds {
        internal readonly float until;
        /// <summary>
        /// The end time is fixed when the object is made, not when it is yielded as in Unity, so a
        /// WaitForSeconds that is kept and yielded again later ends at once.
        /// </summary>
        public WaitForSeconds(float seconds) { until = Time.time + seconds; }
    }

    public static class Debug {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Application {
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        /// <summary>
        /// Calls OnApplicationQuit on active scripts and returns, unlike Unity, where Quit ends the
        /// player.
        /// </summary>
        public static void Quit() {
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>()) {
                behaviour.Call("OnApplicationQuit");
            }
            Debug.Log("Quit");
        }
    }

    public static class PlayerPrefs {
        /// <summary>
        /// Kept in memory only and lost when the process ends, unlike Unity, which saves to disk.
        /// </summary>
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void DeleteAll() { prefs.Clear(); }
    }

    // Downloads at once, over http(s) or from a file:// address; a coroutine that yields it resumes next frame.
    public class WWW {
        static readonly HttpClient client = new HttpClient();
        readonly byte[] bytes;
        public readonly string error;

        public WWW(string url) {
            try {
                Uri uri = new Uri(url);
                bytes = uri.IsFile ? File.ReadAllBytes(uri.LocalPath) : client.GetByteArrayAsync(uri).Result;
            } catch (Exception e) {
                error = e.GetBaseException().Message;
            }
        }

        public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }

        // Sizes the texture from the PNG header; there are no pixels to decode here.
        public void LoadImageIntoTexture(Texture2D texture) {
            if (bytes != null && bytes.Length >= 24 && Encoding.ASCII.GetString(bytes, 12, 4) == "IHDR") {
                texture.width = BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16));
                texture.height = BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20));
            }
        }
    }

    public class Texture2D : Object {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object {
        public Texture2D texture;
        /// <summary>
        /// Ignores rect and pivot, which Unity uses to cut out and anchor the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
    }

    public class Animator : Behaviour {
        public void SetTrigger(string trigger) { Debug.Log("Animator " + name + ": " + trigger); }
    }

    public class AudioSource : Behaviour {
        public void Play() { Debug.Log("Sound " + name + " plays"); }
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        internal static readonly List<GameObject> objects = new List<GameObject>();

        // Unloads the current scene: its objects are gone for FindObjectOfType and the player loop.
        public static void LoadScene(string sceneName) {
            // Unloads at once and loads nothing, unlike Unity, which finishes the load on the next
            // frame and builds the new scene's objects.
            foreach (GameObject go in objects) {
                go.destroyed = true;
                go.components.ForEach(component => component.destroyed = true);
            }
            objects.Clear();
            Debug.Log("Scene " + sceneName + " loads");
        }
    }
}

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text = "";
    }

    public class Image : Behaviour {
        public Sprite sprite;
        public float fillAmount = 1f;
        /// <summary>
        /// Does nothing here; Unity resizes the image to its sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class RawImage : Behaviour {
        public Texture2D texture;
    }

    public class Button : Behaviour {
        public bool interactable = true;
    }
}
