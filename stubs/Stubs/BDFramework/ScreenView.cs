// Stand-in for BDFramework's screen views (BDFramework.ScreenView): the classes marked [ScreenView]
// are registered by tag; the main layer navigates between them (the launcher opens tag 0) and
// updates the current one each frame.
using System;
using System.Collections.Generic;
using BDFramework.Mgr;

namespace BDFramework.ScreenView
{
    public interface IScreenView
    {
        int Name { get; }
        bool IsLoad { get; }
        void BeginInit();
        void BeginExit();
        void Update(float delta);
        void FixedUpdate(float delta);
    }

    public class ScreenViewAttribute : ManagerAttribute
    {
        public ScreenViewAttribute(int intTag) : base(intTag) { }
    }

    public class ScreenViewManager : ManagerBase<ScreenViewManager, ScreenViewAttribute>
    {
        public ScreenViewLayer MainLayer { get; } = new ScreenViewLayer();

        internal override void Register(Type type, ScreenViewAttribute attribute) => MainLayer.views[attribute.Tag] = type;
    }

    public class ScreenViewLayer
    {
        internal readonly Dictionary<int, Type> views = new Dictionary<int, Type>();
        IScreenView current;

        /// <summary>Ends the current view and begins the one registered under the enum's value.</summary>
        public void BeginNavTo(Enum name) => NavTo(Convert.ToInt32(name));

        internal void NavTo(int tag)
        {
            current?.BeginExit();
            current = (IScreenView)Activator.CreateInstance(views[tag]);
            current.BeginInit();
        }

        internal void Update(float delta)
        {
            current?.Update(delta);
            current?.FixedUpdate(delta);
        }
    }
}
