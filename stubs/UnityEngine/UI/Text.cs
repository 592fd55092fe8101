// Stand-in for Unity's UnityEngine.UI.Text (a label: text, colour, font size, alignment; its preferred size is estimated).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        // Glyph advance as a share of the font size: western glyphs about half, CJK glyphs a full square.
        private const float kNarrowGlyph = 0.5f;
        private const float kWideGlyph = 1f;
        private const float kLineHeight = 1.15f;

        private string mText = string.Empty;

        public Text()
        {
            color = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        }

        public virtual string text
        {
            get { return mText; }
            set { mText = value ?? string.Empty; }
        }

        public int fontSize { get; set; } = 14;

        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;

        public float preferredWidth
        {
            get
            {
                float widest = 0f;
                foreach (string line in mText.Split('\n'))
                {
                    widest = Mathf.Max(widest, LineWidth(line));
                }
                return widest;
            }
        }

        // Lines wrap at the width of the text's rectangle, as with horizontal overflow set to wrap.
        public float preferredHeight
        {
            get
            {
                if (mText.Length == 0)
                {
                    return 0f;
                }
                RectTransform rect = rectTransform;
                float width = rect == null ? 0f : rect.rect.width;
                int lines = 0;
                foreach (string line in mText.Split('\n'))
                {
                    float lineWidth = LineWidth(line);
                    lines += width > 0f && lineWidth > width ? Mathf.CeilToInt(lineWidth / width) : 1;
                }
                return lines * fontSize * kLineHeight;
            }
        }

        private float LineWidth(string line)
        {
            float width = 0f;
            foreach (char c in line)
            {
                width += (c >= '\u2e80' ? kWideGlyph : kNarrowGlyph) * fontSize;
            }
            return width;
        }

        internal override string Describe()
        {
            return "Text \"" + mText.Replace("\n", "\\n") + "\"";
        }
    }
}
