// Stand-in for Unity's UnityEvents (UnityEngine.Events) and scene management (UnityEngine.SceneManagement).
// A UnityEvent calls its persistent calls (read from the assets, see UnityEngine.StandIn.AssetStore),
// then the listeners added at run time.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.StandIn;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    internal sealed class PersistentCall
    {
        [SerializeField]
        internal Object target;
        [SerializeField]
        internal string method;
        [SerializeField]
        internal object argument;
        [SerializeField]
        internal bool hasArgument;

        internal void Invoke(object[] eventArgs)
        {
            if (!target)
            {
                return;
            }
            object[] args = hasArgument ? new[] { argument } : eventArgs;
            MemberInfo member = Find(target.GetType(), method, args) ?? Find(target.GetType(), method, new object[0]);
            if (member == null)
            {
                Debug.LogError("Missing persistent call target " + target.GetType().Name + "." + method);
                return;
            }
            MethodInfo m = member as MethodInfo;
            try
            {
                if (m != null)
                {
                    m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
                }
                else
                {
                    ((PropertyInfo)member).SetValue(target, args[0]);
                }
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static MemberInfo Find(Type type, string name, object[] args)
        {
            foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (m.Name == name && ps.Length == args.Length && (ps.Length == 0 || args[0] == null || ps[0].ParameterType.IsInstanceOfType(args[0])))
                {
                    return m;
                }
            }
            PropertyInfo p = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            if (p != null && p.CanWrite && args.Length == 1 && (args[0] == null || p.PropertyType.IsInstanceOfType(args[0])))
            {
                return p;
            }
            return null;
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField]
        internal List<PersistentCall> calls = new List<PersistentCall>();

        internal void InvokePersistent(object[] args)
        {
            foreach (PersistentCall call in calls.ToArray())
            {
                call.Invoke(args);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            listeners.Remove(call);
        }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction listener in listeners.ToArray())
            {
                listener();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> listener in listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        /// <summary>
        /// Only Single exists in this stub; Unity also has Additive. RaiseLoaded always reports
        /// Single.
        /// </summary>
        Single,
    }

    public struct Scene
    {
        readonly string sceneName;

        internal Scene(string name)
        {
            sceneName = name;
        }

        public string name
        {
            get { return sceneName; }
        }

        public int buildIndex
        {
            get { return World.buildScenes.IndexOf(sceneName); }
        }
    }

    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void ClearListeners()
        {
            sceneLoaded = null;
        }

        internal static void RaiseLoaded(string name)
        {
            if (sceneLoaded != null)
            {
                sceneLoaded(new Scene(name), LoadSceneMode.Single);
            }
        }

        public static Scene GetActiveScene()
        {
            return new Scene(World.activeScene);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(World.buildScenes[sceneBuildIndex]);
        }

        public static void LoadScene(string sceneName)
        {
            World.pendingScene = sceneName;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation();
            operation.activate = () => World.LoadScene(sceneName);
            return operation;
        }
    }
}
