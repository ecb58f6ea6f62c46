// Stand-in for the Unity engine: Object, Component, Behaviour, MonoBehaviour and GameObject.
// The hierarchy and the message calls (Awake, OnEnable, SendMessage) work as the engine's do.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string mName;

        public virtual string name
        {
            get { return mName; }
            set { mName = value; }
        }

        /// <summary>
        /// True for any non-null reference, unlike Unity, whose check is also false for destroyed
        /// objects; this class overloads no ==, so comparisons with null are by reference.
        /// </summary>
        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        // Calls the engine message of that name (any visibility, most derived first), as the
        // engine does for Awake, Start, Update and the rest.
        internal bool Call(string methodName, params object[] args)
        {
            for (Type type = GetType(); type != null && type != typeof(Component); type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == methodName && method.GetParameters().Length == args.Length)
                    {
                        method.Invoke(this, args);
                        return true;
                    }
                }
            }
            return false;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: setting it calls neither OnEnable nor OnDisable here, unlike Unity's
        /// enabled property.
        /// </summary>
        public bool enabled = true;

        public bool isActiveAndEnabled
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mStarted;
    }

    public class GameObject : Object
    {
        // Every object made since the last Host.Clear, the scene that the host steps.
        internal static readonly List<GameObject> sAll = new List<GameObject>();

        private readonly List<Component> mComponents = new List<Component>();
        private bool mActiveSelf = true;

        public Transform transform { get; private set; }
        public int layer;
        public string tag = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform);
            transform = (Transform)AddComponent(transformType);
            sAll.Add(this);
            foreach (Type type in components)
            {
                if (type != transformType)
                {
                    AddComponent(type);
                }
            }
        }

        public bool activeSelf
        {
            get { return mActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get { return mActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            mActiveSelf = value;
            // Only activation sends messages here; Unity also sends OnDisable when an object
            // leaves the active hierarchy.
            if (!wasActive && activeInHierarchy)
            {
                foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour>())
                {
                    if (behaviour.enabled)
                    {
                        behaviour.Call("OnEnable");
                    }
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type) == null)
                {
                    AddComponent(require.m_Type);
                }
            }

            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            mComponents.Add(component);
            if (component is MonoBehaviour)
            {
                // Awake runs even on an inactive object here, unlike Unity, which waits until the
                // object first becomes active.
                component.Call("Awake");
                if (activeInHierarchy && ((MonoBehaviour)component).enabled)
                {
                    component.Call("OnEnable");
                }
            }
            return component;
        }

        private Component GetComponent(Type type)
        {
            return mComponents.Find(c => type.IsInstanceOfType(c));
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        // Depth first, this object first, as the engine orders them.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component component in mComponents)
            {
                if (component is T)
                {
                    found.Add((T)(object)component);
                }
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Collect(found, includeInactive);
            }
        }

        // How the engine delivers an animation event: the method of that name on each component.
        public void SendMessage(string methodName, object value)
        {
            // Components without a matching method are passed over silently, unlike Unity, whose
            // SendMessage logs an error when no receiver is found.
            foreach (Component component in mComponents.ToArray())
            {
                component.Call(methodName, value);
            }
        }

        internal List<Component> Components
        {
            get { return mComponents; }
        }
    }
}
