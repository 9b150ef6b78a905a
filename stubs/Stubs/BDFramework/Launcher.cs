// Stand-in for BDFramework: the launcher the first scene holds. It creates and initialises every
// manager (the core ones first), hands each manager the game's classes that carry its attribute,
// and opens the default screen view (tag 0). It raises the app's update, pause, resume and quit
// events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BDFramework.Mgr;
using BDFramework.ScreenView;
using UnityEngine;

namespace BDFramework
{
    public enum ManagerName
    {
        Core
    }

    public static class BDebug
    {
        public static void Log(object log) => Debug.Log(log);

        public static void LogError(object log) => Debug.LogError(log);
    }

    public static class IEnumeratorTool
    {
        public static void StartCoroutine(IEnumerator ie) => BDLauncher.Inst.StartCoroutine(ie);
    }

    public class BDLauncher : MonoBehaviour
    {
        public static BDLauncher Inst { get; private set; }

        public static Action OnUpdate;
        public static Action OnAppPause;
        public static Action OnAppPause2;
        public static Action OnAppQuit;

        void Awake()
        {
            Inst = this;
            OnUpdate = OnAppPause = OnAppPause2 = OnAppQuit = null;
        }

        void Start()
        {
            List<Type> types = Simulation.ScriptTypes().ToList();
            List<IManager> managers = types.Where(t => !t.IsAbstract && IsManager(t))
                .Select(t => (IManager)Activator.CreateInstance(t)).ToList();
            foreach (IManager manager in managers)
            {
                manager.Become();
            }
            foreach (Type type in types)
            {
                foreach (ManagerAttribute attribute in type.GetCustomAttributes<ManagerAttribute>(false))
                {
                    foreach (IManager manager in managers.Where(m => m.AttributeType == attribute.GetType()))
                    {
                        manager.Register(type, attribute);
                    }
                }
            }
            foreach (IManager manager in managers.OrderBy(m => m.AttributeType.GetCustomAttribute<ManagerAttribute>()?.group == ManagerName.Core ? 0 : 1))
            {
                manager.Init();
            }
            foreach (IManager manager in managers)
            {
                manager.Start();
            }
            ScreenViewManager.Inst.MainLayer.NavTo(0);
        }

        static bool IsManager(Type type)
        {
            for (Type t = type.BaseType; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ManagerBase<,>))
                {
                    return true;
                }
            }
            return false;
        }

        void Update()
        {
            OnUpdate?.Invoke();
            ScreenViewManager.Inst?.MainLayer.Update(Simulation.FrameTime);
        }

        void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                OnAppPause?.Invoke();
            }
            else
            {
                OnAppPause2?.Invoke();
            }
        }

        void OnApplicationQuit() => OnAppQuit?.Invoke();
    }
}

namespace BDFramework.Mgr
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ManagerAttribute : Attribute
    {
        internal readonly int Tag;
        internal readonly ManagerName? group;

        /// <summary>Marks an attribute class whose managers belong to a group; Core ones start first.</summary>
        public ManagerAttribute(ManagerName name) => group = name;

        public ManagerAttribute(int intTag) => Tag = intTag;
    }

    interface IManager
    {
        Type AttributeType { get; }
        void Become();
        void Register(Type type, ManagerAttribute attribute);
        void Init();
        void Start();
    }

    /// <summary>A singleton manager; V is the attribute of the classes it is handed at launch.</summary>
    public class ManagerBase<T, V> : IManager where T : class, new() where V : ManagerAttribute
    {
        public static T Inst { get; private set; }

        Type IManager.AttributeType => typeof(V);

        void IManager.Become() => Inst = this as T;

        void IManager.Register(Type type, ManagerAttribute attribute) => Register(type, (V)attribute);

        internal virtual void Register(Type type, V attribute) { }

        public virtual void Init() { }

        public virtual void Start() { }
    }
}
