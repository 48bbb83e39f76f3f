using UnityEngine;

/// <summary>
/// A pop-up that StageManagerUI opens and closes: Init once, Open when shown, Focus when it is on top
/// again, Close when taken away (false keeps it open).
/// </summary>
public abstract class PopUpBase : MonoBehaviour
{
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
        return true;
    }
}
