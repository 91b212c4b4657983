// Stand-in for TextMesh Pro's TMPro.TextMeshProUGUI (nothing is drawn): holds its text and settings; widths are estimated from the visible characters.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        Center = 514,
        MidlineRight = 8196
    }

    public class TextMeshProUGUI : MaskableGraphic
    {
        private static readonly Regex s_Tags = new Regex("<[^<>]*>");

        [SerializeField]
        private string m_text = "";

        [SerializeField]
        private float m_fontSize = 36f;

        [SerializeField]
        private float m_fontSizeMax = 72f;

        [SerializeField]
        private bool m_enableAutoSizing;

        [SerializeField]
        private Vector4 m_margin;

        [SerializeField]
        private TextAlignmentOptions m_textAlignment = TextAlignmentOptions.Center;

        [SerializeField]
        private Material m_sharedMaterial;

        public string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public float fontSizeMax
        {
            get { return m_fontSizeMax; }
            set { m_fontSizeMax = value; }
        }

        /// <summary>
        /// This is only stored: the width estimates below keep using fontSize, whereas TextMesh Pro
        /// resizes auto-sized text to fit its rect.
        /// </summary>
        public bool enableAutoSizing
        {
            get { return m_enableAutoSizing; }
            set { m_enableAutoSizing = value; }
        }

        public Vector4 margin
        {
            get { return m_margin; }
            set { m_margin = value; }
        }

        public TextAlignmentOptions alignment
        {
            get { return m_textAlignment; }
            set { m_textAlignment = value; }
        }

        /// <summary>
        /// This gives back the stored material itself, where TextMesh Pro's fontMaterial gives a
        /// per-object instance of it.
        /// </summary>
        public Material fontMaterial
        {
            get { return m_sharedMaterial; }
            set { m_sharedMaterial = value; }
        }

        // Half the font size per visible character; a rich-text tag counts as none, a <sprite> as one.
        public float renderedWidth
        {
            get
            {
                if (string.IsNullOrEmpty(m_text))
                {
                    return 0f;
                }
                int sprites = Regex.Matches(m_text, "<sprite[^<>]*>").Count;
                int characters = s_Tags.Replace(m_text, "").Length + sprites;
                return characters * m_fontSize * 0.5f;
            }
        }

        public float preferredWidth
        {
            get { return renderedWidth + m_margin.x + m_margin.z; }
        }
    }
}
