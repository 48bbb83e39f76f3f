using UnityEngine;

/// <summary>
/// The Insta Dress event's camera bird (prefab Objects/CamBird, pooled by EvtInstaDress): it comes in at the
/// left edge and flies across the screen, turning at the edges, until it is tapped; the tap gives the
/// event its cam points.
/// </summary>
public class CamBird : MonoBehaviour, IFlyingBonusHandler
{
    public bool m_isInScreen;
    public float m_speed = 1f;
    public float m_startY = 2f;

    float m_direction = 1f;

    public void Play()
    {
        gameObject.SetActive(true);
        m_isInScreen = true;
        m_direction = 1f;
        transform.SetPositionXY(MainCameraSystem.MainCamMinPoint.x, m_startY);
    }

    public void OnClick()
    {
        if (!m_isInScreen)
            return;

        m_isInScreen = false;
        gameObject.SetActive(false);

        EventMission eventMission;
        ManagerBase<EventMissionManager>.Instance.GetEventMission(EventMissionManager.EVENT_MISSION_TYPE.EvtInstaDress, out eventMission);
        ((EvtInstaDress)eventMission).OnClickCamBird(transform.position);
    }

    void Update()
    {
        transform.position += Vector3.right * (m_direction * m_speed * Time.deltaTime);
        if (transform.position.x > MainCameraSystem.MainCamMaxPoint.x)
            m_direction = -1f;
        else if (transform.position.x < MainCameraSystem.MainCamMinPoint.x)
            m_direction = 1f;
    }
}
