// Stand-in for Unity's UI auto layout (com.unity.ugui): the layout interfaces, LayoutElement, LayoutGroup with
// HorizontalOrVerticalLayoutGroup / VerticalLayoutGroup / GridLayoutGroup, LayoutUtility and LayoutRebuilder.
// Layout runs as in Unity: marked roots are rebuilt at the end of the frame (or on
// ForceRebuildLayoutImmediate / Canvas.ForceUpdateCanvases): sizes are gathered bottom-up, then controllers set
// children top-down, first horizontally, then vertically.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Setters and enable or disable calls on the layout components mark their rect through
    /// LayoutRebuilder. LayoutRebuilder climbs to the highest rect reached through parents that
    /// carry an active layout group and keeps that root once in a shared pending list until
    /// RebuildPending empties it. Each group fills its rectChildren list only in
    /// CalculateLayoutInputHorizontal, and the vertical input pass and both control passes reuse
    /// that list, so the horizontal input pass must run first. The per-axis totals stored by
    /// SetLayoutInputForAxis are what parents read back through LayoutUtility and what
    /// SetChildrenAlongAxis shares out among children.
    /// </summary>
    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public interface ILayoutGroup : ILayoutController
    {
    }

    public interface ILayoutSelfController : ILayoutController
    {
    }

    public interface ILayoutIgnorer
    {
        bool ignoreLayout { get; }
    }

    public static class LayoutUtility
    {
        public static float GetMinSize(RectTransform rect, int axis)
        {
            return axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect);
        }

        public static float GetPreferredSize(RectTransform rect, int axis)
        {
            return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect);
        }

        public static float GetFlexibleSize(RectTransform rect, int axis)
        {
            return axis == 0 ? GetFlexibleWidth(rect) : GetFlexibleHeight(rect);
        }

        public static float GetMinWidth(RectTransform rect)
        {
            return GetLayoutProperty(rect, e => e.minWidth, 0f);
        }

        public static float GetPreferredWidth(RectTransform rect)
        {
            return Mathf.Max(GetLayoutProperty(rect, e => e.minWidth, 0f), GetLayoutProperty(rect, e => e.preferredWidth, 0f));
        }

        public static float GetFlexibleWidth(RectTransform rect)
        {
            return GetLayoutProperty(rect, e => e.flexibleWidth, 0f);
        }

        public static float GetMinHeight(RectTransform rect)
        {
            return GetLayoutProperty(rect, e => e.minHeight, 0f);
        }

        public static float GetPreferredHeight(RectTransform rect)
        {
            return Mathf.Max(GetLayoutProperty(rect, e => e.minHeight, 0f), GetLayoutProperty(rect, e => e.preferredHeight, 0f));
        }

        public static float GetFlexibleHeight(RectTransform rect)
        {
            return GetLayoutProperty(rect, e => e.flexibleHeight, 0f);
        }

        // The highest-priority elements decide; among them the largest value wins; negative values mean "not set".
        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue)
        {
            if (rect == null)
            {
                return 0f;
            }
            float result = defaultValue;
            int bestPriority = int.MinValue;
            foreach (ILayoutElement e in LayoutRebuilder.ActiveComponents<ILayoutElement>(rect))
            {
                int priority = e.layoutPriority;
                if (priority < bestPriority)
                {
                    continue;
                }
                float value = property(e);
                if (value < 0f)
                {
                    continue;
                }
                if (priority > bestPriority)
                {
                    result = value;
                    bestPriority = priority;
                }
                else if (value > result)
                {
                    result = value;
                }
            }
            return result;
        }
    }

    public class LayoutRebuilder
    {
        private static readonly List<RectTransform> s_Pending = new List<RectTransform>();
        private static int s_Rebuilding;

        // Marked layouts are rebuilt at the end of the frame, after LateUpdate, where Unity's canvas update runs.
        static LayoutRebuilder()
        {
            EngineHost.EndOfFrame += RebuildPending;
        }

        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            // While a rebuild is running, a mark is dropped here, so a change made inside a layout
            // pass waits for the next mark. Unity's layout groups still queue such a mark during a
            // layout rebuild.
            if (rect == null || s_Rebuilding > 0)
            {
                return;
            }
            RectTransform root = rect;
            while (root.parent is RectTransform parent && ActiveComponents<ILayoutGroup>(parent).Count > 0)
            {
                root = parent;
            }
            if (root == rect && ActiveComponents<ILayoutController>(root).Count == 0)
            {
                return;
            }
            if (!s_Pending.Contains(root))
            {
                s_Pending.Add(root);
            }
        }

        internal static void RebuildPending()
        {
            // Roots are rebuilt in the order they were marked. Unity's canvas update sorts its
            // layout queue by how many parents each element has, so shallower roots go first
            // there.
            RectTransform[] roots = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (RectTransform root in roots)
            {
                if (root != null)
                {
                    ForceRebuildLayoutImmediate(root);
                }
            }
        }

        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null)
            {
                return;
            }
            s_Rebuilding++;
            try
            {
                Calculate(layoutRoot, e => e.CalculateLayoutInputHorizontal());
                Control(layoutRoot, c => c.SetLayoutHorizontal());
                Calculate(layoutRoot, e => e.CalculateLayoutInputVertical());
                Control(layoutRoot, c => c.SetLayoutVertical());
            }
            finally
            {
                s_Rebuilding--;
            }
        }

        static void Calculate(RectTransform rect, Action<ILayoutElement> action)
        {
            List<ILayoutElement> elements = ActiveComponents<ILayoutElement>(rect);
            if (elements.Count == 0)
            {
                return;
            }
            for (int i = 0; i < rect.childCount; i++)
            {
                if (rect.GetChild(i) is RectTransform child)
                {
                    Calculate(child, action);
                }
            }
            foreach (ILayoutElement e in elements)
            {
                action(e);
            }
        }

        static void Control(RectTransform rect, Action<ILayoutController> action)
        {
            List<ILayoutController> controllers = ActiveComponents<ILayoutController>(rect);
            if (controllers.Count == 0)
            {
                return;
            }
            foreach (ILayoutController c in controllers)
            {
                if (c is ILayoutSelfController)
                {
                    action(c);
                }
            }
            foreach (ILayoutController c in controllers)
            {
                if (!(c is ILayoutSelfController))
                {
                    action(c);
                }
            }
            for (int i = 0; i < rect.childCount; i++)
            {
                if (rect.GetChild(i) is RectTransform child)
                {
                    Control(child, action);
                }
            }
        }

        internal static List<T> ActiveComponents<T>(RectTransform rect) where T : class
        {
            var found = new List<T>();
            if (rect == null || rect.gameObject == null)
            {
                return found;
            }
            foreach (Component c in rect.gameObject.GetComponents<Component>())
            {
                if (c is T t && (!(c is Behaviour b) || b.isActiveAndEnabled))
                {
                    found.Add(t);
                }
            }
            return found;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        [SerializeField] private bool m_IgnoreLayout;
        [SerializeField] private float m_MinWidth = -1f;
        [SerializeField] private float m_MinHeight = -1f;
        [SerializeField] private float m_PreferredWidth = -1f;
        [SerializeField] private float m_PreferredHeight = -1f;
        [SerializeField] private float m_FlexibleWidth = -1f;
        [SerializeField] private float m_FlexibleHeight = -1f;
        [SerializeField] private int m_LayoutPriority = 1;

        public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { Set(ref m_IgnoreLayout, value); } }
        public virtual float minWidth { get { return m_MinWidth; } set { Set(ref m_MinWidth, value); } }
        public virtual float minHeight { get { return m_MinHeight; } set { Set(ref m_MinHeight, value); } }
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { Set(ref m_PreferredWidth, value); } }
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { Set(ref m_PreferredHeight, value); } }
        public virtual float flexibleWidth { get { return m_FlexibleWidth; } set { Set(ref m_FlexibleWidth, value); } }
        public virtual float flexibleHeight { get { return m_FlexibleHeight; } set { Set(ref m_FlexibleHeight, value); } }
        public virtual int layoutPriority { get { return m_LayoutPriority; } set { Set(ref m_LayoutPriority, value); } }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }

        void Set<T>(ref T field, T value)
        {
            if (Equals(field, value))
            {
                return;
            }
            field = value;
            SetDirty();
        }

        /// <summary>
        /// Here only enabling, disabling and property changes mark a rebuild. Unity's LayoutElement
        /// also marks one when its transform's parent changes.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnDisable()
        {
            SetDirty();
            base.OnDisable();
        }

        protected void SetDirty()
        {
            if (!IsActive())
            {
                return;
            }
            LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        private RectTransform m_Rect;
        private readonly List<RectTransform> m_RectChildren = new List<RectTransform>();
        private Vector2 m_TotalMinSize = Vector2.zero;
        private Vector2 m_TotalPreferredSize = Vector2.zero;
        private Vector2 m_TotalFlexibleSize = Vector2.zero;

        public RectOffset padding { get { return m_Padding; } set { SetProperty(ref m_Padding, value); } }
        public TextAnchor childAlignment { get { return m_ChildAlignment; } set { SetProperty(ref m_ChildAlignment, value); } }

        protected RectTransform rectTransform
        {
            get
            {
                if (m_Rect == null)
                {
                    m_Rect = GetComponent<RectTransform>();
                }
                return m_Rect;
            }
        }

        protected List<RectTransform> rectChildren
        {
            get { return m_RectChildren; }
        }

        // Gathers the children that take part: active, with a RectTransform, not ignoring layout.
        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            for (int i = 0; i < rectTransform.childCount; i++)
            {
                var child = rectTransform.GetChild(i) as RectTransform;
                if (child == null || !child.gameObject.activeInHierarchy)
                {
                    continue;
                }
                bool ignore = false;
                // Here a child is skipped when any active ignorer on it reports ignoreLayout.
                // Unity instead asks every ignorer on the child, enabled or not, and keeps the
                // child if any of them does not ignore layout, so the two differ when a child has
                // several ignorers or a disabled one.
                foreach (ILayoutIgnorer ignorer in LayoutRebuilder.ActiveComponents<ILayoutIgnorer>(child))
                {
                    ignore |= ignorer.ignoreLayout;
                }
                if (!ignore)
                {
                    m_RectChildren.Add(child);
                }
            }
        }

        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        public virtual float minWidth { get { return GetTotalMinSize(0); } }
        public virtual float preferredWidth { get { return GetTotalPreferredSize(0); } }
        public virtual float flexibleWidth { get { return GetTotalFlexibleSize(0); } }
        public virtual float minHeight { get { return GetTotalMinSize(1); } }
        public virtual float preferredHeight { get { return GetTotalPreferredSize(1); } }
        public virtual float flexibleHeight { get { return GetTotalFlexibleSize(1); } }
        public virtual int layoutPriority { get { return 0; } }

        protected float GetTotalMinSize(int axis)
        {
            return m_TotalMinSize[axis];
        }

        protected float GetTotalPreferredSize(int axis)
        {
            return m_TotalPreferredSize[axis];
        }

        protected float GetTotalFlexibleSize(int axis)
        {
            return m_TotalFlexibleSize[axis];
        }

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            m_TotalMinSize[axis] = totalMin;
            m_TotalPreferredSize[axis] = totalPreferred;
            m_TotalFlexibleSize[axis] = totalFlexible;
        }

        // 0, 0.5 or 1 along the axis, from childAlignment (left/center/right, upper/middle/lower).
        protected float GetAlignmentOnAxis(int axis)
        {
            int a = (int)childAlignment;
            return axis == 0 ? (a % 3) * 0.5f : (a / 3) * 0.5f;
        }

        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float requiredSpace = requiredSpaceWithoutPadding + (axis == 0 ? padding.horizontal : padding.vertical);
            float surplus = rectTransform.rect.size[axis] - requiredSpace;
            return (axis == 0 ? padding.left : padding.top) + surplus * GetAlignmentOnAxis(axis);
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos)
        {
            if (rect == null)
            {
                return;
            }
            SetChildAlongAxis(rect, axis, pos, rect.sizeDelta[axis]);
        }

        // Anchors the child to the top-left corner and places it `pos` from the left (x) or top (y) edge.
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null)
            {
                return;
            }
            rect.anchorMin = Vector2.up;
            rect.anchorMax = Vector2.up;
            Vector2 sizeDelta = rect.sizeDelta;
            sizeDelta[axis] = size;
            rect.sizeDelta = sizeDelta;
            Vector2 position = rect.anchoredPosition;
            position[axis] = axis == 0 ? pos + size * rect.pivot[axis] : -pos - size * (1f - rect.pivot[axis]);
            rect.anchoredPosition = position;
        }

        protected void SetProperty<T>(ref T currentValue, T newValue)
        {
            if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue)))
            {
                return;
            }
            currentValue = newValue;
            SetDirty();
        }

        protected void SetDirty()
        {
            if (!IsActive())
            {
                return;
            }
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnDisable()
        {
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }

        /// <summary>
        /// Here any resize of the group marks a rebuild. Unity marks only when this group is the
        /// root layout group, meaning its parent has no layout group. Unity also marks when
        /// children are added or removed, which nothing in this stub does.
        /// </summary>
        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
            SetDirty();
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// Spacing and the child control and force-expand flags have no public properties here,
        /// unlike Unity's spacing, childControlWidth, childForceExpandWidth and their height forms.
        /// They can only come from serialized data or a subclass, and changing them marks no
        /// rebuild.
        /// </summary>
        [SerializeField] protected float m_Spacing = 0f;
        [SerializeField] protected bool m_ChildForceExpandWidth = true;
        [SerializeField] protected bool m_ChildForceExpandHeight = true;
        [SerializeField] protected bool m_ChildControlWidth = true;
        [SerializeField] protected bool m_ChildControlHeight = true;

        void GetChildSizes(RectTransform child, int axis, out float min, out float preferred, out float flexible)
        {
            if (axis == 0 ? m_ChildControlWidth : m_ChildControlHeight)
            {
                min = LayoutUtility.GetMinSize(child, axis);
                preferred = LayoutUtility.GetPreferredSize(child, axis);
                flexible = LayoutUtility.GetFlexibleSize(child, axis);
            }
            else
            {
                min = child.sizeDelta[axis];
                preferred = min;
                flexible = 0f;
            }
            if (axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight)
            {
                flexible = Mathf.Max(flexible, 1f);
            }
        }

        // Along the layout's own axis the children add up (with spacing); across it the largest child counts.
        protected void CalcAlongAxis(int axis, bool isVertical)
        {
            float combinedPadding = axis == 0 ? padding.horizontal : padding.vertical;
            float totalMin = combinedPadding;
            float totalPreferred = combinedPadding;
            float totalFlexible = 0f;
            bool across = isVertical ^ (axis == 1);
            foreach (RectTransform child in rectChildren)
            {
                GetChildSizes(child, axis, out float min, out float preferred, out float flexible);
                if (across)
                {
                    totalMin = Mathf.Max(min + combinedPadding, totalMin);
                    totalPreferred = Mathf.Max(preferred + combinedPadding, totalPreferred);
                    totalFlexible = Mathf.Max(flexible, totalFlexible);
                }
                else
                {
                    totalMin += min + m_Spacing;
                    totalPreferred += preferred + m_Spacing;
                    totalFlexible += flexible;
                }
            }
            if (!across && rectChildren.Count > 0)
            {
                totalMin -= m_Spacing;
                totalPreferred -= m_Spacing;
            }
            totalPreferred = Mathf.Max(totalMin, totalPreferred);
            SetLayoutInputForAxis(totalMin, totalPreferred, totalFlexible, axis);
        }

        protected void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            float size = rectTransform.rect.size[axis];
            bool control = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
            float alignment = GetAlignmentOnAxis(axis);
            bool across = isVertical ^ (axis == 1);
            float combinedPadding = axis == 0 ? padding.horizontal : padding.vertical;
            if (across)
            {
                float innerSize = size - combinedPadding;
                foreach (RectTransform child in rectChildren)
                {
                    GetChildSizes(child, axis, out float min, out float preferred, out float flexible);
                    float required = Mathf.Clamp(innerSize, min, flexible > 0f ? size : preferred);
                    float start = GetStartOffset(axis, required);
                    if (control)
                    {
                        SetChildAlongAxis(child, axis, start, required);
                    }
                    else
                    {
                        SetChildAlongAxis(child, axis, start + (required - child.sizeDelta[axis]) * alignment);
                    }
                }
                return;
            }
            float pos = axis == 0 ? padding.left : padding.top;
            float flexMultiplier = 0f;
            float surplus = size - GetTotalPreferredSize(axis);
            if (surplus > 0f)
            {
                if (GetTotalFlexibleSize(axis) == 0f)
                {
                    pos = GetStartOffset(axis, GetTotalPreferredSize(axis) - combinedPadding);
                }
                else
                {
                    flexMultiplier = surplus / GetTotalFlexibleSize(axis);
                }
            }
            float minToPreferred = 0f;
            if (GetTotalMinSize(axis) != GetTotalPreferredSize(axis))
            {
                minToPreferred = Mathf.Clamp01((size - GetTotalMinSize(axis)) / (GetTotalPreferredSize(axis) - GetTotalMinSize(axis)));
            }
            foreach (RectTransform child in rectChildren)
            {
                GetChildSizes(child, axis, out float min, out float preferred, out float flexible);
                float childSize = Mathf.Lerp(min, preferred, minToPreferred) + flexible * flexMultiplier;
                if (control)
                {
                    SetChildAlongAxis(child, axis, pos, childSize);
                }
                else
                {
                    SetChildAlongAxis(child, axis, pos + (childSize - child.sizeDelta[axis]) * alignment);
                }
                pos += childSize + m_Spacing;
            }
        }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            CalcAlongAxis(0, true);
        }

        public override void CalculateLayoutInputVertical() { CalcAlongAxis(1, true); }
        public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, true); }
        public override void SetLayoutVertical() { SetChildrenAlongAxis(1, true); }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        /// <summary>
        /// There is no public startCorner property here, unlike Unity's GridLayoutGroup, so the
        /// corner comes only from this serialized field.
        /// </summary>
        [SerializeField] protected Corner m_StartCorner = Corner.UpperLeft;
        [SerializeField] protected Axis m_StartAxis = Axis.Horizontal;
        [SerializeField] protected Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] protected Vector2 m_Spacing = Vector2.zero;
        [SerializeField] protected Constraint m_Constraint = Constraint.Flexible;
        [SerializeField] protected int m_ConstraintCount = 2;

        public Axis startAxis { get { return m_StartAxis; } set { SetProperty(ref m_StartAxis, value); } }
        public Vector2 cellSize { get { return m_CellSize; } set { SetProperty(ref m_CellSize, value); } }
        public Vector2 spacing { get { return m_Spacing; } set { SetProperty(ref m_Spacing, value); } }
        public Constraint constraint { get { return m_Constraint; } set { SetProperty(ref m_Constraint, value); } }
        public int constraintCount { get { return m_ConstraintCount; } set { SetProperty(ref m_ConstraintCount, Mathf.Max(1, value)); } }

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            int minColumns;
            int preferredColumns;
            if (m_Constraint == Constraint.FixedColumnCount)
            {
                minColumns = preferredColumns = m_ConstraintCount;
            }
            else if (m_Constraint == Constraint.FixedRowCount)
            {
                minColumns = preferredColumns = Mathf.CeilToInt(rectChildren.Count / (float)m_ConstraintCount - 0.001f);
            }
            else
            {
                minColumns = 1;
                preferredColumns = Mathf.CeilToInt(Mathf.Sqrt(rectChildren.Count));
            }
            SetLayoutInputForAxis(
                padding.horizontal + (m_CellSize.x + m_Spacing.x) * minColumns - m_Spacing.x,
                padding.horizontal + (m_CellSize.x + m_Spacing.x) * preferredColumns - m_Spacing.x,
                -1f, 0);
        }

        public override void CalculateLayoutInputVertical()
        {
            int rows;
            if (m_Constraint == Constraint.FixedColumnCount)
            {
                rows = Mathf.CeilToInt(rectChildren.Count / (float)m_ConstraintCount - 0.001f);
            }
            else if (m_Constraint == Constraint.FixedRowCount)
            {
                rows = m_ConstraintCount;
            }
            else
            {
                int columns = Mathf.Max(1, Mathf.FloorToInt((rectTransform.rect.width - padding.horizontal + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));
                rows = Mathf.CeilToInt(rectChildren.Count / (float)columns);
            }
            float space = padding.vertical + (m_CellSize.y + m_Spacing.y) * rows - m_Spacing.y;
            SetLayoutInputForAxis(space, space, -1f, 1);
        }

        public override void SetLayoutHorizontal()
        {
            foreach (RectTransform child in rectChildren)
            {
                child.anchorMin = Vector2.up;
                child.anchorMax = Vector2.up;
                child.sizeDelta = m_CellSize;
            }
        }

        public override void SetLayoutVertical()
        {
            int count = rectChildren.Count;
            if (count == 0)
            {
                return;
            }
            Vector2 size = rectTransform.rect.size;
            int cellsX;
            int cellsY;
            if (m_Constraint == Constraint.FixedColumnCount)
            {
                cellsX = m_ConstraintCount;
                cellsY = (count + cellsX - 1) / cellsX;
            }
            else if (m_Constraint == Constraint.FixedRowCount)
            {
                cellsY = m_ConstraintCount;
                cellsX = (count + cellsY - 1) / cellsY;
            }
            else
            {
                cellsX = m_CellSize.x + m_Spacing.x <= 0f ? int.MaxValue
                    : Mathf.Max(1, Mathf.FloorToInt((size.x - padding.horizontal + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));
                cellsY = m_CellSize.y + m_Spacing.y <= 0f ? int.MaxValue
                    : Mathf.Max(1, Mathf.FloorToInt((size.y - padding.vertical + m_Spacing.y + 0.001f) / (m_CellSize.y + m_Spacing.y)));
            }
            int perLine;
            int usedX;
            int usedY;
            if (m_StartAxis == Axis.Horizontal)
            {
                perLine = cellsX;
                usedX = Mathf.Clamp(cellsX, 1, count);
                usedY = Mathf.Clamp(cellsY, 1, Mathf.CeilToInt(count / (float)perLine));
            }
            else
            {
                perLine = cellsY;
                usedY = Mathf.Clamp(cellsY, 1, count);
                usedX = Mathf.Clamp(cellsX, 1, Mathf.CeilToInt(count / (float)perLine));
            }
            float startX = GetStartOffset(0, usedX * m_CellSize.x + (usedX - 1) * m_Spacing.x);
            float startY = GetStartOffset(1, usedY * m_CellSize.y + (usedY - 1) * m_Spacing.y);
            for (int i = 0; i < count; i++)
            {
                int x = m_StartAxis == Axis.Horizontal ? i % perLine : i / perLine;
                int y = m_StartAxis == Axis.Horizontal ? i / perLine : i % perLine;
                if ((int)m_StartCorner % 2 == 1)
                {
                    x = usedX - 1 - x;
                }
                if ((int)m_StartCorner / 2 == 1)
                {
                    y = usedY - 1 - y;
                }
                SetChildAlongAxis(rectChildren[i], 0, startX + (m_CellSize.x + m_Spacing.x) * x, m_CellSize.x);
                SetChildAlongAxis(rectChildren[i], 1, startY + (m_CellSize.y + m_Spacing.y) * y, m_CellSize.y);
            }
        }
    }
}
