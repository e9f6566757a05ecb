// Stand-in for TextMesh Pro's TMPro.TMP_Text and TMPro.TextMeshProUGUI: a UI Graphic that holds its text (and,
// as a Graphic, its colour); no rendering. A text change marks the layout for rebuild as the Unity UI text does.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_text = "";

        public virtual string text
        {
            get { return m_text; }
            set
            {
                value = value ?? "";
                if (m_text == value)
                {
                    return;
                }
                m_text = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
