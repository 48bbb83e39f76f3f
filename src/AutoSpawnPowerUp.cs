using UnityEngine;

/// <summary>
/// The auto spawn power-up's rain of creatures; while the stage moves to the next area the rain is
/// carried along with the scrolling background, then set back in place.
/// </summary>
public class AutoSpawnPowerUp : MonoBehaviour
{
    public bool m_isMoving;
    Vector3 m_restPosition;

    public void MoveRain()
    {
        m_restPosition = transform.localPosition;
        m_isMoving = true;
    }

    public void StopRainMove()
    {
        if (!m_isMoving)
            return;
        m_isMoving = false;
        transform.localPosition = m_restPosition;
    }

    void Update()
    {
        if (m_isMoving)
            transform.Translate(Vector3.left * ManagerBase<StageManager>.Instance.m_transitionSpd * Time.deltaTime);
    }
}
