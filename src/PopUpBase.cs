using UnityEngine;

/// <summary>
/// A pop-up that StageManagerUI opens and closes: Init once, Open when shown, Focus when it is on top
/// again, Close when taken away (false keeps it open). A callback set in m_onClose runs once, when it closes.
/// </summary>
public abstract class PopUpBase : MonoBehaviour
{
    protected Callback m_onClose;

    public virtual void Init()
    {
        gameObject.SetActive(false);
    }

    public virtual void Open()
    {
        gameObject.SetActive(true);
    }

    public virtual void Focus()
    {
    }

    public virtual bool Close()
    {
        gameObject.SetActive(false);
        Callback onClose = m_onClose;
        m_onClose = null;
        if (onClose != null)
            onClose();
        return true;
    }
}
