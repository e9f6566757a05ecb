// Stand-in for Unity's UnityEngine.UI.Graphic, MaskableGraphic, Image, Text and VertexHelper, and UnityEngine.UIVertex
// (com.unity.ugui): no rendering; a VertexHelper keeps the vertices and triangles a graphic gives it. A Graphic holds
// its colour, material and raycast flag; Image holds its sprites; Text holds its string and font settings and reports
// a plain size estimate to layout. Changes that affect size mark the layout for rebuild as Unity does.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        readonly List<UIVertex> vertices = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        public void Clear()
        {
            vertices.Clear();
            indices.Clear();
        }

        /// <summary>Four corners in order, as the two triangles 0-1-2 and 2-3-0.</summary>
        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = vertices.Count;
            vertices.AddRange(verts);
            indices.AddRange(new[] { start, start + 1, start + 2, start + 2, start + 3, start });
        }

        /// <summary>The triangles' vertices, three a triangle.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in indices)
            {
                stream.Add(vertices[i]);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        protected static Texture2D s_WhiteTexture = null;
        protected static Material s_DefaultUI = null;

        static Graphic()
        {
            s_WhiteTexture = new Texture2D(4, 4) { name = "UnityWhite" };
            var pixels = new Color[16];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = Color.white;
            }
            s_WhiteTexture.SetPixels(pixels);
            s_WhiteTexture.Apply();
        }

        [SerializeField]
        protected Material m_Material;
        [SerializeField]
        private Color m_Color = Color.white;
        [SerializeField]
        private bool m_RaycastTarget = true;

        private RectTransform m_RectTransform;

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value)
                {
                    return;
                }
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        // Without a material of its own a Graphic uses the one shared default UI material, as in Unity.
        public virtual Material defaultMaterial
        {
            get
            {
                if (s_DefaultUI == null)
                {
                    s_DefaultUI = new Material { name = "Default UI Material" };
                }
                return s_DefaultUI;
            }
        }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            // Unity marks the material dirty when it changes; this stub only stores it.
            set { m_Material = value; }
        }

        public virtual Texture mainTexture
        {
            // Image does not override this in this stub, so it gives the white texture even when a
            // sprite is set; Unity's Image gives its sprite's texture.
            get { return s_WhiteTexture; }
        }

        public RectTransform rectTransform
        {
            get
            {
                if (m_RectTransform == null)
                {
                    m_RectTransform = GetComponent<RectTransform>();
                }
                return m_RectTransform;
            }
        }

        // Mesh rebuilds belong to rendering, which the stand-in does not do.
        public virtual void SetVerticesDirty()
        {
        }

        public virtual void SetLayoutDirty()
        {
            if (!IsActive())
            {
                return;
            }
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }

        protected override void OnDisable()
        {
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            // Unity's base Graphic adds one quad over the rect in the graphic's colour; this stub
            // leaves the helper empty.
            vh.Clear();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic, ILayoutElement
    {
        [SerializeField]
        private Sprite m_Sprite;
        [System.NonSerialized]
        private Sprite m_OverrideSprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite == value)
                {
                    return;
                }
                m_Sprite = value;
                SetAllDirty();
            }
        }

        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
            set
            {
                if (m_OverrideSprite == value)
                {
                    return;
                }
                m_OverrideSprite = value;
                SetAllDirty();
            }
        }

        // The sprite's pixel size at the reference 100 pixels per unit (none without a sprite).
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0f; } }
        public virtual float preferredWidth { get { return SpriteSize(0); } }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float minHeight { get { return 0f; } }
        public virtual float preferredHeight { get { return SpriteSize(1); } }
        public virtual float flexibleHeight { get { return -1f; } }
        public virtual int layoutPriority { get { return 0; } }

        float SpriteSize(int axis)
        {
            Sprite s = overrideSprite;
            if (s == null)
            {
                return 0f;
            }
            float scale = s.pixelsPerUnit > 0f ? 100f / s.pixelsPerUnit : 1f;
            return s.rect.size[axis] * scale;
        }
    }

    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField]
        protected string m_Text = "";
        [SerializeField]
        private Font m_Font;
        [SerializeField]
        private int m_FontSize = 14;
        [SerializeField]
        private bool m_RichText = true;
        [SerializeField]
        private bool m_WrapHorizontal = true;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    if (string.IsNullOrEmpty(m_Text))
                    {
                        return;
                    }
                    m_Text = "";
                }
                else if (m_Text != value)
                {
                    m_Text = value;
                }
                else
                {
                    return;
                }
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public Font font
        {
            get { return m_Font; }
            set
            {
                if (m_Font == value)
                {
                    return;
                }
                m_Font = value;
                SetAllDirty();
            }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set
            {
                if (m_FontSize == value)
                {
                    return;
                }
                m_FontSize = value;
                SetAllDirty();
            }
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0f; } }
        public virtual float minHeight { get { return 0f; } }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float flexibleHeight { get { return -1f; } }
        public virtual int layoutPriority { get { return 0; } }

        // A plain estimate instead of font metrics: a character is half the font size wide, a line 1.2 font sizes high.
        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in Lines())
                {
                    longest = Mathf.Max(longest, line.Length);
                }
                return longest * m_FontSize * 0.5f;
            }
        }

        public virtual float preferredHeight
        {
            get
            {
                float width = rectTransform != null ? rectTransform.rect.width : 0f;
                float charWidth = m_FontSize * 0.5f;
                int lines = 0;
                foreach (string line in Lines())
                {
                    int wrapped = 1;
                    if (m_WrapHorizontal && width > 0f && line.Length * charWidth > width)
                    {
                        wrapped = Mathf.CeilToInt(line.Length * charWidth / width);
                    }
                    lines += wrapped;
                }
                return lines * m_FontSize * 1.2f;
            }
        }

        string[] Lines()
        {
            if (string.IsNullOrEmpty(m_Text))
            {
                return new string[0];
            }
            string plain = m_RichText ? Regex.Replace(m_Text, "<[^>]*>", "") : m_Text;
            return plain.Split('\n');
        }
    }
}
