// Stand-in for the Unity engine: objects, components, game objects and behaviours of the scene
// graph. A plain stand-in: no drawing, no physics, no layout engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objectName;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        /// <summary>
        /// Copies the whole hierarchy with its components and their values; listeners added at run
        /// time are not copied. For a component the matching component of the copy is returned.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = source.CloneTree(parent);
            copy.name = source.name + "(Clone)";
            if (original is GameObject)
            {
                return (T)(Object)copy;
            }
            return (T)(Object)copy.components[source.components.IndexOf((Component)(Object)original)];
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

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
            return default;
        }

        /// <summary>The copy Instantiate makes; components with events give the copy new ones.</summary>
        internal virtual Component CloneFor(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isTemplate;
        internal bool destroyed;
        /// <summary>Only holds views (the UI root and its layers); the screen print looks through it.</summary>
        internal bool isContainer;
        bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool isTemplate)
        {
            this.name = name;
            this.isTemplate = isTemplate;
            AddComponent(typeof(RectTransform));
            if (!isTemplate)
            {
                Simulation.roots.Add(this);
            }
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf => active;

        internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>Part of the running scene: not a prefab loaded from Resources, not destroyed.</summary>
        internal bool inScene
        {
            get
            {
                Transform root = transform;
                while (root.parent != null)
                {
                    root = root.parent;
                }
                return !root.gameObject.isTemplate && !root.gameObject.destroyed;
            }
        }

        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Simulation.Register(behaviour);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        internal Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

        internal GameObject CloneTree(Transform parent)
        {
            GameObject copy = Copy();
            if (parent != null)
            {
                copy.transform.parentTransform = parent;
                parent.children.Add(copy.transform);
            }
            else
            {
                Simulation.roots.Add(copy);
            }
            copy.RegisterBehaviours();
            return copy;
        }

        GameObject Copy()
        {
            GameObject copy = new GameObject(name, true) { active = active, isTemplate = false };
            copy.components.Clear();
            foreach (Component component in components)
            {
                copy.components.Add(component.CloneFor(copy));
            }
            foreach (Transform child in transform.children)
            {
                GameObject childCopy = child.gameObject.Copy();
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        void RegisterBehaviours()
        {
            foreach (Component component in components)
            {
                if (component is MonoBehaviour behaviour)
                {
                    Simulation.Register(behaviour);
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.RegisterBehaviours();
            }
        }
    }

    public class Coroutine { }

    /// <summary>
    /// Receives Awake, Start, Update, OnApplicationPause and OnApplicationQuit as Unity sends them,
    /// and runs coroutines.
    /// </summary>
    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Simulation.StartCoroutine(this, routine);
            return new Coroutine();
        }

        public void StopCoroutine(IEnumerator routine) => Simulation.StopCoroutine(routine);

        internal override Component CloneFor(GameObject owner)
        {
            MonoBehaviour copy = (MonoBehaviour)base.CloneFor(owner);
            copy.awoken = copy.started = false;
            return copy;
        }
    }
}
