// Stand-in for Unity's UnityEngine.RectTransform (plus DrivenRectTransformTracker and DrivenTransformProperties):
// a Transform with anchors, pivot and size. The local position stays the one source of position; anchoredPosition
// and the offsets are read from it. `rect` comes from the parent rect (a root with a Canvas is the screen, in the
// canvas's scaled units), and a change of size keeps the children's anchored positions and tells the components
// (OnRectTransformDimensionsChange).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only three members here. Unity's enum has many more, such as anchored position, anchors,
    /// pivot, rotation, scale and their combinations, so code that names any other member will not
    /// compile against this stub.
    /// </summary>
    [Flags]
    public enum DrivenTransformProperties
    {
        None = 0,
        SizeDeltaX = 4096,
        SizeDeltaY = 8192
    }

    // Unity uses the tracker in the editor only (it locks driven fields in the inspector); at run time it does nothing.
    public struct DrivenRectTransformTracker
    {
        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties)
        {
        }

        public void Clear()
        {
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        [SerializeField]
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField]
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField]
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField]
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { if (m_AnchorMin != value) ChangeRect(() => m_AnchorMin = value); }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { if (m_AnchorMax != value) ChangeRect(() => m_AnchorMax = value); }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { if (m_SizeDelta != value) ChangeRect(() => m_SizeDelta = value); }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { if (m_Pivot != value) ChangeRect(() => m_Pivot = value); }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector3 p = localPosition;
                return new Vector2(p.x, p.y) - AnchorReference();
            }
            set
            {
                Vector2 r = AnchorReference() + value;
                localPosition = new Vector3(r.x, r.y, localPosition.z);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                Vector2 position = anchoredPosition;
                sizeDelta -= offset;
                anchoredPosition = position + Vector2.Scale(offset, Vector2.one - m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                Vector2 position = anchoredPosition;
                sizeDelta += offset;
                anchoredPosition = position + Vector2.Scale(offset, m_Pivot);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = IsCanvasRoot()
                    ? new Vector2(Screen.width, Screen.height) / m_LocalScale.x
                    : Vector2.Scale(ParentRect().size, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 delta = m_SizeDelta;
            delta[i] = size - ParentRect().size[i] * (m_AnchorMax[i] - m_AnchorMin[i]);
            sizeDelta = delta;
        }

        /// <summary>
        /// There is no check on the array here, so a null array or one shorter than four throws.
        /// Unity instead logs an error and returns without filling the array.
        /// </summary>
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        /// <summary>
        /// This has the same missing check as GetLocalCorners: a bad array throws here rather than
        /// logging an error as in Unity.
        /// </summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
            }
        }

        bool IsCanvasRoot()
        {
            return !(parent is RectTransform) && gameObject != null && gameObject.GetComponent<Canvas>() != null;
        }

        Rect ParentRect()
        {
            if (parent is RectTransform p)
            {
                return p.rect;
            }
            return new Rect(-Screen.width * 0.5f, -Screen.height * 0.5f, Screen.width, Screen.height);
        }

        // Where anchoredPosition (0,0) puts the pivot, in the parent's local space.
        Vector2 AnchorReference()
        {
            Rect p = ParentRect();
            var anchor = new Vector2(Mathf.Lerp(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x), Mathf.Lerp(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
            return p.position + Vector2.Scale(p.size, anchor);
        }

        struct Saved
        {
            public RectTransform rect;
            public Vector2 position;
            public Vector2 size;
        }

        // Applies a change of anchors, pivot or size: this rect and the rects that depend on it keep their anchored
        // positions, and those whose size changed get OnRectTransformDimensionsChange.
        void ChangeRect(Action apply)
        {
            var saved = new List<Saved>();
            saved.Add(new Saved { rect = this, position = anchoredPosition, size = rect.size });
            CollectDependents(this, saved);
            apply();
            foreach (Saved s in saved)
            {
                s.rect.anchoredPosition = s.position;
            }
            foreach (Saved s in saved)
            {
                if (s.rect != null && s.rect.rect.size != s.size)
                {
                    s.rect.SendDimensionsChanged();
                }
            }
        }

        static void CollectDependents(RectTransform rt, List<Saved> saved)
        {
            for (int i = 0; i < rt.childCount; i++)
            {
                if (rt.GetChild(i) is RectTransform child)
                {
                    saved.Add(new Saved { rect = child, position = child.anchoredPosition, size = child.rect.size });
                    if (child.m_AnchorMin != child.m_AnchorMax)
                    {
                        CollectDependents(child, saved);
                    }
                }
            }
        }

        void SendDimensionsChanged()
        {
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in gameObject.GetComponents<Component>())
            {
                if (c != this)
                {
                    EngineHost.SendMessageTo(c, "OnRectTransformDimensionsChange");
                }
            }
        }
    }
}
