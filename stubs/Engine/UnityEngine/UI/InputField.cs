// Stand-in for UnityEngine.UI.InputField: its text, and typing (the host's `type`) through onValidateInput.
namespace UnityEngine.UI
{
    public class InputField : MonoBehaviour, IScreenText
    {
        /// <summary>Returns the character to add, or '\0' to drop it.</summary>
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [SerializeField] string m_Text = "";
        public OnValidateInput onValidateInput;

        public string text { get => m_Text; set => m_Text = value ?? ""; }

        /// <summary>Types each character at the end of the text, as the player would.</summary>
        public void TypeText(string s)
        {
            foreach (char typed in s)
            {
                char c = onValidateInput != null ? onValidateInput(m_Text, m_Text.Length, typed) : typed;
                if (c != '\0') m_Text += c;
            }
        }

        public string ScreenText => m_Text;
    }
}
