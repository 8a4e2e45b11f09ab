// Stand-in for the Unity engine: only the members that the scripts and the start call. Nothing is
// drawn or heard; each change prints one line instead.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading;

namespace UnityEngine;

public class GameObject
{
    internal static List<GameObject> all = new List<GameObject>();
    internal List<Component> components = new List<Component>();
    private bool active = true;
    public string name;
    public Transform transform;

    public GameObject(string name, GameObject parent = null)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        transform.parent = parent?.transform;
        all.Add(this);
    }

    public bool activeSelf => active;

    private bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public static GameObject Find(string name) => all.Find(g => g.name == name && g.activeInHierarchy);

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public void SetActive(bool value)
    {
        active = value;
        Debug.Log($"{name}: active {value}");
    }
}

public class Component
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    internal Transform parent;
    public Transform Find(string name) => GameObject.all.Find(g => g.transform.parent == this && g.name == name)?.transform;
}

public class Behaviour : Component
{
    private bool on = true;

    public bool enabled
    {
        get { return on; }
        set
        {
            on = value;
            Debug.Log($"{gameObject.name}: {GetType().Name} enabled {value}");
        }
    }
}

public class MonoBehaviour : Behaviour
{
    public static void print(object message) => Debug.Log(message);
    public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);
}

public static class Engine
{
    private static List<IEnumerator> routines = new List<IEnumerator>();

    internal static void Resume(IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            routines.Add(routine);
        }
    }

    // Awake, then Start, on every script; then a frame about every 20 ms for as long as frame() returns true.
    public static void Run(Func<bool> frame)
    {
        foreach (string message in new[] { "Awake", "Start" })
        {
            foreach (MonoBehaviour script in GameObject.all.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
            {
                script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, null);
            }
        }
        while (frame())
        {
            foreach (IEnumerator routine in routines.ToList())
            {
                if (routine.Current is not WaitForSeconds wait || DateTime.Now >= wait.end)
                {
                    routines.Remove(routine);
                    Resume(routine);
                }
            }
            Thread.Sleep(20);
        }
    }
}

public class WaitForSeconds
{
    internal DateTime end;
    /// <summary>
    /// The end is fixed when the object is built and counted in wall-clock time, whereas Unity
    /// counts scaled game time from the moment the coroutine yields it.
    /// </summary>
    public WaitForSeconds(float seconds) { end = DateTime.Now.AddSeconds(seconds); }
}

public class AudioClip
{
    public string name;
    public float length;

    // The clip of an mp3 file, named after it and as long as it decodes; null where there is none.
    internal static AudioClip Read(string path)
    {
        if (!File.Exists(path))
        {
            return null;
        }
        using NLayer.MpegFile mp3 = new NLayer.MpegFile(path);
        return new AudioClip { name = Path.GetFileNameWithoutExtension(path), length = (float)mp3.Duration.TotalSeconds };
    }
}

public class AudioSource : Behaviour
{
    private DateTime end;
    public AudioClip clip;
    public bool isPlaying => DateTime.Now < end;

    public void Play()
    {
        if (clip != null)
        {
            end = DateTime.Now.AddSeconds(clip.length);
            Debug.Log($"{gameObject.name}: play {clip.name}");
        }
    }

    public void Pause()
    {
        end = DateTime.MinValue;
        Debug.Log($"{gameObject.name}: pause");
    }
}

public static class Resources
{
    /// <summary>
    /// Only an .mp3 under Assets/Resources can load here, and any type but AudioClip gives null,
    /// unlike Unity's Resources.Load.
    /// </summary>
    public static T Load<T>(string path) where T : class => AudioClip.Read(Path.Combine(Application.dataPath, "Resources", path + ".mp3")) as T;
}

public class WWW
{
    private string path;
    public bool isDone => true;
    public int size;

    // Reads a file:// address at once; size stays 0 where the file is missing.
    public WWW(string url)
    {
        // The file is read at once, after cutting the first seven characters whatever the scheme;
        // Unity's WWW downloads in the background and reports isDone false until done.
        path = url.Substring("file://".Length);
        size = File.Exists(path) ? File.ReadAllBytes(path).Length : 0;
    }

    public AudioClip GetAudioClip() => AudioClip.Read(path);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Application
{
    public static string dataPath = Path.Combine(AppContext.BaseDirectory, "Assets");
}

public class Camera : Behaviour
{
    /// <summary>
    /// Found by the name Main Camera whether enabled or not, whereas Unity's Camera.main returns
    /// the first enabled camera tagged MainCamera.
    /// </summary>
    public static Camera main => GameObject.Find("Main Camera")?.GetComponent<Camera>();
}

public class ParticleSystem : Component
{
    private float size;
    private int max;
    public MainModule main => new MainModule { system = this };

    public struct MainModule
    {
        internal ParticleSystem system;

        public float startSize
        {
            get { return system.size; }
            set
            {
                system.size = value;
                Debug.Log($"{system.gameObject.name}: startSize {value}");
            }
        }

        public int maxParticles
        {
            get { return system.max; }
            set
            {
                system.max = value;
                Debug.Log($"{system.gameObject.name}: maxParticles {value}");
            }
        }
    }
}

public static class JsonUtility
{
    private static JsonSerializerOptions fields = new JsonSerializerOptions { IncludeFields = true };
    public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), fields);
    public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, fields);
}
