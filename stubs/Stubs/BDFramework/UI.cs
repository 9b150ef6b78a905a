// Stand-in for BDFramework's UI (BDFramework.UFlux): windows registered by [UI], loaded from their
// layouts under Resources, bound by [TransformPath], [ButtonOnclick] and [UIMessageListener],
// shown on three layers, closed, unloaded and sent messages; sub windows inside a window.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using BDFramework.Mgr;
using BDFramework.ResourceMgr;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BDFramework.UFlux
{
    public enum UILayer
    {
        Bottom,
        Center,
        Top
    }

    public class UIMsgData { }

    public class UIAttribute : ManagerAttribute
    {
        /// <summary>The window's layout under Resources, e.g. "Windows/Win_Main".</summary>
        public string path;

        public UIAttribute(int intTag) : base(intTag) { }

        public UIAttribute(int intTag, string resPath) : base(intTag) => path = resPath;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TransformPathAttribute : Attribute
    {
        internal readonly string path;

        public TransformPathAttribute(string path) => this.path = path;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonOnclickAttribute : Attribute
    {
        internal readonly string path;

        public ButtonOnclickAttribute(string path) => this.path = path;

        public ButtonOnclickAttribute(string path, bool isTriggerOnce) : this(path) { }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class UIMessageListenerAttribute : Attribute { }

    public class AWindow
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        readonly string resPath;
        readonly List<AWindow> subWindows = new List<AWindow>();
        readonly Dictionary<Type, MethodInfo> listeners = new Dictionary<Type, MethodInfo>();

        public AWindow(string path) => resPath = path;

        public AWindow(Transform transform) => Transform = transform;

        public Transform Transform { get; private set; }

        /// <summary>The window this one is a sub window of, for the messages it sends up.</summary>
        public AWindow Parent { get; private set; }

        internal void Load(Transform parent)
        {
            GameObject prefab = BResources.Load<GameObject>(resPath);
            Transform = UnityEngine.Object.Instantiate(prefab, parent).transform;
            Transform.name = prefab.name;
            Transform.gameObject.SetActive(false);
            Bind();
        }

        /// <summary>Fills the [TransformPath] fields, wires the [ButtonOnclick] methods and collects the listeners.</summary>
        void Bind()
        {
            for (Type type = GetType(); type != typeof(AWindow); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(Members))
                {
                    TransformPathAttribute bind = field.GetCustomAttribute<TransformPathAttribute>();
                    if (bind != null)
                    {
                        Transform node = Node(bind.path);
                        field.SetValue(this, field.FieldType.IsAssignableFrom(node.GetType()) ? node : node.gameObject.GetComponent(field.FieldType));
                    }
                }
                foreach (MethodInfo method in type.GetMethods(Members))
                {
                    ButtonOnclickAttribute click = method.GetCustomAttribute<ButtonOnclickAttribute>();
                    if (click != null)
                    {
                        Button button = Node(click.path).GetComponent<Button>() ?? throw new InvalidOperationException(GetType().Name + ": no Button at " + click.path);
                        button.onClick.AddListener((UnityAction)method.CreateDelegate(typeof(UnityAction), this));
                    }
                    if (method.GetCustomAttribute<UIMessageListenerAttribute>() != null)
                    {
                        listeners[method.GetParameters()[0].ParameterType] = method;
                    }
                }
            }
        }

        Transform Node(string path)
        {
            return (path == "" ? Transform : Transform.Find(path)) ?? throw new InvalidOperationException(GetType().Name + ": no node " + path);
        }

        public virtual void Init() { }

        public virtual void Open(UIMsgData uiMsg = null) => Transform.gameObject.SetActive(true);

        public virtual void Close() => Transform.gameObject.SetActive(false);

        public T GetSubWindow<T>() where T : AWindow => (T)subWindows.Find(w => w is T);

        public void RegisterSubWindow(AWindow subwin)
        {
            subwin.Bind();
            subwin.Parent = this;
            subWindows.Add(subwin);
            subwin.Init();
        }

        /// <summary>Calls the listener whose parameter is exactly the message's type.</summary>
        public void SendMessage(UIMsgData msg)
        {
            if (listeners.TryGetValue(msg.GetType(), out MethodInfo listener))
            {
                try
                {
                    listener.Invoke(this, new object[] { msg });
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
    }

    public class UIManager : ManagerBase<UIManager, UIAttribute>
    {
        readonly Dictionary<int, (Type type, string path)> registered = new Dictionary<int, (Type, string)>();
        readonly Dictionary<int, AWindow> windows = new Dictionary<int, AWindow>();
        Transform[] layers;

        internal override void Register(Type type, UIAttribute attribute)
        {
            registered[attribute.Tag] = (type, attribute.path);
        }

        /// <summary>Makes the UI root with its three layers, Bottom, Center and Top.</summary>
        public override void Init()
        {
            GameObject root = new GameObject("UIRoot") { isContainer = true };
            root.AddComponent<Canvas>();
            layers = new Transform[3];
            foreach (UILayer layer in Enum.GetValues(typeof(UILayer)))
            {
                GameObject layerObject = new GameObject(layer.ToString()) { isContainer = true };
                layerObject.transform.SetParent(root.transform);
                layers[(int)layer] = layerObject.transform;
            }
        }

        AWindow Load(int index)
        {
            if (!windows.TryGetValue(index, out AWindow window))
            {
                if (!registered.TryGetValue(index, out (Type type, string path) entry))
                {
                    BDebug.LogError("没有注册的窗口:" + index);
                    return null;
                }
                window = (AWindow)Activator.CreateInstance(entry.type, entry.path);
                window.Load(layers[0]);
                windows[index] = window;
                window.Init();
            }
            return window;
        }

        /// <summary>Loads one window a frame and reports (all, loaded so far) after each.</summary>
        public void AsyncLoadWindows(List<int> indexes, Action<int, int> loadProcessAction)
        {
            BDLauncher.Inst.StartCoroutine(LoadWindows(indexes, loadProcessAction));
        }

        IEnumerator LoadWindows(List<int> indexes, Action<int, int> loadProcessAction)
        {
            for (int i = 0; i < indexes.Count; i++)
            {
                Load(indexes[i]);
                loadProcessAction(indexes.Count, i + 1);
                yield return null;
            }
        }

        /// <summary>Loads the window if needed, puts it on top of its layer and opens it with the message.</summary>
        public void ShowWindow(Enum uiIndex, UIMsgData uiMsg = null, UILayer layer = UILayer.Bottom)
        {
            AWindow window = Load(Convert.ToInt32(uiIndex));
            if (window != null)
            {
                window.Transform.SetParent(layers[(int)layer]);
                window.Transform.SetSiblingIndex(int.MaxValue);
                window.Open(uiMsg);
            }
        }

        public void CloseWindow(Enum uiIndex)
        {
            if (windows.TryGetValue(Convert.ToInt32(uiIndex), out AWindow window))
            {
                window.Close();
            }
        }

        public void UnLoadWindow(Enum uiIndex)
        {
            int index = Convert.ToInt32(uiIndex);
            if (windows.TryGetValue(index, out AWindow window))
            {
                window.Close();
                Simulation.Destroy(window.Transform.gameObject);
                windows.Remove(index);
            }
        }

        /// <summary>Hands the message to a loaded window's listener; a window not loaded hears nothing.</summary>
        public void SendMessage(Enum uiIndex, UIMsgData uiMsg)
        {
            if (windows.TryGetValue(Convert.ToInt32(uiIndex), out AWindow window))
            {
                window.SendMessage(uiMsg);
            }
        }
    }
}
