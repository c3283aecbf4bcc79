/*
 * Stand-in for the Unity engine's built-in components and assets (namespace UnityEngine): sprite
 * and mesh renderers, text meshes, box colliders, the animator, audio sources and clips, and an
 * orthographic camera. Nothing is drawn or heard: an audio source prints what it plays and a text
 * mesh prints what it shows. The animator has no clips: the start declares its events instead
 * (AddEvent), a method sent to the animator's object when a bool parameter turns true, after a delay.
 */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Behaviour
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        string textValue = "";

        public string text
        {
            get { return textValue; }
            set
            {
                if (textValue != value)
                    Host.Log("[text] " + name + ": " + value);
                textValue = value;
            }
        }
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Bounds bounds { get; private set; }

        /// <summary>
        /// The texture, the rect's position and the pivot are ignored, so the bounds always sit
        /// centred on the origin, whereas in Unity the bounds' centre moves with the pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { bounds = new Bounds { size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0) } };
        }
    }

    public class Collider2D : Behaviour
    {
        /// <summary>
        /// Every collider but a box answers false here, whatever its shape, while Unity tests the
        /// point against each collider's own shape.
        /// </summary>
        public virtual bool OverlapPoint(Vector2 point) { return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        // Unity fits a new box to the sprite already on the object.
        internal override void OnAttached()
        {
            SpriteRenderer renderer = GetComponent<SpriteRenderer>();
            if (renderer != null && renderer.sprite != null)
                size = renderer.sprite.bounds.size;
        }

        /// <summary>
        /// The transform's rotation is ignored, unlike Unity, which tests the point against the
        /// rotated box.
        /// </summary>
        public override bool OverlapPoint(Vector2 point)
        {
            if (!isActiveAndEnabled)
                return false;
            Vector3 scale = transform.lossyScale;
            Vector3 center = transform.position + Vector3.Scale(scale, offset);
            return System.Math.Abs(point.x - center.x) * 2 <= System.Math.Abs(size.x * scale.x)
                && System.Math.Abs(point.y - center.y) * 2 <= System.Math.Abs(size.y * scale.y)
                && scale.x != 0 && scale.y != 0;
        }
    }

    public class Animator : Behaviour
    {
        class Event
        {
            public string parameter;
            public float delay;
            public string[] methods;
        }

        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        readonly List<Event> events = new List<Event>();
        readonly Dictionary<Event, float> waiting = new Dictionary<Event, float>();

        // Host API: when the parameter turns true, the methods are sent after the delay; a null
        // parameter stands for the default state, whose methods are sent every delay seconds.
        public void AddEvent(string parameter, float delay, params string[] methods)
        {
            Event e = new Event { parameter = parameter, delay = delay, methods = methods };
            events.Add(e);
            if (parameter == null)
                waiting[e] = 0;
        }

        public bool GetBool(string name)
        {
            return parameters.TryGetValue(name, out bool value) && value;
        }

        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            parameters[name] = value;
            foreach (Event e in events)
                if (e.parameter == name && value && !was)
                    waiting[e] = 0;
                else if (e.parameter == name && !value)
                    waiting.Remove(e);
        }

        internal void Tick(float deltaTime)
        {
            foreach (Event e in waiting.Keys.ToArray())
            {
                if (!waiting.ContainsKey(e) || !isActiveAndEnabled)
                    continue;
                waiting[e] += deltaTime;
                if (waiting[e] < e.delay)
                    continue;
                if (e.parameter == null)
                    waiting[e] = 0;
                else
                    waiting.Remove(e);
                foreach (string method in e.methods)
                    gameObject.SendMessage(method);
            }
        }
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying turns true when a clip is set and stays true until Stop, even for a clip that
        /// does not loop, whereas in Unity it turns false when the clip ends.
        /// </summary>
        public void Play()
        {
            isPlaying = clip != null;
            if (clip != null)
                Host.Log("[sound] " + name + ": " + clip.name + (loop ? " (loop)" : ""));
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null)
                Host.Log("[sound] " + name + ": " + oneShot.name);
        }

        public void Stop()
        {
            if (isPlaying)
                Host.Log("[sound] " + name + " stops");
            isPlaying = false;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
        }

        float halfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        /// <summary>
        /// The camera's rotation and viewport rect are ignored and the view is always orthographic,
        /// so these conversions match Unity only for an unrotated full-screen orthographic camera.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = position - transform.position;
            return new Vector3(p.x / halfWidth / 2 + 0.5f, p.y / orthographicSize / 2 + 0.5f, p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return transform.position + new Vector3((position.x - 0.5f) * 2 * halfWidth, (position.y - 0.5f) * 2 * orthographicSize, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }
}
