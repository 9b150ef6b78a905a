// Stand-in for the Unity engine's UI: the components keep their state (text, sprite, fill,
// alpha, toggles, sorting order) and buttons and toggles call their listeners; nothing is drawn
// and no layout is computed.
using UnityEngine.Events;

namespace UnityEngine
{
    public class Canvas : Component
    {
        public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1;
    }

    public class CanvasRenderer
    {
        internal float alpha = 1;

        public void SetAlpha(float alpha) => this.alpha = alpha;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Component
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
        public CanvasRenderer canvasRenderer { get; private set; } = new CanvasRenderer();

        /// <summary>Fades the renderer's alpha over the duration, replacing a fade still running.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CanvasRenderer renderer = canvasRenderer;
            float from = renderer.alpha;
            Simulation.Animate(renderer, duration, p => renderer.alpha = from + (alpha - from) * p);
        }

        /// <summary>The placeholder art has no size of its own, so the size stays as it is.</summary>
        public virtual void SetNativeSize() { }

        internal override Component CloneFor(GameObject owner)
        {
            Graphic copy = (Graphic)base.CloneFor(owner);
            copy.canvasRenderer = new CanvasRenderer { alpha = canvasRenderer.alpha };
            return copy;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : Component
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; private set; } = new UnityEvent();

        internal override Component CloneFor(GameObject owner)
        {
            Button copy = (Button)base.CloneFor(owner);
            copy.onClick = new UnityEvent();
            return copy;
        }
    }

    /// <summary>Keeps exactly one of the toggles under it on (the toggles are its children).</summary>
    public class ToggleGroup : Component { }

    public class Toggle : Selectable
    {
        bool on;

        public UnityEvent<bool> onValueChanged { get; private set; } = new UnityEvent<bool>();

        /// <summary>Setting it raises onValueChanged when the value changes; turning one on in a group turns the others off first.</summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value)
                {
                    return;
                }
                on = value;
                if (value && group != null)
                {
                    foreach (Transform sibling in transform.parent.children)
                    {
                        Toggle other = sibling.GetComponent<Toggle>();
                        if (other != null && other != this)
                        {
                            other.isOn = false;
                        }
                    }
                }
                onValueChanged.Invoke(value);
            }
        }

        ToggleGroup group => transform.parent?.GetComponent<ToggleGroup>();

        /// <summary>A user's press: flips it, except that the one on in a group stays on.</summary>
        internal void Press()
        {
            if (!(on && group != null))
            {
                isOn = !on;
            }
        }

        internal void SetWithoutNotify(bool value) => on = value;

        internal override Component CloneFor(GameObject owner)
        {
            Toggle copy = (Toggle)base.CloneFor(owner);
            copy.onValueChanged = new UnityEvent<bool>();
            return copy;
        }
    }

    public class Scrollbar : Component
    {
        public float value { get; set; }
    }

    public class RectOffset
    {
        public int bottom { get; set; }
    }

    public class LayoutGroup : Component
    {
        public RectOffset padding { get; private set; } = new RectOffset();

        internal override Component CloneFor(GameObject owner)
        {
            LayoutGroup copy = (LayoutGroup)base.CloneFor(owner);
            copy.padding = new RectOffset { bottom = padding.bottom };
            return copy;
        }
    }

    public class VerticalLayoutGroup : LayoutGroup { }

    public static class LayoutRebuilder
    {
        /// <summary>There is no layout engine, so there is nothing to rebuild.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
