// A plain stand-in for the Unity engine: data holders for rendering, sound, particles, camera,
// navigation and UI, with the members the game's scripts use.
using UnityEngine.AI;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Texture : Object { }
    public class GUIStyle { }

    public class Material
    {
        readonly Renderer owner;
        internal Material(Renderer owner) { this.owner = owner; }
        public Color color { get => owner.color; set => owner.color = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        internal Color color = Color.white;
        /// <summary>This renderer's own material.</summary>
        public Material material => new Material(this);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;
        /// <summary>How often Play was called: the stand-in makes no sound.</summary>
        public int playCount;
        public void Play() => playCount++;
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var g in GameObject.FindGameObjectsWithTag("MainCamera"))
                    if (g.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }
    }

    public enum ParticleSystemEmissionType { Time, Distance }

    public class ParticleSystem : Component
    {
        public float startSpeed = 5f;
        public float startSize = 1f;
        public Color startColor = Color.white;
        public bool enableEmission = true;
        internal ParticleSystemEmissionType emissionType;
        internal MinMaxCurve emissionRate = new MinMaxCurve(10f);
        public EmissionModule emission => new EmissionModule(this);

        public struct MinMaxCurve
        {
            public float constantMin, constantMax;
            public MinMaxCurve(float constant) { constantMin = constantMax = constant; }
        }

        /// <summary>A handle: what is set on it is set on its particle system.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get => system.enableEmission; set => system.enableEmission = value; }
            public ParticleSystemEmissionType type { get => system.emissionType; set => system.emissionType = value; }
            public MinMaxCurve rate { get => system.emissionRate; set => system.emissionRate = value; }
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Steers straight toward its destination at its speed; there is no navmesh.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool updatePosition = true;
        public bool updateRotation = true;
        public Vector3 destination;
        Vector3 next;
        bool placed;

        public Vector3 nextPosition
        {
            get => placed ? next : transform.position;
            set { next = value; placed = true; }
        }

        public bool SetDestination(Vector3 target) { destination = target; return true; }

        public bool Warp(Vector3 newPosition)
        {
            nextPosition = newPosition;
            transform.position = newPosition;
            return true;
        }

        public Vector3 desiredVelocity
        {
            get
            {
                if (!isActiveAndEnabled) return Vector3.zero;
                Vector3 d = destination - nextPosition;
                d.y = 0f;
                return d.magnitude <= Mathf.Max(stoppingDistance, 0.01f) ? Vector3.zero : d.normalized * speed;
            }
        }

        internal void Step(float dt)
        {
            if (!updatePosition) return;
            Vector3 v = desiredVelocity;
            transform.position += v * dt;
            if (updateRotation && v != Vector3.zero) transform.rotation = Quaternion.LookRotation(v, Vector3.up);
            nextPosition = transform.position;
        }
    }

    public class NavMeshObstacle : Behaviour
    {
        public bool carving;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// Changing minValue or maxValue here leaves the stored value as it is, while Unity's
        /// Slider clamps its value again whenever either bound changes.
        /// </summary>
        public float minValue;
        public float maxValue = 1f;
        float valueField;
        /// <summary>Kept between minValue and maxValue.</summary>
        public float value { get => valueField; set => valueField = Mathf.Clamp(value, minValue, maxValue); }
    }
}

/// <summary>Imported by the game; nothing of it is used.</summary>
namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform { }
}

/// <summary>Imported by the game; nothing of it is used.</summary>
namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour { }
}

/// <summary>
/// A small replacement for Standard Assets' cross-platform input: named axes and buttons that the
/// on-screen controls set.
/// </summary>
namespace UnityStandardAssets.CrossPlatformInput
{
    using System.Collections.Generic;

    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> held = new HashSet<string>();

        public static void SetAxis(string name, float value) => axes[name] = value;
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        public static bool GetButton(string name) => held.Contains(name);
        public static void SetButtonDown(string name) => held.Add(name);
        public static void SetButtonUp(string name) => held.Remove(name);
        internal static void Clear() { axes.Clear(); held.Clear(); }
    }
}
