// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// MonoBehaviour): the engine is not rebuilt here. Objects live in one static world until
// Destroy or DestroyImmediate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<Object> Live = new List<Object>();
        private bool _destroyed;

        public Object()
        {
            Live.Add(this);
        }

        public string name { get; set; }

        /// <summary>
        /// False for null and for a destroyed object, as in the engine.
        /// </summary>
        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj._destroyed;
        }

        /// <summary>
        /// The stand-in has no frame clock: it destroys at once, whatever the delay.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            DestroyImmediate(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!obj)
                return;
            obj._destroyed = true;
            Live.Remove(obj);
            obj.OnDestroy();
        }

        internal virtual void OnDestroy()
        {
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Live.Where(type.IsInstanceOfType).ToArray();
        }

        public static Object Instantiate(Object original)
        {
            var copy = original.Clone();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        internal virtual Object Clone()
        {
            var copy = (Object)MemberwiseClone();
            Live.Add(copy);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            tag = "Untagged";
            transform = AddComponent<Transform>();
        }

        public string tag { get; set; }

        public int layer { get; set; }

        public Transform transform { get; private set; }

        public static GameObject Find(string name)
        {
            return Live.OfType<GameObject>().FirstOrDefault(gameObject => gameObject.name == name);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            component.name = name;
            _components.Add(component);
            // A text mesh needs a mesh renderer to be seen, and the engine adds one with it.
            if (component is TextMesh && GetComponent<Renderer>() == null)
                AddComponent<MeshRenderer>();
            return component;
        }

        public T GetComponent<T>()
        {
            return LiveComponents.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// This object's components of that type, then its parents', upward.
        /// </summary>
        public T[] GetComponentsInParent<T>()
        {
            var found = new List<T>();
            for (var current = transform; current != null; current = current.parent)
            {
                found.AddRange(current.gameObject.LiveComponents.OfType<T>());
            }
            return found.ToArray();
        }

        /// <summary>
        /// Calls the named method, public or not, on each of this object's MonoBehaviours that has
        /// it.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var behaviour in LiveComponents.OfType<MonoBehaviour>().ToArray())
            {
                var method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null)
                    method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        private IEnumerable<Component> LiveComponents
        {
            get { return _components.Where(component => component); }
        }

        internal override void OnDestroy()
        {
            foreach (var component in _components.ToArray())
            {
                DestroyImmediate(component);
            }
        }

        internal override Object Clone()
        {
            return new GameObject { tag = tag, layer = layer };
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }

    public sealed class Transform : Component
    {
        public Transform parent { get; set; }
    }

    public class MonoBehaviour : Component
    {
    }
}
