// Stand-in for the Unity engine's components and services that the game scripts use: 2D physics (Rigidbody2D,
// CircleCollider2D, Physics2D, LayerMask), Animator, SpriteRenderer, Camera, Canvas, audio, SceneManager, the UI
// Button, and URP's Light2D. Only the members that the scripts, the example and the tests call. Rendering and
// sound are not rebuilt: AudioSource.Play prints a line in place of the speaker.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityHost;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool freezeRotation;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;

        /// <summary>
        /// The Rigidbody2D on this object or on the nearest parent that has one.
        /// </summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "NonTraversable" };

        public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(names, layerName);
    }

    public static class Physics2D
    {
        static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();

        /// <summary>
        /// The nearest circle on a layer in layerMask that the segment reaches; an origin inside a circle hits it.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D hit = new RaycastHit2D();
            float nearest = float.MaxValue;
            Vector2 d = Vector3.Normalize(direction);
            foreach (CircleCollider2D circle in Object.FindObjectsOfType<CircleCollider2D>())
            {
                Vector3 centre = circle.transform.position;
                float fx = origin.x - centre.x;
                float fy = origin.y - centre.y;
                float b = fx * d.x + fy * d.y;
                float c = fx * fx + fy * fy - circle.radius * circle.radius;
                float along = c <= 0f ? 0f : -b - (float)Math.Sqrt(Math.Max(b * b - c, 0f));
                if ((layerMask & (1 << circle.gameObject.layer)) != 0 && b * b >= c && along >= 0f && along <= distance && along < nearest)
                {
                    nearest = along;
                    hit.collider = circle;
                }
            }
            return hit;
        }

        /// <summary>
        /// One physics step: bodies move by their velocity, then trigger messages go out for circles that start, keep
        /// or stop overlapping, where one is a trigger and they don't belong to the same body.
        /// </summary>
        internal static void Simulate()
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                body.transform.localPosition += (Vector3)body.velocity * Time.deltaTime;
            }
            CircleCollider2D[] circles = Object.FindObjectsOfType<CircleCollider2D>();
            HashSet<(CircleCollider2D, CircleCollider2D)> now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < circles.Length; i++)
            {
                for (int j = i + 1; j < circles.Length; j++)
                {
                    CircleCollider2D a = circles[i];
                    CircleCollider2D b = circles[j];
                    if ((a.isTrigger || b.isTrigger) && a.attachedRigidbody != b.attachedRigidbody && (a.transform.position - b.transform.position).magnitude < a.radius + b.radius)
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach ((CircleCollider2D, CircleCollider2D) pair in now)
            {
                Report(pair, touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            touching.ExceptWith(now);
            foreach ((CircleCollider2D, CircleCollider2D) pair in touching)
            {
                Report(pair, "OnTriggerExit2D");
            }
            touching = now;
        }

        internal static void Forget()
        {
            touching.Clear();
        }

        static void Report((CircleCollider2D a, CircleCollider2D b) pair, string message)
        {
            Host.SendTo(pair.a.attachedRigidbody?.gameObject ?? pair.a.gameObject, message, pair.b);
            Host.SendTo(pair.b.attachedRigidbody?.gameObject ?? pair.b.gameObject, message, pair.a);
        }
    }

    public class Animator : Component
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public bool applyRootMotion;

        public void SetBool(string name, bool value) => bools[name] = value;
        public void SetFloat(string name, float value) => floats[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);
        public float GetFloat(string name) => floats.GetValueOrDefault(name);
    }

    public class SpriteRenderer : Component
    {
        public bool flipX;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class Camera : Component
    {
    }

    public class Canvas : Component
    {
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;

        /// <summary>
        /// Stands in for the speaker: prints a line that names the clip.
        /// </summary>
        public void Play()
        {
            Console.WriteLine($"[sound] {clip.name}");
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    /// <summary>
    /// A load takes effect when the frame ends; an unknown name loads nothing.
    /// </summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() => Host.active;

        public static void LoadScene(string sceneName) => Host.pending = Host.IndexOf(sceneName);

        public static void LoadScene(int sceneBuildIndex) => Host.pending = sceneBuildIndex;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;

        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public bool interactable = true;
        public readonly UnityEvent onClick = new UnityEvent();

        public bool IsInteractable() => interactable;

        /// <summary>
        /// Stands in for handing the button to the UI's event system, which nothing here has.
        /// </summary>
        public void Select()
        {
        }
    }
}

namespace UnityEngine.Experimental.Rendering.Universal
{
    /// <summary>
    /// URP's 2D light, reduced to its radii; nothing is lit.
    /// </summary>
    public class Light2D : Component
    {
        public float pointLightOuterRadius;
        public float pointLightInnerRadius;
    }
}

namespace UnityEngine.Rendering.Universal
{
}
