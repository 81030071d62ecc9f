// Stand-in for Unity's GameObject, Component, Behaviour and MonoBehaviour: the object tree, components,
// activity and the lifecycle messages (sent by UnityEngine.StandIn.World as Unity sends them).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal string tagValue = "Untagged";
        internal bool isTemplate;
        internal bool kept;
        internal int layerValue;
        Transform transformValue;

        public GameObject(string name) : this(name, false, false)
        {
        }

        internal GameObject(string name, bool template, bool rect)
        {
            objectName = name;
            isTemplate = template;
            transformValue = rect ? new RectTransform() : new Transform();
            transformValue.go = this;
            components.Add(transformValue);
            if (!template)
            {
                World.roots.Add(this);
            }
        }

        public Transform transform
        {
            get { return transformValue; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return tagValue; }
            // Any string is stored as the tag in this stub, unlike Unity, which throws when the
            // tag is not defined in the project's tag list.
            set { tagValue = value; }
        }

        public int layer
        {
            get { return layerValue; }
            // Any int is stored as the layer here, unlike Unity, which logs an error and keeps the
            // old layer when the value lies outside 0 to 31.
            set { layerValue = value; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed)
                {
                    return false;
                }
                Transform parent = transformValue.parent;
                return activeSelfValue && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (!isTemplate && was != activeInHierarchy)
            {
                World.Propagate(this, !was);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T), true);
        }

        internal Component AddComponent(Type type, bool awake)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!require.type.IsAssignableFrom(type) && GetComponent(require.type) == null)
                {
                    AddComponent(require.type, awake);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (!isTemplate)
            {
                World.components.Add(c);
                if (awake && activeInHierarchy)
                {
                    World.Activate(c);
                }
            }
            return c;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            foreach (GameObject go in World.Subtree(this, !includeInactive))
            {
                foreach (Component c in go.components)
                {
                    if (c is T && !c.destroyed)
                    {
                        found.Add((T)(object)c);
                    }
                }
            }
            return found.ToArray();
        }

        internal T GetComponentInChildren<T>()
        {
            foreach (GameObject go in World.Subtree(this, true))
            {
                object c = go.GetComponent(typeof(T));
                if (c != null)
                {
                    return (T)c;
                }
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in World.AllObjects(true))
            {
                if (go.name == parts[0])
                {
                    if (parts.Length == 1)
                    {
                        return go;
                    }
                    Transform t = go.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined just gives an empty array in this stub, unlike Unity, which
        /// throws for such a tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in World.AllObjects(true))
            {
                if (go.tagValue == tag)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;
        internal bool enabledSent;
        internal bool started;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go.transform; }
        }

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public bool CompareTag(string tag)
        {
            return go.tagValue == tag;
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (go != null && !go.isTemplate)
                {
                    World.Refresh(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            World.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        internal object wait;
        internal int frame;
        internal float until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Step()
        {
            try
            {
                if (!routine.MoveNext())
                {
                    done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                done = true;
                World.Report(e);
                return;
            }
            wait = routine.Current;
            frame = Time.frameCount;
            WaitForSeconds seconds = wait as WaitForSeconds;
            if (seconds != null)
            {
                until = Time.time + seconds.seconds;
            }
            IEnumerator nested = wait as IEnumerator;
            if (nested != null)
            {
                wait = owner.StartCoroutine(nested);
            }
        }

        internal bool Ready(bool endOfFrame)
        {
            if (wait is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame || Time.frameCount <= frame)
            {
                return false;
            }
            if (wait is WaitForSeconds)
            {
                return Time.time >= until - 0.0001f;
            }
            WaitUntil waitUntil = wait as WaitUntil;
            if (waitUntil != null)
            {
                return waitUntil.predicate();
            }
            AsyncOperation operation = wait as AsyncOperation;
            if (operation != null)
            {
                return operation.isDone;
            }
            WWW www = wait as WWW;
            if (www != null)
            {
                return www.isDone;
            }
            Coroutine nested = wait as Coroutine;
            if (nested != null)
            {
                return nested.done;
            }
            return true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Unity's WaitUntil is a CustomYieldInstruction and so an IEnumerator, but this one is a plain
    /// class. Coroutine.Step therefore does not start it as a nested routine, and Coroutine.Ready
    /// checks its predicate by type instead.
    /// </summary>
    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }
}
