/*
 * Plays a light-seed burst that flies to a target. When a particle arrives, it plays a sound, adds
 * the stored amount to GuildManager's displayed light seeds, and hides itself.
 */
using UnityEngine;

public class LightSeedObj : MonoBehaviour
{
    public ExplosionParticle m_explosion;

    public int m_amount;

    public void Play(int amount, Transform target)
    {
        m_amount = amount;
        gameObject.SetActive(true);
        m_explosion.SetCallbackOnParticleReached(TargetReached);
        m_explosion.SetTarget(target);
        m_explosion.SetExplosion();
    }

    private void TargetReached(ExplosionParticle particle)
    {
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.CNY_PACKET_OBTAINED);
        ManagerBase<GuildManager>.Instance.AddDisplayLightSeed(m_amount);
        gameObject.SetActive(false);
    }
}
