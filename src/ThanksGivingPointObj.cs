/*
 * Plays a point burst that flies to the Thanksgiving button and, when a particle arrives, credits
 * a point there and hides itself. While the object is active, Update spins the sprite by
 * m_rotSpeed degrees per second, lowering its z angle.
 */
using UnityEngine;

public class ThanksGivingPointObj : MonoBehaviour
{
    public ExplosionParticle m_explosion;
    public Transform m_spriteTrans;

    public float m_rotSpeed = 2f;

    public void Play()
    {
        gameObject.SetActive(true);
        m_explosion.SetCallbackOnParticleReached(TargetReached);
        m_explosion.SetTarget(ManagerBase<StageManagerUI>.Instance.m_thanksGivingButtonUI.transform);
        m_explosion.SetExplosion();
    }

    private void TargetReached(ExplosionParticle particle)
    {
        // Runs once a particle reaches the button.
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.CNY_PACKET_OBTAINED);
        ManagerBase<StageManagerUI>.Instance.m_thanksGivingButtonUI.OnReceivePoint();
        gameObject.SetActive(false);
    }

    private void Update()
    {
        m_spriteTrans.eulerAngles += Vector3.back * m_rotSpeed * Time.deltaTime;
    }
}
