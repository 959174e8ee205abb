// Stand-in for the Unity engine (headless): UnityEngine.UI controls (Selectable, Button, Slider, Scrollbar) and layout groups.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal => left + right;
        public int vertical => top + bottom;
    }
}

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        /// <summary>
        /// This stub exposes no onClick and handles no pointer or submit event, so the event is
        /// never invoked. Unity's Button exposes onClick and invokes it when clicked or submitted.
        /// </summary>
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public float maxValue { get => m_MaxValue; set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value); } }
        public virtual float value { get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; set => Set(value); }

        protected virtual void Set(float input, bool sendCallback = true)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) m_OnValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }
        [Serializable] public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] float m_Value, m_Size = 0.2f;
        [SerializeField] int m_NumberOfSteps;
        [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

        public int numberOfSteps { get => m_NumberOfSteps; set { m_NumberOfSteps = value; Set(m_Value); } }
        /// <summary>0..1, snapped to the steps when there are more than one.</summary>
        public float value
        {
            get
            {
                float v = m_Value;
                if (m_NumberOfSteps > 1) v = Mathf.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1);
                return v;
            }
            set => Set(value);
        }

        void Set(float input, bool sendCallback = true)
        {
            float before = value;
            m_Value = Mathf.Clamp01(input);
            if (before != value && sendCallback) m_OnValueChanged.Invoke(value);
        }
    }

    /// <summary>Positions the active child RectTransforms; runs in the canvas update (every frame, and on Canvas.ForceUpdateCanvases).</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public RectOffset padding { get => m_Padding; set => m_Padding = value ?? new RectOffset(); }
        public TextAnchor childAlignment { get => m_ChildAlignment; set => m_ChildAlignment = value; }
        protected RectTransform rectTransform => transform as RectTransform;

        /// <summary>
        /// This list takes every active RectTransform child. Unity's layout groups also leave out
        /// children whose layout element or ignorer marks them as ignoreLayout.
        /// </summary>
        protected List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                if (rectTransform == null) return list;
                for (int i = 0; i < rectTransform.childCount; i++)
                    if (rectTransform.GetChild(i) is RectTransform rt && rt.gameObject.activeInHierarchy) list.Add(rt);
                return list;
            }
        }

        protected abstract void SetLayout();
        internal void SetLayoutNow() { if (isActiveAndEnabled && rectTransform != null) SetLayout(); }
        /// <summary>
        /// Registering here makes the group lay out again in every canvas update. Unity re-lays out
        /// a group only after it has been marked for rebuild.
        /// </summary>
        protected override void OnEnable() => CanvasUpdates.Add(this);
        protected override void OnDisable() => CanvasUpdates.Remove(this);

        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float required = requiredSpaceWithoutPadding + (axis == 0 ? padding.horizontal : padding.vertical);
            float available = axis == 0 ? rectTransform.rect.width : rectTransform.rect.height;
            float alignment = axis == 0 ? ((int)childAlignment % 3) * 0.5f : ((int)childAlignment / 3) * 0.5f;
            return (axis == 0 ? padding.left : padding.top) + (available - required) * alignment;
        }

        protected static void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null) return;
            rect.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, size);
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        [SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] Vector2 m_Spacing = Vector2.zero;
        [SerializeField] int m_ConstraintCount = 2;

        public Corner startCorner { get; set; }
        public Axis startAxis { get; set; }
        public Constraint constraint { get; set; }
        public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
        public Vector2 spacing { get => m_Spacing; set => m_Spacing = value; }
        public int constraintCount { get => m_ConstraintCount; set => m_ConstraintCount = Math.Max(1, value); }

        protected override void SetLayout()
        {
            var children = rectChildren;
            int n = children.Count;
            if (n == 0) return;
            var size = rectTransform.rect.size;
            int countX, countY;
            if (constraint == Constraint.FixedColumnCount) { countX = m_ConstraintCount; countY = (n + countX - 1) / countX; }
            else if (constraint == Constraint.FixedRowCount) { countY = m_ConstraintCount; countX = (n + countY - 1) / countY; }
            else
            {
                countX = m_CellSize.x + m_Spacing.x <= 0f ? int.MaxValue : Math.Max(1, Mathf.FloorToInt((size.x - padding.horizontal + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));
                countY = m_CellSize.y + m_Spacing.y <= 0f ? int.MaxValue : Math.Max(1, Mathf.FloorToInt((size.y - padding.vertical + m_Spacing.y + 0.001f) / (m_CellSize.y + m_Spacing.y)));
            }
            int cornerX = (int)startCorner % 2, cornerY = (int)startCorner / 2;
            int perMainAxis, actualX, actualY;
            if (startAxis == Axis.Horizontal)
            {
                perMainAxis = countX;
                actualX = Mathf.Clamp(countX, 1, n);
                actualY = Mathf.Clamp(countY, 1, Mathf.CeilToInt(n / (float)perMainAxis));
            }
            else
            {
                perMainAxis = countY;
                actualY = Mathf.Clamp(countY, 1, n);
                actualX = Mathf.Clamp(countX, 1, Mathf.CeilToInt(n / (float)perMainAxis));
            }
            var required = new Vector2(actualX * m_CellSize.x + (actualX - 1) * m_Spacing.x, actualY * m_CellSize.y + (actualY - 1) * m_Spacing.y);
            var start = new Vector2(GetStartOffset(0, required.x), GetStartOffset(1, required.y));
            for (int i = 0; i < n; i++)
            {
                int x, y;
                if (startAxis == Axis.Horizontal) { x = i % perMainAxis; y = i / perMainAxis; }
                else { x = i / perMainAxis; y = i % perMainAxis; }
                if (cornerX == 1) x = actualX - 1 - x;
                if (cornerY == 1) y = actualY - 1 - y;
                SetChildAlongAxis(children[i], 0, start.x + (m_CellSize.x + m_Spacing.x) * x, m_CellSize.x);
                SetChildAlongAxis(children[i], 1, start.y + (m_CellSize.y + m_Spacing.y) * y, m_CellSize.y);
            }
        }
    }
}
