// A stand-in for the Unity engine: the members the game's scripts call, and the frame loop of Unity's player.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    /// <summary>
    /// Only a null check; Unity's version also gives false for destroyed objects.
    /// </summary>
    public static implicit operator bool(Object o) => o != null;
}

public class GameObject : Object
{
    internal static readonly List<GameObject> s_All = new();
    readonly List<Component> m_Components = new();
    public readonly List<GameObject> children = new();
    public readonly Transform transform;
    public string name, tag;
    public int layer;
    public bool activeSelf { get; private set; } = true;

    public GameObject(string name)
    {
        this.name = name;
        s_All.Add(this);
        transform = AddComponent<Transform>();
    }

    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        m_Components.Add(component);
        return component;
    }

    internal IEnumerable<T> Of<T>() => m_Components.OfType<T>();
    internal IEnumerable<GameObject> Tree() => children.SelectMany(c => c.Tree()).Prepend(this);
    internal void Send(string method, params object[] args) => Of<MonoBehaviour>().ToList().ForEach(s => s.Call(method, args));
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.Of<T>().FirstOrDefault();
    /// <summary>
    /// Walks the children list including inactive objects, while Unity's default skips inactive
    /// ones.
    /// </summary>
    public T[] GetComponentsInChildren<T>() => gameObject.Tree().SelectMany(g => g.Of<T>()).ToArray();
    public override string ToString() => gameObject.name;
}

public class MonoBehaviour : Component
{
    internal bool m_Started;
    internal void Call(string method, params object[] args) =>
        GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
}

public class Transform : Component
{
    public Vector3 position, localEulerAngles;
}

public class RectTransform : Transform { }

public class TextAreaAttribute : Attribute { }

public class AnimationState
{
    public float time, length;
}

public class Animation : Component
{
    public readonly AnimationState state = new();
    public string clip;
    public bool loop, playAutomatically;
    public (float time, string function, string arg)[] events = { };
    internal bool m_WasActive;
    public bool isPlaying { get; private set; }
    public AnimationState this[string name] => name == clip ? state : null;

    public void Play()
    {
        state.time = 0;
        isPlaying = true;
    }

    internal void Advance()
    {
        float from = state.time;
        state.time += Time.deltaTime;
        foreach (var e in events.Where(e => e.time > from && e.time <= state.time))
        {
            gameObject.Send(e.function, e.arg);
        }
        isPlaying = loop || state.time < state.length;
        state.time %= state.length;
    }
}

public class AudioSource : Component
{
    public float pitch = 1;
    public bool isPlaying { get; private set; }
    public void Stop() => isPlaying = false;

    /// <summary>
    /// Prints the object's name instead of playing audio, which is how sounds show in the
    /// transcript.
    /// </summary>
    public void Play()
    {
        isPlaying = true;
        Console.WriteLine("sound " + gameObject.name);
    }
}

public class ParticleSystem : Component
{
    public bool isPlaying { get; private set; }
    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
    /// <summary>
    /// Empty here; Unity removes the live particles.
    /// </summary>
    public void Clear() { }
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public Vector2 position { get => transform.position; set => transform.position = value; }
}

public class Collider2D : Component
{
    public float radius = 0.5f;
    internal float DistanceTo(Vector2 point) => (point - (Vector2)transform.position).magnitude;
}

public class Collision2D
{
    public Collider2D collider;
}

public class Camera : Component
{
    public static Camera main => Player.Of<Camera>().FirstOrDefault(c => c.tag == "MainCamera");
    /// <summary>
    /// Only adds the camera's x and y to the screen point, ignoring projection and screen size,
    /// whereas Unity maps pixels through the camera's projection.
    /// </summary>
    public Vector3 ScreenToWorldPoint(Vector3 position) => (Vector2)position + transform.position;
}

public static class Physics2D
{
    public static Collider2D OverlapPoint(Vector2 point, int layerMask) =>
        Player.Of<Collider2D>().FirstOrDefault(c => (layerMask >> c.gameObject.layer & 1) == 1 && c.DistanceTo(point) <= c.radius);
}

public static class LayerMask
{
    public static int NameToLayer(string layerName) => Array.IndexOf(new[] { "Default", "Lighthouse" }, layerName);
}

public enum KeyCode { None, T }

public static class Input
{
    public static Vector3 mousePosition;
    public static int buttonDown = -1;
    public static KeyCode keyDown;
    public static bool GetMouseButtonDown(int button) => button == buttonDown;
    public static bool GetKeyDown(KeyCode key) => key == keyDown;
}

public static class Random
{
    static readonly System.Random s_Random = new();
    public static float Range(float min, float max) => min + (max - min) * s_Random.Next(16777217) / 16777216f;
    public static int Range(int min, int max) => s_Random.Next(min, max);
}

public static class Mathf
{
    public const float PI = MathF.PI, Rad2Deg = 180 / PI;
    public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    public static float InverseLerp(float a, float b, float value) => Math.Clamp((value - a) / (b - a), 0f, 1f);
}

public static class Time
{
    /// <summary>
    /// Fixed at 0.02 s per frame, whereas Unity measures each frame's real duration.
    /// </summary>
    public static float deltaTime = 0.02f;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) => (this.x, this.y) = (x, y);
    public static Vector2 zero => new(0, 0);
    public float magnitude => MathF.Sqrt(x * x + y * y);
    public void Normalize() => this = magnitude > 1e-5f ? this * (1 / magnitude) : zero;
    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
    public static Vector2 ClampMagnitude(Vector2 vector, float maxLength) => vector.magnitude > maxLength ? vector * (maxLength / vector.magnitude) : vector;
    public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
    {
        Vector2 toTarget = target - current;
        return toTarget.magnitude <= maxDistanceDelta ? target : current + toTarget * (maxDistanceDelta / toTarget.magnitude);
    }
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
}

// Unity's player: loads the scene and runs its frames.
public static class Player
{
    static Action s_Scene;
    internal static bool s_Reload;
    static HashSet<(Collider2D, Collider2D)> s_Touching = new();

    internal static IEnumerable<T> Of<T>() => GameObject.s_All.ToArray().Where(g => g.activeSelf).SelectMany(g => g.Of<T>());

    public static void Load(Action scene)
    {
        s_Scene = scene;
        GameObject.s_All.Clear();
        scene();
    }

    public static void Frame()
    {
        foreach (var animation in GameObject.s_All.SelectMany(g => g.Of<Animation>()))
        {
            if (animation.playAutomatically && animation.gameObject.activeSelf && !animation.m_WasActive)
            {
                animation.Play();
            }
            animation.m_WasActive = animation.gameObject.activeSelf;
        }
        foreach (var script in Of<MonoBehaviour>().Where(s => !s.m_Started))
        {
            script.m_Started = true;
            script.Call("Start");
        }
        foreach (var script in Of<MonoBehaviour>())
        {
            script.Call("Update");
        }
        foreach (var body in Of<Rigidbody2D>())
        {
            body.position += body.velocity * Time.deltaTime;
        }
        var colliders = Of<Collider2D>().ToArray();
        // Any two overlapping active circles count as touching and only get OnCollisionEnter2D,
        // with no push-apart. Unity resolves contacts physically and needs a Rigidbody2D on one
        // side.
        var touching = colliders.SelectMany(a => colliders.Where(b => b != a && a.DistanceTo(b.transform.position) < a.radius + b.radius).Select(b => (a, b))).ToHashSet();
        foreach (var (a, b) in touching.Except(s_Touching))
        {
            a.gameObject.Send("OnCollisionEnter2D", new Collision2D { collider = b });
        }
        s_Touching = touching;
        foreach (var animation in Of<Animation>().Where(a => a.isPlaying))
        {
            animation.Advance();
        }
        Input.buttonDown = -1;
        Input.keyDown = KeyCode.None;
        if (s_Reload)
        {
            s_Reload = false;
            Load(s_Scene);
        }
    }
}
