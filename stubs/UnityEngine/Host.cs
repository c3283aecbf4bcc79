/*
 * Stand-in for the Unity player loop and the host's side of the engine (namespace UnityEngine):
 * steps the game by frames of a fixed time (Start, Update, animators, coroutines, invokes, then
 * the destroys of the frame), touches the screen, presses the back key, pauses, resumes and quits
 * the application, and collects every line the stand-ins print. An exception in the game's code
 * is printed and the frame goes on, as in Unity. The example and the tests drive the game only
 * through this.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        class Repeat
        {
            public MonoBehaviour owner;
            public string method;
            public float next, rate;
        }

        class Posted
        {
            public Action action;
            public float at;
            public int frame;
        }

        const float Epsilon = 0.0001f;

        public static float frameTime = 1f / 30f;
        public static Action<string> output;
        public static readonly List<string> lines = new List<string>();
        public static string prefsFile = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        public static bool paused { get; private set; }
        public static bool quit { get; private set; }
        public static int frameCount { get; private set; }
        public static int pendingTouches { get { return touches.Count; } }
        public static GameObject[] Objects { get { return objects.ToArray(); } }
        internal static event Action cleared;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Queue<Touch> touches = new Queue<Touch>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Repeat> repeats = new List<Repeat>();
        static readonly List<Posted> posted = new List<Posted>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static bool backPressed;

        public static void Log(string line)
        {
            lines.Add(line);
            if (output != null)
                output(line);
        }

        // One touch state a frame, in the order given; a screen point in pixels.
        public static void TouchScreen(TouchPhase phase, Vector2 screenPoint)
        {
            touches.Enqueue(new Touch { phase = phase, position = screenPoint });
        }

        public static void Back() { backPressed = true; }

        public static void Pause(bool pause)
        {
            if (paused == pause || quit)
                return;
            Log(pause ? "[app] pause" : "[app] resume");
            Broadcast("OnApplicationPause", pause);
            paused = pause;
        }

        public static void Quit()
        {
            if (quit)
                return;
            Log("[app] quit");
            Broadcast("OnApplicationQuit");
            // Unlike Unity, quitting destroys nothing: no behaviour receives OnDisable or
            // OnDestroy after OnApplicationQuit, and later frames simply do not run.
            quit = true;
        }

        // Runs something of the stand-ins' on a later frame, after the delay.
        public static void Post(Action action, float delay = 0)
        {
            posted.Add(new Posted { action = action, at = Time.time + delay, frame = frameCount });
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds / frameTime - 0.01f); i > 0; i--)
                Frame();
        }

        public static void Frame()
        {
            if (paused || quit)
                return;
            frameCount++;
            Time.deltaTime = frameTime;
            Time.time += frameTime;
            Input.current = touches.Count > 0 ? new[] { touches.Dequeue() } : new Touch[0];
            Input.back = backPressed;
            backPressed = false;

            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            List<Animator> animators = new List<Animator>();
            foreach (GameObject obj in objects.ToArray())
                if (obj.activeInHierarchy)
                    foreach (Component c in obj.components)
                        if (c is MonoBehaviour b)
                            behaviours.Add(b);
                        else if (c is Animator a)
                            animators.Add(a);
            foreach (MonoBehaviour b in behaviours)
                if (b.live && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (MonoBehaviour b in behaviours)
                if (b.live && b.started)
                    Call(b, "Update");
            foreach (Animator a in animators)
                a.Tick(frameTime);

            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy)
                    coroutines.Remove(c);
                else if (frameCount >= c.resumeFrame && Time.time >= c.resumeAt - Epsilon)
                    Step(c);
            foreach (Repeat r in repeats.ToArray())
                if (r.owner == null)
                    repeats.Remove(r);
                else if (Time.time >= r.next - Epsilon && repeats.Contains(r))
                {
                    r.next += r.rate;
                    Call(r.owner, r.method);
                }
            foreach (Posted p in posted.ToArray())
                if (frameCount > p.frame && Time.time >= p.at - Epsilon)
                {
                    posted.Remove(p);
                    Guard(p.action);
                }

            while (doomed.Count > 0)
            {
                Object obj = doomed[0];
                doomed.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        // Destroys every object at once and starts again from an empty world.
        public static void Reset()
        {
            foreach (GameObject obj in objects.ToArray())
                if (obj.transform.parent is null)
                    Kill(obj);
            objects.Clear();
            coroutines.Clear();
            repeats.Clear();
            posted.Clear();
            doomed.Clear();
            touches.Clear();
            lines.Clear();
            paused = quit = backPressed = false;
            frameCount = 0;
            Time.time = 0;
            Input.current = new Touch[0];
            Application.platform = RuntimePlatform.Android;
            PlayerPrefs.Forget();
            if (cleared != null)
                cleared();
        }

        internal static void Destroy(Object obj)
        {
            // Only game objects and components are queued; destroying any other object, such as an
            // asset, does nothing here, unlike Unity.
            if ((obj is GameObject || obj is Component) && !doomed.Contains(obj))
                doomed.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj is Component c)
            {
                if (c.destroyed)
                    return;
                c.removed = true;
                // A component destroyed on its own gets OnDisable but never OnDestroy here,
                // whereas Unity sends OnDestroy to a MonoBehaviour destroyed this way.
                if (c is MonoBehaviour b && b.live)
                {
                    b.live = false;
                    Call(b, "OnDisable");
                }
                c.owner.components.Remove(c);
                return;
            }
            GameObject g = (GameObject)obj;
            if (g.isDestroyed)
                return;
            g.transform.Link(null);
            Kill(g);
        }

        static void Kill(GameObject g)
        {
            foreach (Transform child in g.transform.children.ToArray())
                Kill(child.gameObject);
            foreach (Component c in g.components)
                if (c is MonoBehaviour b)
                {
                    if (b.live)
                        Call(b, "OnDisable");
                    b.live = false;
                    if (b.awoken)
                        Call(b, "OnDestroy");
                }
            g.isDestroyed = true;
            objects.Remove(g);
        }

        internal static MethodInfo Find(Type type, string method, int parameters)
        {
            if (!methods.TryGetValue((type, method, parameters), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == parameters);
                methods[(type, method, parameters)] = m;
            }
            return m;
        }

        internal static void Call(MonoBehaviour b, string method, params object[] args)
        {
            MethodInfo m = Find(b.GetType(), method, args.Length);
            if (m != null)
                Guard(() => m.Invoke(b, args));
        }

        static void Broadcast(string method, params object[] args)
        {
            foreach (GameObject obj in objects.ToArray())
                foreach (Component c in obj.components.ToArray())
                    if (c is MonoBehaviour b && b.live)
                        Call(b, method, args);
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Log("[exception] " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e));
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more = false;
            Guard(() => more = c.routine.MoveNext());
            if (!more)
            {
                coroutines.Remove(c);
                return;
            }
            c.resumeFrame = frameCount + 1;
            // Any yielded value other than WaitForSeconds, including a nested coroutine, waits
            // exactly one frame here, whereas Unity waits for a yielded coroutine to finish.
            c.resumeAt = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        internal static void InvokeRepeating(MonoBehaviour owner, string method, float time, float rate)
        {
            repeats.Add(new Repeat { owner = owner, method = method, next = Time.time + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            repeats.RemoveAll(r => r.owner == owner && r.method == method);
        }
    }
}
