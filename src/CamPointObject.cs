using DG.Tweening;
using UnityEngine;

/// <summary>
/// A cam point won from the camera bird (prefab Objects/CamPointObj, pooled by EvtInstaDress): it flies to
/// the Insta Dress button, which punches on arrival, and then hides until it is used again.
/// </summary>
public class CamPointObject : MonoBehaviour
{
    public float m_flyDuration = 0.8f;

    public void Play()
    {
        gameObject.SetActive(true);
        transform.DOMove(ManagerBase<StageManagerUI>.Instance.m_instaDressButtonUI.transform.position, m_flyDuration).OnComplete(TargetReached);
    }

    void TargetReached()
    {
        ManagerBase<StageManagerUI>.Instance.m_instaDressButtonUI.OnReceiveCamPoint();
        gameObject.SetActive(false);
    }
}
