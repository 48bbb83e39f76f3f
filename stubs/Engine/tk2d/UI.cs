// Stand-in for 2D Toolkit's UI: the clickable item (tk2dUIItem, pressed by the host's `click`), the layout
// and the scrollable area. Nothing is laid out or drawn; the scroll area measures its content from the
// positions of the objects under its content container.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour, IClickable
{
    public GameObject sendMessageTarget;
    public string SendMessageOnClickMethodName = "";

    public event Action OnClick;

    /// <summary>A press: the click event, then SendMessageOnClickMethodName sent with the item as argument to
    /// sendMessageTarget, or to this object when it has none. A method other than that one is refused.</summary>
    public string Click(string methodName)
    {
        if (methodName != SendMessageOnClickMethodName)
            return "the UI item sends " + (string.IsNullOrEmpty(SendMessageOnClickMethodName) ? "no message" : SendMessageOnClickMethodName) + ", not " + methodName;
        OnClick?.Invoke();
        GameObject target = sendMessageTarget != null ? sendMessageTarget : gameObject;
        target.SendMessage(methodName, this, SendMessageOptions.DontRequireReceiver);
        return null;
    }
}

public class tk2dUILayout : MonoBehaviour
{
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    public GameObject contentContainer;
    public bool allowSwipeScrolling = true;
    [SerializeField] float contentLength;

    public float ContentLength { get => contentLength; set => contentLength = value; }

    /// <summary>The height spanned by the active objects under the content container.</summary>
    public float MeasureContentLength()
    {
        if (contentContainer == null) return 0f;
        Transform container = contentContainer.transform;
        float min = 0f, max = 0f;
        bool any = false;
        foreach (Transform t in contentContainer.GetComponentsInChildren<Transform>())
        {
            if (t == container) continue;
            float y = container.InverseTransformPoint(t.position).y;
            if (!any || y < min) min = y;
            if (!any || y > max) max = y;
            any = true;
        }
        return max - min;
    }
}
