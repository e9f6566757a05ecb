// Stand-in for Unity's UnityEngine.UI.ScrollRect (com.unity.ugui): moves its content inside the viewport.
// Normalized positions are read from and written to the content's place against the viewport bounds; drags move
// the content by the pointer's travel (screen units = canvas units here); after a drag the velocity carries on and
// decays (inertia); Clamped/Elastic keep the content inside the viewport.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unity's ScrollRect also handles the scroll wheel, drives scrollbars and raises
    /// onValueChanged. This stub implements only the three drag handlers, so no move made here
    /// raises any event.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped
        }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] private float m_Elasticity = 0.1f;
        [SerializeField] private bool m_Inertia = true;
        [SerializeField] private float m_DecelerationRate = 0.135f;
        [SerializeField] private RectTransform m_Viewport;

        private Vector2 m_Velocity;
        private bool m_Dragging;
        private Vector2 m_PointerStart;
        private Vector2 m_ContentStartPosition;
        private Vector2 m_ViewMin, m_ViewMax, m_ContentMin, m_ContentMax;
        private Vector2 m_PrevPosition;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        protected RectTransform viewRect
        {
            get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        // 0 = content's left/bottom edge at the viewport's, 1 = its right/top edge at the viewport's.
        float GetNormalizedPosition(int axis)
        {
            UpdateBounds();
            float contentSize = m_ContentMax[axis] - m_ContentMin[axis];
            float viewSize = m_ViewMax[axis] - m_ViewMin[axis];
            if (contentSize <= viewSize || Mathf.Approximately(contentSize, viewSize))
            {
                return m_ViewMin[axis] > m_ContentMin[axis] ? 1f : 0f;
            }
            return (m_ViewMin[axis] - m_ContentMin[axis]) / (contentSize - viewSize);
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null)
            {
                return;
            }
            UpdateBounds();
            float hidden = (m_ContentMax[axis] - m_ContentMin[axis]) - (m_ViewMax[axis] - m_ViewMin[axis]);
            float wantedMin = m_ViewMin[axis] - value * hidden;
            Vector3 local = m_Content.localPosition;
            float newLocal = local[axis] + wantedMin - m_ContentMin[axis];
            if (Mathf.Abs(local[axis] - newLocal) > 0.01f)
            {
                local[axis] = newLocal;
                m_Content.localPosition = local;
                m_Velocity[axis] = 0f;
                UpdateBounds();
            }
        }

        // View and content bounds in the viewport's space; content smaller than the view counts as view-sized
        // (grown around its pivot), as in Unity.
        void UpdateBounds()
        {
            RectTransform view = viewRect;
            Rect viewRectangle = view.rect;
            m_ViewMin = viewRectangle.min;
            m_ViewMax = viewRectangle.max;
            if (m_Content == null)
            {
                m_ContentMin = m_ContentMax = Vector2.zero;
                return;
            }
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector3 corner in corners)
            {
                Vector3 p = view.InverseTransformPoint(corner);
                min = Vector2.Min(min, p);
                max = Vector2.Max(max, p);
            }
            Vector2 excess = (m_ViewMax - m_ViewMin) - (max - min);
            for (int axis = 0; axis < 2; axis++)
            {
                if (excess[axis] > 0f)
                {
                    float shift = excess[axis] * (m_Content.pivot[axis] - 0.5f);
                    min[axis] -= excess[axis] * 0.5f + shift;
                    max[axis] += excess[axis] * 0.5f - shift;
                }
            }
            m_ContentMin = min;
            m_ContentMax = max;
        }

        // How far the content must move (after moving it by delta) to stay inside the view.
        Vector2 CalculateOffset(Vector2 delta)
        {
            Vector2 offset = Vector2.zero;
            if (m_MovementType == MovementType.Unrestricted)
            {
                return offset;
            }
            Vector2 min = m_ContentMin + delta;
            Vector2 max = m_ContentMax + delta;
            if (m_Horizontal)
            {
                if (min.x > m_ViewMin.x)
                {
                    offset.x = m_ViewMin.x - min.x;
                }
                else if (max.x < m_ViewMax.x)
                {
                    offset.x = m_ViewMax.x - max.x;
                }
            }
            if (m_Vertical)
            {
                if (max.y < m_ViewMax.y)
                {
                    offset.y = m_ViewMax.y - max.y;
                }
                else if (min.y > m_ViewMin.y)
                {
                    offset.y = m_ViewMin.y - min.y;
                }
            }
            return offset;
        }

        void SetContentAnchoredPosition(Vector2 position)
        {
            Vector2 current = m_Content.anchoredPosition;
            if (!m_Horizontal)
            {
                position.x = current.x;
            }
            if (!m_Vertical)
            {
                position.y = current.y;
            }
            if (position != current)
            {
                m_Content.anchoredPosition = position;
                UpdateBounds();
            }
        }

        /// <summary>
        /// Any pointer button starts a drag here. Unity's OnBeginDrag and OnEndDrag both return
        /// early unless the left button is used.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive() || m_Content == null)
            {
                return;
            }
            UpdateBounds();
            m_PointerStart = eventData.position;
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !IsActive())
            {
                return;
            }
            UpdateBounds();
            Vector2 position = m_ContentStartPosition + (eventData.position - m_PointerStart);
            // The full offset is added for Elastic as well, so a drag cannot pull the content past
            // the viewport bounds. Unity lets an Elastic drag overshoot with rubber-band
            // resistance and springs the content back after release.
            position += CalculateOffset(position - m_Content.anchoredPosition);
            SetContentAnchoredPosition(position);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null)
            {
                return;
            }
            UpdateBounds();
            float dt = Time.unscaledDeltaTime;
            Vector2 offset = CalculateOffset(Vector2.zero);
            if (!m_Dragging && (offset != Vector2.zero || m_Velocity != Vector2.zero))
            {
                Vector2 position = m_Content.anchoredPosition;
                for (int axis = 0; axis < 2; axis++)
                {
                    if (m_MovementType == MovementType.Elastic && offset[axis] != 0f)
                    {
                        // The content moves back by a linear step of offset times dt/elasticity
                        // each frame and snaps when less than half a unit remains. Unity eases it
                        // back with Mathf.SmoothDamp over the elasticity time, so the return curve
                        // differs.
                        float step = offset[axis] * Mathf.Clamp01(dt / Mathf.Max(m_Elasticity, 0.0001f));
                        position[axis] += Mathf.Abs(offset[axis] - step) < 0.5f ? offset[axis] : step;
                        m_Velocity[axis] = 0f;
                    }
                    else if (m_Inertia)
                    {
                        m_Velocity[axis] *= Mathf.Pow(m_DecelerationRate, dt);
                        if (Mathf.Abs(m_Velocity[axis]) < 1f)
                        {
                            m_Velocity[axis] = 0f;
                        }
                        position[axis] += m_Velocity[axis] * dt;
                    }
                    else
                    {
                        m_Velocity[axis] = 0f;
                    }
                }
                if (m_MovementType == MovementType.Clamped)
                {
                    offset = CalculateOffset(position - m_Content.anchoredPosition);
                    position += offset;
                }
                SetContentAnchoredPosition(position);
            }
            if (m_Dragging && m_Inertia && dt > 0f)
            {
                Vector2 newVelocity = (m_Content.anchoredPosition - m_PrevPosition) / dt;
                m_Velocity = Vector2.Lerp(m_Velocity, newVelocity, dt * 10f);
            }
            m_PrevPosition = m_Content.anchoredPosition;
        }
    }
}
