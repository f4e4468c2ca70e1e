// Stand-in for TextMeshPro (TMPro): TMP_Text, TextMeshPro and TextMeshProUGUI hold text, colour, size and sorting order; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = string.Empty;
        [SerializeField] private float m_fontSize = 36f;

        public virtual string text { get => m_text; set => m_text = value; }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
    }

    /// <summary>World-space text drawn by a mesh renderer.</summary>
    public class TextMeshPro : TMP_Text
    {
        [SerializeField] private int m_sortingOrder;

        public int sortingOrder { get => m_sortingOrder; set => m_sortingOrder = value; }
    }

    /// <summary>Canvas text.</summary>
    public class TextMeshProUGUI : TMP_Text { }
}
