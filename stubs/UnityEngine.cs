// Stand-in for the Unity engine: the few types and members that src/ and the start call, and the engine's
// scene lifecycle (Awake, Start, Update, Invoke, scene loads). It draws, plays and simulates nothing else.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color white = new Color(1, 1, 1, 1);
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
    }

    public class Sprite
    {
        public string name;
        public override string ToString() { return name; }
    }

    public class GameObject
    {
        public static List<GameObject> scene = new List<GameObject>();
        public string name, tag = "Untagged";
        public bool activeSelf = true;
        public Transform transform;
        public List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            scene.Add(this);
        }

        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public void SetActive(bool value) { activeSelf = value; }
        public T AddComponent<T>() where T : Component, new() { T c = new T { gameObject = this }; components.Add(c); return c; }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public static GameObject Find(string name) { return scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy); }
        /// <summary>
        /// In this stub a tag that was never defined still gives an empty array, whereas Unity
        /// throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) { return scene.Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
    }

    public class Component
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Transform : Component
    {
        public Transform parent;
        public List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// In this stub the old parent's children list keeps this transform, whereas Unity removes
        /// a child from its previous parent when reparenting.
        /// </summary>
        public void SetParent(Transform p) { parent = p; p.children.Add(this); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) { Engine.invokes.Add(Tuple.Create(this, methodName, (float)Math.Round(Time.time + time, 3))); }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.Item1 == this && i.Item2 == methodName); }
        public static void print(object message) { Console.WriteLine(message); }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;
        /// <summary>
        /// Play only sets the flag, and nothing here sets it back, whereas Unity plays the clip and
        /// isPlaying turns false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public static class Time
    {
        public static float timeScale = 1, time;
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public static class Application
    {
        public static int loadedLevel;
        public static void LoadLevel(int index) { Engine.load = index; }
        public static void LoadLevel(string name) { LoadLevel(Array.IndexOf(Engine.scenes, name)); }
        public static void OpenURL(string url) { Console.WriteLine("open " + url); }
        public static void Quit() { PlayerPrefs.Save(); Engine.running = false; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = File.Exists("PlayerPrefs.txt") ? File.ReadAllLines("PlayerPrefs.txt").Select(l => l.Split('=')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
        public static int GetInt(string key, int defaultValue = 0) { string v; return values.TryGetValue(key, out v) ? int.Parse(v) : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { string v; return values.TryGetValue(key, out v) ? float.Parse(v) : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value.ToString(); }
        public static void SetFloat(string key, float value) { values[key] = value.ToString(); }
        public static void DeleteAll() { values.Clear(); }
        public static void Save() { File.WriteAllLines("PlayerPrefs.txt", values.Select(p => p.Key + "=" + p.Value)); }
    }

    public static class Engine
    {
        public static string[] scenes;
        public static Action<string> build;
        public static bool running = true;
        public static int load = -1;
        public static List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();

        static void Call(string method, IEnumerable<MonoBehaviour> behaviours)
        {
            foreach (MonoBehaviour b in behaviours.ToList())
            {
                MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m != null) m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            return GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.enabled);
        }

        public static void Frame(float deltaTime)
        {
            Time.time = (float)Math.Round(Time.time + deltaTime * Time.timeScale, 3);
            foreach (Tuple<MonoBehaviour, string, float> i in invokes.Where(i => i.Item3 <= Time.time).ToList())
            {
                invokes.Remove(i);
                Call(i.Item2, new[] { i.Item1 });
            }
            Call("Update", Live());
            while (load >= 0)
            {
                Application.loadedLevel = load;
                load = -1;
                GameObject.scene.Clear();
                invokes.Clear();
                Console.WriteLine("scene " + scenes[Application.loadedLevel]);
                build(scenes[Application.loadedLevel]);
                // This stub calls Awake on every MonoBehaviour at scene load, active or not,
                // whereas Unity calls Awake on an inactive object's scripts only when the object
                // is first activated.
                Call("Awake", GameObject.scene.SelectMany(g => g.components).OfType<MonoBehaviour>());
                // Start runs only for scripts that are live at load, so a script enabled later
                // never gets Start in this stub, whereas Unity calls it before that script's first
                // Update.
                Call("Start", Live());
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Slider : Behaviour
    {
        public float value, maxValue = 1;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Image image { get { return GetComponent<Image>(); } }
    }
}
