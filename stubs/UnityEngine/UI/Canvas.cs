// Stand-in for Unity's UnityEngine.Canvas, UnityEngine.CanvasGroup, UnityEngine.Font and UnityEngine.UI.CanvasScaler:
// no rendering; a root Canvas covers the screen as a screen-space overlay does (its RectTransform the screen's size,
// at the screen's centre, so world positions below it are pixels from the bottom left), a CanvasScaler scales it so
// the reference width fills the screen's width, a CanvasGroup holds alpha and the interactable/blocksRaycasts flags
// that Selectables below it obey, and ForceUpdateCanvases runs pending layout.
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        protected internal override void EngineAwake()
        {
            if (transform.parent == null)
            {
                transform.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            }
        }

        public static void ForceUpdateCanvases()
        {
            LayoutRebuilder.RebuildPending();
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1f;
        [SerializeField]
        private bool m_Interactable = true;
        [SerializeField]
        private bool m_BlocksRaycasts = true;
        [SerializeField]
        private bool m_IgnoreParentGroups;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }

        public bool ignoreParentGroups
        {
            get { return m_IgnoreParentGroups; }
            set { m_IgnoreParentGroups = value; }
        }
    }

    public class Font : Object
    {
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        [SerializeField]
        protected Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

        public Vector2 referenceResolution
        {
            get { return m_ReferenceResolution; }
            set { m_ReferenceResolution = value; Scale(); }
        }

        protected internal override void EngineAwake()
        {
            Scale();
        }

        void Scale()
        {
            float scale = Screen.width / m_ReferenceResolution.x;
            transform.localScale = new Vector3(scale, scale, scale);
        }
    }
}
