// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, TMPro): only the members that the
// game's scripts call, and what a host needs to drive them (Engine: the scene and one frame).
// Nothing is drawn or heard; positions, flags and counts are kept for the host to show.
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Entities;

namespace UnityEngine
{
    /// <summary>Host side: the live scene, and the player loop's frame.</summary>
    public static class Engine
    {
        public static readonly List<GameObject> Scene = new List<GameObject>();

        /// <summary>Starts a new scene: no objects, time running, empty log.</summary>
        public static void NewScene()
        {
            Scene.Clear();
            Time.timeScale = 1f;
            Debug.Lines.Clear();
        }

        /// <summary>Runs every system once with the given buttons (string) and keys held down
        /// for this frame only.</summary>
        public static void Frame(float seconds, IEnumerable<ComponentSystem> systems, params object[] pressed)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Input.Down.UnionWith(pressed);
            foreach (var system in systems) system.Update();
            Input.Down.Clear();
        }
    }

    public class Object
    {
        public string name;

        /// <summary>Clones a GameObject with all its components into the scene.</summary>
        public static GameObject Instantiate(GameObject original)
        {
            var copy = new GameObject(original.name + "(Clone)");
            copy.components.Clear();
            foreach (var c in original.components) copy.components.Add(c.CloneTo(copy));
            copy.transform = (Transform)copy.GetComponent(typeof(Transform));
            return copy;
        }

        public static void Destroy(Object obj)
        {
            Engine.Scene.Remove(obj as GameObject);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; internal set; }

        /// <summary>A new object lies in the scene with a Transform.</summary>
        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.Scene.Add(this);
        }

        /// <summary>Adds a component; a RectTransform takes the place of the Transform.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            if (c is Transform t)
            {
                components.Remove(transform);
                transform = t;
            }
            components.Add(c);
            return c;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        internal Component CloneTo(GameObject owner)
        {
            var c = (Component)MemberwiseClone();
            c.gameObject = owner;
            return c;
        }
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component
    {
        public Vector3 position;
    }

    public class RectTransform : Transform { }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
        public bool flipX;
    }

    public class Animator : Component
    {
        /// <summary>No animation is played by this stand-in.</summary>
        public void SetBool(string name, bool value) { }
    }

    public class AudioSource : Component
    {
        public float volume = 1f, pitch = 1f;
        /// <summary>Counts plays in place of making a sound.</summary>
        public int PlayCount { get; private set; }
        public void Play() => PlayCount++;
    }

    public class Canvas : Component { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static float Distance(Vector2 a, Vector2 b) =>
            (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));

        /// <summary>Steps from current towards target by at most maxDistanceDelta, landing
        /// exactly on target once within reach.</summary>
        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            if (distance <= maxDistanceDelta || distance == 0f) return target;
            float k = maxDistanceDelta / distance;
            return new Vector2(current.x + (target.x - current.x) * k, current.y + (target.y - current.y) * k);
        }

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y) : this(x, y, 0f) { }
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public override bool Equals(object other) => other is Vector3 v && x == v.x && y == v.y && z == v.z;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public static class Random
    {
        private static readonly System.Random source = new System.Random();

        public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);

        /// <summary>A uniform random point inside the circle of radius 1.</summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = source.NextDouble() * 2 * Math.PI, radius = Math.Sqrt(source.NextDouble());
                return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
            }
        }
    }

    public static class Time
    {
        /// <summary>The frame's time scaled by timeScale.</summary>
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
    }

    public enum KeyCode { Escape }

    /// <summary>Answers for the current frame only; Engine.Frame fills and clears it.</summary>
    public static class Input
    {
        internal static readonly HashSet<object> Down = new HashSet<object>();
        public static bool GetButtonDown(string buttonName) => Down.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => Down.Contains(key);
    }

    public static class Debug
    {
        /// <summary>What was logged, for the host to show.</summary>
        public static readonly List<string> Lines = new List<string>();
        public static void Log(object message) => Lines.Add(message?.ToString());
    }

    public static class Application
    {
        /// <summary>Raised by Quit; the host ends the run.</summary>
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour { }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text;
    }
}
