// Stands in for the Unity engine so that the game's scripts run here: objects, components, the scene
// and the lifecycle (Awake, Start, Update) as Unity runs them.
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
        /// Copies the whole hierarchy under original, pointing references inside it at their copies,
        /// then wakes the copy's behaviours.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent, bool worldPositionStays)
        {
            var copies = new Dictionary<Object, Object>();
            // worldPositionStays is ignored in this stub and the position field is always copied
            // as is. Unity, when it is false, keeps the original's local position under the new
            // parent instead.
            GameObject copy = original.Copy(parent, copies);
            foreach (Object component in copies.Values.Where(o => o is Component && !(o is Transform)))
            {
                for (Type type = component.GetType(); type != typeof(object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(component, Remap(field.GetValue(component), copies));
                    }
                }
            }
            GameObject.Awake(copy.Tree());
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject._all.Where(g => g.activeInHierarchy).SelectMany(g => g._components.OfType<T>()).ToArray();
        }

        internal Object Clone()
        {
            return (Object)MemberwiseClone();
        }

        private static object Remap(object value, Dictionary<Object, Object> copies)
        {
            if (value is Object original && copies.TryGetValue(original, out Object copy))
            {
                return copy;
            }
            if (value is Array array)
            {
                var copied = (Array)array.Clone();
                for (int i = 0; i < copied.Length; i++)
                {
                    copied.SetValue(Remap(copied.GetValue(i), copies), i);
                }
                return copied;
            }
            return value;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> _all = new List<GameObject>();
        internal readonly List<Component> _components = new List<Component>();
        private bool _active = true;

        /// <summary>
        /// Any string can be set as the tag here, unlike Unity, which throws for a tag not defined
        /// in the project.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            _all.Add(this);
        }

        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only the flag changes in this stub. Unity also runs OnEnable or OnDisable and, on an
            // object's first activation, Awake.
            _active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Unity calls Awake on an added behaviour at once when its object is active; this stub
            // does not.
            var component = new T { name = name, _gameObject = this };
            _components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return Tree().Where(g => g.activeInHierarchy).SelectMany(g => g._components.OfType<T>()).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return _all.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }

        public void SendMessage(string methodName, object value)
        {
            // A message that no behaviour handles is dropped silently here, while Unity, with its
            // default option, logs an error for it.
            foreach (MonoBehaviour behaviour in _components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Call(methodName, value);
            }
        }

        internal IEnumerable<GameObject> Tree()
        {
            return new[] { this }.Concat(transform._children.SelectMany(child => child.gameObject.Tree()));
        }

        internal static void Awake(IEnumerable<GameObject> objects)
        {
            foreach (MonoBehaviour behaviour in objects.Where(g => g.activeInHierarchy).SelectMany(g => g._components.OfType<MonoBehaviour>()).ToList())
            {
                behaviour.Call("Awake");
            }
        }

        internal GameObject Copy(Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(name) { tag = tag, _active = _active };
            copy.transform.parent = parent;
            copy.transform.position = transform.position;
            copy.transform.localRotation = transform.localRotation;
            copies[this] = copy;
            copies[transform] = copy.transform;
            foreach (Component component in _components.Where(c => !(c is Transform)))
            {
                var clone = (Component)component.Clone();
                copy._components.Add(clone);
                copies[component] = clone;
            }
            foreach (Transform child in transform._children)
            {
                child.gameObject.Copy(copy.transform, copies);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return _gameObject.GetComponentInChildren<T>();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;

        public Vector3 position;
        public Quaternion localRotation;

        public Transform parent
        {
            get { return _parent; }
            set
            {
                _parent?._children.Remove(this);
                _parent = value;
                _parent?._children.Add(this);
            }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool _started;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        // Unity finds its messages (Awake, Start, Update, OnTriggerEnter) by name, private ones too.
        internal void Call(string methodName, params object[] arguments)
        {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, arguments);
        }
    }

    public static class PlayerLoop
    {
        /// <summary>
        /// One frame: Start on each active behaviour not yet started (those created meanwhile too),
        /// then Update on each behaviour still active in the hierarchy.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            for (int i = 0; i < GameObject._all.Count; i++)
            {
                GameObject current = GameObject._all[i];
                foreach (MonoBehaviour behaviour in current._components.OfType<MonoBehaviour>().Where(b => !b._started && current.activeInHierarchy).ToList())
                {
                    behaviour._started = true;
                    behaviour.Call("Start");
                }
            }
            foreach (MonoBehaviour behaviour in GameObject._all.SelectMany(g => g._components.OfType<MonoBehaviour>()).ToList())
            {
                if (behaviour._started && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.Call("Update");
                }
            }
        }
    }
}
