// Stand-in for the Unity engine (not Unity's code): the scene's lifecycle and frame loop. The
// public members are for the host program only and are not part of Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Runs the scene as the engine does: Awake and OnEnable when an object first becomes active,
    /// OnEnable on each activation, Start once before the first Update, Update every frame,
    /// coroutines, and Destroy at the end of the frame.
    /// </summary>
    public static class SceneHost
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> pendingDestroys = new List<Object>();
        private static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        private static bool isStarted;

        public static bool IsQuitRequested { get; internal set; }

        public static bool IsAnyCoroutineRunning { get { return SceneHost.coroutines.Count > 0; } }

        /// <summary>
        /// Takes the object out of the scene as a prefab asset: it gets no lifecycle and is never
        /// found, only cloned.
        /// </summary>
        public static void MarkAsPrefab(GameObject prefab)
        {
            prefab.isAsset = true;
            SceneHost.roots.Remove(prefab);
        }

        /// <summary>
        /// Loads the scene: Awake and OnEnable for every object that is active.
        /// </summary>
        public static void StartScene()
        {
            SceneHost.isStarted = true;
            foreach (GameObject root in SceneHost.roots.ToList())
            {
                SceneHost.UpdateActivation(root);
            }
        }

        public static void RunFrame()
        {
            foreach (Behaviour behaviour in SceneHost.Behaviours().Where(b => b.isOn && !b.started))
            {
                behaviour.started = true;
                SceneHost.Send(behaviour, "Start");
            }
            foreach (Behaviour behaviour in SceneHost.Behaviours().Where(b => b.started))
            {
                if (behaviour.isOn)
                {
                    SceneHost.Send(behaviour, "Update");
                }
            }
            foreach (Coroutine coroutine in SceneHost.coroutines.ToList())
            {
                var waitingFor = coroutine.Routine.Current as Coroutine;
                if (waitingFor == null || waitingFor.IsDone)
                {
                    SceneHost.Step(coroutine);
                }
            }
            SceneHost.coroutines.RemoveAll(c => c.IsDone);
            foreach (Object obj in SceneHost.pendingDestroys.ToList())
            {
                GameObject go = obj as GameObject;
                if (go == null)
                {
                    ((Component)obj).gameObject.components.Remove((Component)obj);
                    obj.isDestroyed = true;
                    continue;
                }
                go.transform.parent?.children.Remove(go.transform);
                go.transform.parentTransform = null;
                SceneHost.roots.Remove(go);
                foreach (GameObject node in SceneHost.Tree(go))
                {
                    node.isDestroyed = true;
                    node.components.ForEach(c => c.isDestroyed = true);
                }
            }
            SceneHost.pendingDestroys.Clear();
            Input.keysDown.Clear();
        }

        public static void SetPointer(Vector3 screenPosition)
        {
            Input.mousePosition = screenPosition;
        }

        /// <summary>
        /// The key counts as pressed down until the end of the current frame.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            Input.keysDown.Add(key);
        }

        /// <summary>
        /// The object and all its descendants, depth first in sibling order.
        /// </summary>
        public static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
            {
                foreach (GameObject node in SceneHost.Tree(child.gameObject))
                {
                    yield return node;
                }
            }
        }

        /// <summary>
        /// Every game object of the scene, in tree order.
        /// </summary>
        public static IEnumerable<GameObject> All()
        {
            return SceneHost.roots.ToList().SelectMany(SceneHost.Tree);
        }

        internal static T Find<T>() where T : Object
        {
            return SceneHost.All().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.Cast<Object>().Prepend(go)).OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Components are made through their constructors, private ones included.
        /// </summary>
        internal static Component Create(Type type)
        {
            return (Component)Activator.CreateInstance(type, true);
        }

        internal static GameObject GameObjectOf(Object obj)
        {
            return obj as GameObject ?? ((Component)obj).gameObject;
        }

        /// <summary>
        /// Brings the lifecycle of the object and its descendants up to date with whether each is
        /// active and enabled: Awake once when first active, then OnEnable whenever it comes on.
        /// </summary>
        internal static void UpdateActivation(GameObject root)
        {
            if (!SceneHost.isStarted)
            {
                return;
            }
            foreach (GameObject go in SceneHost.Tree(root).ToList())
            {
                bool active = go.activeInHierarchy;
                foreach (Behaviour behaviour in go.components.OfType<Behaviour>().ToList())
                {
                    if (active && !behaviour.awoken)
                    {
                        behaviour.awoken = true;
                        SceneHost.Send(behaviour, "Awake");
                    }
                    bool on = active && behaviour.enabled && go.activeInHierarchy;
                    if (on && !behaviour.isOn)
                    {
                        behaviour.isOn = true;
                        SceneHost.Send(behaviour, "OnEnable");
                    }
                    behaviour.isOn = on;
                }
            }
        }

        /// <summary>
        /// Clones the whole hierarchy of the original: new components through their constructors,
        /// public fields copied, references into the cloned hierarchy pointed at their clones.
        /// Returns the clone of what was passed.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            GameObject source = SceneHost.GameObjectOf(original);
            GameObject clone = SceneHost.CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component))
            {
                SceneHost.CopyFields(pair.Key, pair.Value, map);
            }
            clone.transform.SetParent(parent, false);
            return (T)map[original];
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null)
            {
                SceneHost.pendingDestroys.Add(obj);
            }
        }

        internal static void Start(Coroutine coroutine)
        {
            SceneHost.Step(coroutine);
            if (!coroutine.IsDone)
            {
                SceneHost.coroutines.Add(coroutine);
            }
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, false);
            clone.SetActiveSilently(source.activeSelf);
            map[source] = clone;
            foreach (Component component in source.components)
            {
                Component copy = SceneHost.Create(component.GetType());
                clone.Attach(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = SceneHost.CloneTree(child.gameObject, map);
                childClone.transform.parentTransform = clone.transform;
                clone.transform.children.Add(childClone.transform);
            }
            return clone;
        }

        /// <summary>
        /// Copies public fields, and every field that this stand-in declares, except those marked
        /// [NonSerialized]. Values that are neither plain values nor engine objects keep what the
        /// clone's constructor made.
        /// </summary>
        private static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized || !(field.IsPublic || type.Assembly == typeof(Object).Assembly))
                    {
                        continue;
                    }
                    object value = field.GetValue(source);
                    Object reference = value as Object;
                    if (reference != null)
                    {
                        Object mapped;
                        field.SetValue(target, map.TryGetValue(reference, out mapped) ? mapped : reference);
                    }
                    else if (value == null || value is string || field.FieldType.IsValueType)
                    {
                        field.SetValue(target, value);
                    }
                }
            }
        }

        private static IEnumerable<Behaviour> Behaviours()
        {
            return SceneHost.All().SelectMany(go => go.components.OfType<Behaviour>()).ToList();
        }

        private static void Step(Coroutine coroutine)
        {
            try
            {
                coroutine.IsDone = !coroutine.Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                coroutine.IsDone = true;
            }
        }

        /// <summary>
        /// Calls a lifecycle message by name, private methods included. An exception is logged and
        /// ends only that call.
        /// </summary>
        private static void Send(Behaviour behaviour, string message)
        {
            string key = behaviour.GetType().FullName + "." + message;
            MethodInfo method;
            if (!SceneHost.messages.TryGetValue(key, out method))
            {
                for (Type type = behaviour.GetType(); method == null && type != null; type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                SceneHost.messages[key] = method;
            }
            try
            {
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }
}
