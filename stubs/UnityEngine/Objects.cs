// Stand-in for the Unity engine: scene objects, their components and the assets the scripts use.
// Nothing is drawn and no sound is played.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Puts a copy of the original in the scene, each component copied field by field as Unity's
        /// serializer would: public fields and those marked SerializeField.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var component in original.components.Skip(1))
            {
                var clone = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
                for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        {
                            field.SetValue(clone, field.GetValue(component));
                        }
                    }
                }
            }
            copy.components.ForEach(copy.Awake);
            return copy;
        }

        /// <summary>Removes the object from the scene at the end of the frame, or t seconds later.</summary>
        public static void Destroy(GameObject obj, float t = 0f)
        {
            Engine.Destroy(obj, t);
        }
    }

    /// <summary>
    /// A scene object. A prefab is kept out of the scene: it gets no messages and is only copied.
    /// </summary>
    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        private readonly bool _prefab;

        public GameObject(string name = "GameObject", bool prefab = false)
        {
            this.name = name;
            _prefab = prefab;
            transform = Attach(new Transform());
            if (!prefab) Engine.Objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = Attach(new T());
            Awake(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        internal T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal void Awake(Component component)
        {
            if (!_prefab && activeSelf && component is MonoBehaviour behaviour) Engine.Call(behaviour, "Awake");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    /// <summary>A box of the given size, centred on its transform.</summary>
    public class Collider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    /// <summary>Velocity moves the object each fixed step; angular velocity, in radians, turns it.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            angularVelocity = angularVelocity + torque;
        }
    }

    public enum ForceMode
    {
        Impulse
    }

    public class Renderer : Component
    {
        private Material _material;
        public Material material => _material ??= new Material();
    }

    /// <summary>Keeps its colours by property name.</summary>
    public class Material
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value)
        {
            _colors[name] = value;
        }

        public Color GetColor(string name)
        {
            return _colors[name];
        }
    }

    /// <summary>No audio device and no clip: Play makes no sound.</summary>
    public class AudioSource : Behaviour
    {
        public void Play()
        {
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class SerializeField : Attribute
    {
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text;
    }
}
