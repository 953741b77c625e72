// Stand-in for the Unity engine (not Unity's code): the object tree that the game's scripts
// call, written from those calls. SceneHost (SceneHost.cs) runs its lifecycle and frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. A destroyed object compares equal to null.
    /// </summary>
    public class Object
    {
        [NonSerialized] internal bool isDestroyed;

        public virtual string name { get; set; }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return SceneHost.Clone(original, parent);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T clone = SceneHost.Clone(original, parent);
            SceneHost.GameObjectOf(clone).transform.position = position;
            return clone;
        }

        /// <summary>
        /// Takes effect at the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            SceneHost.Destroy(obj);
        }

        /// <summary>
        /// Only objects of the running scene that are active in the hierarchy are seen.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            return SceneHost.Find<T>();
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.isDestroyed;
            bool bNull = ReferenceEquals(b, null) || b.isDestroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// A node of the scene. Every game object carries a RectTransform as its first component.
    /// </summary>
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool isAsset;
        private bool active = true;

        /// <summary>
        /// Like Unity, a new game object belongs to the running scene as a root.
        /// </summary>
        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool addToScene)
        {
            this.name = name;
            if (addToScene)
            {
                this.AddComponent<RectTransform>();
                SceneHost.roots.Add(this);
            }
        }

        public Transform transform { get { return (Transform)this.components[0]; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return this.active; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = this.transform.parent;
                return this.active && !this.isDestroyed
                    && (parent == null ? SceneHost.roots.Contains(this) : parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            this.active = value;
            SceneHost.UpdateActivation(this);
        }

        internal void SetActiveSilently(bool value)
        {
            this.active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)SceneHost.Create(typeof(T));
            this.Attach(component);
            SceneHost.UpdateActivation(this);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            this.components.Add(component);
        }

        public T GetComponent<T>()
        {
            return this.components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return this.GetComponentsInChildren<T>().FirstOrDefault();
        }

        /// <summary>
        /// Depth first, this object first; objects inactive in the hierarchy are skipped.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return SceneHost.Tree(this).Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
        }
    }

    /// <summary>
    /// Anything attached to a game object.
    /// </summary>
    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject { get { return this.owner; } internal set { this.owner = value; } }

        public Transform transform { get { return this.owner.transform; } }

        public override string name { get { return this.owner.name; } set { this.owner.name = value; } }

        public T GetComponent<T>()
        {
            return this.owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return this.owner.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return this.owner.GetComponentsInChildren<T>();
        }
    }

    /// <summary>
    /// A component that can be switched on and off, and that receives the lifecycle messages.
    /// </summary>
    public class Behaviour : Component
    {
        private bool isEnabled = true;
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool isOn;
        [NonSerialized] internal bool started;

        public bool enabled
        {
            get { return this.isEnabled; }
            set
            {
                this.isEnabled = value;
                SceneHost.UpdateActivation(this.gameObject);
            }
        }

        public bool isActiveAndEnabled { get { return this.isOn; } }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the routine at once up to its first yield; the host resumes it each frame.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            SceneHost.Start(coroutine);
            return coroutine;
        }
    }

    /// <summary>
    /// A running routine. Yielding one from another routine waits until it ends.
    /// </summary>
    public sealed class Coroutine
    {
        internal Coroutine(IEnumerator routine)
        {
            this.Routine = routine;
        }

        internal IEnumerator Routine { get; private set; }

        internal bool IsDone { get; set; }
    }
}
