// Stand-in for Unity's UnityEngine.UI.Selectable, Navigation, Button, Slider and InputField (com.unity.ugui):
// controls hold their state and raise their events. Interaction obeys `interactable` and the CanvasGroups above.
// The host acts as the player with Button.Press(), Slider.Slide(float) and InputField.TypeText(string)
// (public here; Unity's Press is private and the others are done by its input module).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        [Flags]
        public enum Mode
        {
            /// <summary>
            /// Unity's Mode also has Horizontal and Vertical, and its Navigation holds
            /// selectOnUp/Down/Left/Right targets for Explicit. Here Explicit carries no targets,
            /// and FindSelectable treats every mode except None alike.
            /// </summary>
            None = 0,
            Automatic = 3,
            Explicit = 4
        }

        [SerializeField] private Mode m_Mode;

        public Mode mode { get { return m_Mode; } set { m_Mode = value; } }

        public static Navigation defaultNavigation
        {
            get { return new Navigation { m_Mode = Mode.Automatic }; }
        }
    }

    public class Selectable : UIBehaviour
    {
        private static readonly List<Selectable> s_Selectables = new List<Selectable>();

        [SerializeField] private Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] private Graphic m_TargetGraphic;
        [SerializeField] private bool m_Interactable = true;

        public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
        public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        protected override void Awake()
        {
            base.Awake();
            if (m_TargetGraphic == null)
            {
                m_TargetGraphic = GetComponent<Graphic>();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Selectables.Add(this);
        }

        protected override void OnDisable()
        {
            s_Selectables.Remove(this);
            base.OnDisable();
        }

        public virtual bool IsInteractable()
        {
            return m_Interactable && GroupsAllowInteraction();
        }

        bool GroupsAllowInteraction()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                    if (group.ignoreParentGroups)
                    {
                        return true;
                    }
                }
            }
            return true;
        }

        // The nearest interactable, navigable Selectable whose centre lies in the given world direction,
        // scored by how far along that direction it is against its squared distance.
        public Selectable FindSelectable(Vector3 dir)
        {
            dir = dir.normalized;
            // The search starts from this control's centre. Unity starts from the point on its
            // rect edge in the search direction, so close neighbours can rank differently.
            Vector3 from = WorldCenter(this);
            s_Selectables.RemoveAll(s => s == null);
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            foreach (Selectable sel in s_Selectables)
            {
                if (sel == this || !sel.IsInteractable() || sel.navigation.mode == Navigation.Mode.None)
                {
                    continue;
                }
                Vector3 vec = WorldCenter(sel) - from;
                float dot = Vector3.Dot(dir, vec);
                if (dot <= 0f)
                {
                    continue;
                }
                float score = dot / vec.sqrMagnitude;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = sel;
                }
            }
            return best;
        }

        static Vector3 WorldCenter(Selectable s)
        {
            if (s.transform is RectTransform rt)
            {
                return rt.TransformPoint(rt.rect.center);
            }
            return s.transform.position;
        }
    }

    public class Button : Selectable, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        // The player presses the button: onClick runs when the button is active and interactable.
        public void Press()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            m_OnClick.Invoke();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Press();
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_MinValue = 0f;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers = false;
        [SerializeField] protected float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value); } } }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public virtual float value
        {
            get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set { Set(value); }
        }

        protected virtual void Set(float input, bool sendCallback = true)
        {
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers)
            {
                newValue = Mathf.Round(newValue);
            }
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(newValue);
            }
        }

        // The player drags the slider to a value (only while active and interactable).
        public void Slide(float newValue)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            value = newValue;
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] protected string m_Text = "";
        [SerializeField] private int m_CharacterLimit = 0;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();

        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

        public string text
        {
            get { return m_Text; }
            set { SetText(value); }
        }

        /// <summary>
        /// Setting text here only replaces null with an empty string and truncates to the limit.
        /// Unity's InputField also validates against its content type and raises onValueChanged, an
        /// event this stub does not have.
        /// </summary>
        void SetText(string value)
        {
            value = value ?? "";
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit)
            {
                value = value.Substring(0, m_CharacterLimit);
            }
            m_Text = value;
        }

        // The player types a text and leaves the field: onEndEdit.
        public void TypeText(string value)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            text = value;
            m_OnEndEdit.Invoke(m_Text);
        }
    }
}
