// Stand-in for the Unity engine: the frame loop, its simulated clock, input and scene loading.
// The host lays out the scenes, sets the input and runs the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side: the objects in the scene and one simulated clock that each frame advances.
    /// </summary>
    public static class Engine
    {
        public const float FixedStep = 0.02f;
        public static readonly List<GameObject> Objects = new List<GameObject>();
        internal static double Now;
        internal static string SceneToLoad;
        private static double _fixedTime;
        private static readonly List<(GameObject obj, double at)> _doomed = new List<(GameObject, double)>();
        private static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        public static void Reset()
        {
            Clear();
            Now = _fixedTime = 0;
            Time.deltaTime = 0;
            SceneToLoad = null;
        }

        /// <summary>
        /// Runs one frame: Start for what has not started, each fixed step's FixedUpdate and physics,
        /// Update, then the destroys and the scene load that the frame asked for.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Now += deltaTime;
            while (_fixedTime + FixedStep <= Now + 1e-9)
            {
                _fixedTime += FixedStep;
                Send("FixedUpdate");
                Step();
            }
            Send("Update");
            Send(null); // Start for what this frame's Updates made
            foreach (var doomed in _doomed.Where(d => d.at <= Now + 1e-9).ToList())
            {
                _doomed.Remove(doomed);
                Objects.Remove(doomed.obj);
            }
            if (SceneToLoad != null)
            {
                var scene = SceneManagement.SceneManager.Scenes[SceneToLoad];
                SceneToLoad = null;
                Clear();
                scene();
            }
        }

        internal static void Destroy(GameObject obj, float seconds)
        {
            _doomed.Add((obj, Now + seconds));
        }

        /// <summary>Calls the message by name, whatever its access, as Unity does.</summary>
        internal static void Call(MonoBehaviour behaviour, string message, params object[] args)
        {
            var key = (behaviour.GetType(), message);
            if (!_messages.TryGetValue(key, out var method))
            {
                _messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        private static void Clear()
        {
            Objects.Clear();
            _doomed.Clear();
            _touching.Clear();
        }

        private static List<MonoBehaviour> Live()
        {
            return Objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        private static void Send(string message)
        {
            foreach (var behaviour in Live().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            if (message == null) return;
            foreach (var behaviour in Live()) Call(behaviour, message);
        }

        /// <summary>
        /// Moves the rigidbodies, then sends OnTriggerEnter to both objects of each pair of colliders
        /// that began to overlap.
        /// </summary>
        private static void Step()
        {
            var colliders = new List<Collider>();
            foreach (var obj in Objects.Where(o => o.activeSelf))
            {
                foreach (var body in obj.components.OfType<Rigidbody>())
                {
                    obj.transform.position = obj.transform.position + body.velocity * FixedStep;
                    var turn = obj.transform.rotation.eulerAngles + body.angularVelocity * (FixedStep * 180 / MathF.PI);
                    obj.transform.rotation = Quaternion.Euler(turn.x, turn.y, turn.z);
                }
                colliders.AddRange(obj.components.OfType<Collider>());
            }
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (Overlap(colliders[i], colliders[j])) touching.Add((colliders[i], colliders[j]));
                }
            }
            var entered = touching.Except(_touching).ToList();
            _touching = touching;
            foreach (var (a, b) in entered)
            {
                Trigger(a, b);
                Trigger(b, a);
            }
        }

        private static bool Overlap(Collider a, Collider b)
        {
            Vector3 p = a.transform.position, q = b.transform.position;
            return Math.Abs(p.x - q.x) * 2 < a.size.x + b.size.x
                && Math.Abs(p.y - q.y) * 2 < a.size.y + b.size.y
                && Math.Abs(p.z - q.z) * 2 < a.size.z + b.size.z;
        }

        private static void Trigger(Collider self, Collider other)
        {
            foreach (var behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Call(behaviour, "OnTriggerEnter", other);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time => (float)Engine.Now;
    }

    public static class AudioSettings
    {
        public static double dspTime => Engine.Now;
    }

    /// <summary>The host sets which buttons and keys went down this frame, and which keys are held.</summary>
    public static class Input
    {
        public static readonly HashSet<string> Down = new HashSet<string>();
        public static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();

        public static bool anyKeyDown => Down.Count > 0;

        public static bool GetButtonDown(string buttonName)
        {
            return Down.Contains(buttonName);
        }

        public static bool GetKey(KeyCode key)
        {
            return Held.Contains(key);
        }

        /// <summary>-1, 0 or 1 from the arrow keys: "Horizontal" or "Vertical".</summary>
        public static float GetAxis(string axisName)
        {
            return axisName == "Horizontal" ? Axis(KeyCode.LeftArrow, KeyCode.RightArrow) : Axis(KeyCode.DownArrow, KeyCode.UpArrow);
        }

        private static float Axis(KeyCode negative, KeyCode positive)
        {
            return (GetKey(positive) ? 1 : 0) - (GetKey(negative) ? 1 : 0);
        }
    }

    public enum KeyCode
    {
        LeftArrow, RightArrow, UpArrow, DownArrow
    }

    public static class Debug
    {
        /// <summary>Where the log goes; the host may point it elsewhere.</summary>
        public static Action<string> Output = Console.WriteLine;

        public static void Log(object message)
        {
            Output(message.ToString());
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scenes the host registered, each laying out its objects.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        /// <summary>At the end of the frame every scene object goes and the named scene is laid out.</summary>
        public static void LoadScene(string sceneName)
        {
            if (Scenes.ContainsKey(sceneName)) Engine.SceneToLoad = sceneName;
            else Debug.Output($"Scene '{sceneName}' can't be loaded: it is not in the build settings");
        }
    }
}
