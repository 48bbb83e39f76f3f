/// <summary>
/// A pop-up with a title and a message (errors, no internet, purchases, not enough gems, the story so
/// far, the request blocker). Closing it runs the callback given with the message, if any.
/// </summary>
public class MessagePopUp : PopUpBase
{
    public tk2dTextMesh m_titleText;
    public tk2dTextMesh m_messageText;

    public void SetMessage(string title, string message, Callback onClose = null)
    {
        m_titleText.text = title;
        m_messageText.text = message;
        m_onClose = onClose;
    }


    public void OnClickClose()
    {
        StageManagerUI.Instance.ClosePopUp();
    }
}
