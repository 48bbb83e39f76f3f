/*
 * Plays a pooled firework burst with a sound, then puts the object back in the pool once the
 * particle system is no longer alive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RioFireworkParticle : MonoBehaviour
{
    public ParticleSystem m_fireworkParticle;

    private bool m_isPlaying;

    /// <summary>
    /// True when the object is inactive and free for reuse; setting it toggles the GameObject.
    /// </summary>
    public bool Pool
    {
        get
        {
            return !gameObject.activeSelf;
        }
        set
        {
            gameObject.SetActive(!value);
        }
    }

    public void Play()
    {
        // Ignored while a burst is running. StartCoroutine needs an active object, so set Pool to
        // false before calling Play.
        if (!m_isPlaying)
        {
            m_fireworkParticle.Play();
            m_isPlaying = true;
            ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.CNY_ROCKET_BURST);

            StartCoroutine(CheckParticleAlive());
        }
    }

    private IEnumerator CheckParticleAlive()
    {
        // Polls once per frame until all particles are gone.
        while (m_fireworkParticle.IsAlive())
        {
            yield return null;
        }

        Pool = true;
        m_isPlaying = false;
        yield break;
    }
}
