// Part of the Unity engine stand-in: the one global world of scene objects and the player loop that sends
// the lifecycle messages by reflection in Unity's order (Awake, OnEnable, Start, Update, coroutines,
// LateUpdate, end of frame, OnDisable, OnDestroy), with simulated time and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    internal static class World
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<string> buildScenes = new List<string>();
        internal static readonly List<Exception> errors = new List<Exception>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        internal static string activeScene = string.Empty;
        internal static string pendingScene;
        internal static bool quit;

        internal static IEnumerable<GameObject> Subtree(GameObject go, bool activeOnly)
        {
            if (go.destroyed || (activeOnly && !go.activeInHierarchy))
            {
                yield break;
            }
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
            {
                foreach (GameObject g in Subtree(child.gameObject, activeOnly))
                {
                    yield return g;
                }
            }
        }

        internal static IEnumerable<GameObject> AllObjects(bool activeOnly)
        {
            foreach (GameObject root in roots.ToArray())
            {
                foreach (GameObject go in Subtree(root, activeOnly))
                {
                    yield return go;
                }
            }
        }

        internal static void Report(Exception e)
        {
            errors.Add(e);
            Debug.LogError(e);
        }

        static MethodInfo Message(Type type, string name, int arity)
        {
            string key = type.FullName + ":" + name + ":" + arity;
            MethodInfo found;
            if (messages.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsAbstract && m.GetParameters().Length == arity)
                    {
                        found = m;
                        break;
                    }
                }
            }
            messages[key] = found;
            return found;
        }

        internal static void Send(object target, string name, params object[] args)
        {
            MethodInfo m = Message(target.GetType(), name, args.Length);
            if (m == null)
            {
                return;
            }
            try
            {
                // Any message whose method returns an IEnumerator is started as a coroutine here,
                // including Awake and Update, while Unity does this for Start and some event
                // messages but not for Awake or Update.
                object result = m.Invoke(target, args);
                IEnumerator routine = result as IEnumerator;
                if (routine != null && target is MonoBehaviour)
                {
                    ((MonoBehaviour)target).StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        internal static void Activate(Component c)
        {
            if (c.destroyed || !c.go.activeInHierarchy)
            {
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            Refresh(c);
        }

        // Sends OnEnable or OnDisable when a component's "active and enabled" state has changed.
        internal static void Refresh(Component c)
        {
            Behaviour b = c as Behaviour;
            bool on = c.awoken && !c.destroyed && c.go.activeInHierarchy && (b == null || b.enabled);
            if (on != c.enabledSent)
            {
                c.enabledSent = on;
                Send(c, on ? "OnEnable" : "OnDisable");
            }
        }

        internal static void Propagate(GameObject go, bool active)
        {
            if (active && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (active)
                {
                    Activate(c);
                }
                else
                {
                    Refresh(c);
                    StopCoroutines(c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Propagate(child.gameObject, active);
                }
            }
        }

        static void StopCoroutines(Component c)
        {
            foreach (Coroutine coroutine in coroutines)
            {
                if (coroutine.owner == c)
                {
                    coroutine.done = true;
                }
            }
        }

        static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = obj as Component;
                if (c != null && !c.destroyed)
                {
                    DestroyComponent(c);
                    c.go.components.Remove(c);
                }
                return;
            }
            if (go.destroyed)
            {
                return;
            }
            foreach (GameObject g in Subtree(go, false))
            {
                foreach (Component c in g.components.ToArray())
                {
                    DestroyComponent(c);
                }
                g.destroyed = true;
            }
            Transform parent = go.transform.parent;
            if (parent != null)
            {
                parent.children.Remove(go.transform);
            }
            roots.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c.enabledSent)
            {
                c.enabledSent = false;
                Send(c, "OnDisable");
            }
            if (c.awoken)
            {
                Send(c, "OnDestroy");
            }
            c.destroyed = true;
            StopCoroutines(c);
        }

        internal static void LoadScene(string name)
        {
            activeScene = name;
            if (!buildScenes.Contains(name))
            {
                buildScenes.Add(name);
            }
            foreach (GameObject root in roots.ToArray())
            {
                if (!root.kept)
                {
                    DestroyNow(root);
                }
            }
            Action build;
            if (builders.TryGetValue(name, out build))
            {
                build();
            }
            try
            {
                SceneManager.RaiseLoaded(name);
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        static bool Live(Component c)
        {
            return !c.destroyed && c.enabledSent;
        }

        internal static void Frame()
        {
            // A frame lasts real time on a phone, so work queued on the thread pool (a task's
            // continuation) has run by the next frame.
            SpinWait.SpinUntil(() => ThreadPool.PendingWorkItemCount == 0, 16);
            Time.frameCount++;
            // Simulated time moves by the fixed Time.step each frame, unlike Unity, where the
            // frame's time follows the real clock.
            Time.now += Time.step;
            keysUp.Clear();
            keysUp.UnionWith(keysDown);
            keysDown.Clear();
            keysDown.UnionWith(pendingKeys);
            pendingKeys.Clear();
            foreach (Component c in components.ToArray())
            {
                AudioSource source = c as AudioSource;
                if (source != null && !source.destroyed)
                {
                    source.Tick(Time.step);
                }
            }
            foreach (AsyncOperation operation in operations.ToArray())
            {
                operation.Tick();
                if (operation.isDone)
                {
                    operations.Remove(operation);
                }
            }
            RunStarts();
            SendAll("Update");
            RunCoroutines(false);
            SendAll("LateUpdate");
            RunCoroutines(true);
            coroutines.RemoveAll(co => co.done);
            while (destroyQueue.Count > 0)
            {
                Object[] queue = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object obj in queue)
                {
                    DestroyNow(obj);
                }
            }
            components.RemoveAll(c => c.destroyed);
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
        }

        // Start comes before a script's first Update, and before the input of its frame.
        internal static void RunStarts()
        {
            bool starting = true;
            while (starting)
            {
                starting = false;
                foreach (Component c in components.ToArray())
                {
                    if (c is MonoBehaviour && Live(c) && !c.started)
                    {
                        c.started = true;
                        starting = true;
                        Send(c, "Start");
                    }
                }
            }
        }

        static void SendAll(string message)
        {
            foreach (Component c in components.ToArray())
            {
                if (c.started && Live(c))
                {
                    Send(c, message);
                }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.done && (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy))
                {
                    coroutine.done = true;
                }
                if (!coroutine.done && coroutine.Ready(endOfFrame))
                {
                    coroutine.Step();
                }
            }
        }

        internal static void Broadcast(string message, params object[] args)
        {
            foreach (Component c in components.ToArray())
            {
                if (!c.destroyed && c.awoken && c.go.activeInHierarchy)
                {
                    Send(c, message, args);
                }
            }
        }

        /// <summary>
        /// Only these three broadcasts are sent before the flag is set, so no object gets OnDisable
        /// or OnDestroy here, unlike Unity, which sends those to the scene's objects when the
        /// application quits.
        /// </summary>
        internal static void Quit()
        {
            Broadcast("OnApplicationFocus", false);
            Broadcast("OnApplicationPause", true);
            Broadcast("OnApplicationQuit");
            quit = true;
        }

        internal static void Reset()
        {
            foreach (GameObject go in AllObjects(false))
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            roots.Clear();
            components.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            operations.Clear();
            keysDown.Clear();
            keysUp.Clear();
            pendingKeys.Clear();
            builders.Clear();
            buildScenes.Clear();
            errors.Clear();
            activeScene = string.Empty;
            pendingScene = null;
            quit = false;
            Time.frameCount = 0;
            Time.now = 0;
            // Random restarts from a fixed seed of 0 on each reset, unlike Unity, which seeds it
            // differently on each run.
            Random.random = new System.Random(0);
            EventSystem.current = null;
            SceneManager.ClearListeners();
            PlayerPrefs.Forget();
            AssetStore.Clear();
        }
    }
}
