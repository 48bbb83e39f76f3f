// Stand-in for UnityEngine.UI.Text: holds its text; `screen` lists it without the rich-text tags.
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour, IScreenText
    {
        [SerializeField] string m_Text = "";
        public int fontSize = 14;

        public string text { get => m_Text; set => m_Text = value ?? ""; }

        /// <summary>An estimate: one line of fontSize per line of text.</summary>
        public float preferredHeight => (m_Text.Split('\n').Length) * fontSize;

        public string ScreenText => Regex.Replace(m_Text, "</?(color|b|i|size)(=[^>]*)?>", "");
    }
}
