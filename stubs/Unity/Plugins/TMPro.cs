// Stand-in for TextMesh Pro (TMP_Text, TextMeshProUGUI, TMP_InputField, TMP_FontAsset): text, colour
// and size kept; preferred size estimated; nothing is drawn.
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
    public class TMP_FontAsset : Object { }

    public abstract class TMP_Text : MonoBehaviour
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected Color m_fontColor = Color.white;
        [SerializeField] protected float m_fontSize = 36f;

        public string text { get { return m_text; } set { m_text = value ?? ""; } }
        public Color color { get { return m_fontColor; } set { m_fontColor = value; } }
        public float fontSize { get { return m_fontSize; } set { m_fontSize = value; } }

        /// <summary>An estimate: 0.55 of the font size per character, 1.2 per line.</summary>
        public Vector2 GetPreferredValues(string text)
        {
            if (string.IsNullOrEmpty(text)) return Vector2.zero;
            var lines = text.Split('\n');
            int longest = 0;
            foreach (var l in lines) if (l.Length > longest) longest = l.Length;
            return new Vector2(longest * m_fontSize * 0.55f, lines.Length * m_fontSize * 1.2f);
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : MonoBehaviour
    {
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = "";
        public SubmitEvent onSubmit = new SubmitEvent();
        public float pointSize = 14f;

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }

        /// <summary>
        /// Does nothing here; the real call focuses the field and, on touch devices, opens the
        /// on-screen keyboard.
        /// </summary>
        public void ActivateInputField() { }
    }
}
