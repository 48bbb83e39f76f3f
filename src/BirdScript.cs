/*
 * Moves a bonus creature once across the screen each time it is spawned. Init caches start and end
 * points just outside the camera's horizontal bounds and hides the object. SpawnBird starts a
 * looping sound and the flight coroutine. The bird then disappears either when the flight ends or
 * when a click plays its burst and reports the bird to the bird manager. HideBird is the teardown
 * on both paths: deactivating the object stops the flight and glow coroutines, and DOKill stops
 * the running move tween.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BirdScript : MonoBehaviour, IFlyingBonusHandler
{
    public BirdManager.BIRD_TYPE    m_type;
    public tk2dSpriteAnimator       m_animator;
    public Collider                 m_collider;
    public ParticleSystem           m_birdParticleSystem;
    public ParticleSystem           m_clickParticle;
    public GameObject               m_spriteObjGO;
    public tk2dSprite               m_glowSprite;

    private bool                    m_isAlive;
    private bool                    m_clicked;
    private Vector3                 m_startPos;
    private Vector3                 m_endPos;
    private LoopAudioSource         m_loopAudioSource;

    public bool IsAlive { get { return m_isAlive; } }

    /// <summary>
    /// Must run before SpawnBird, since the flight reads these points. Both sit 0.5 units beyond
    /// the camera edges, so the bird enters and leaves off screen, at y 3.7 and z -360.
    /// </summary>
    public void Init()
    {
        m_startPos.x = MainCameraSystem.MainCamMinPoint.x - 0.5f;
        m_startPos.y = 3.7f;
        m_startPos.z = -360.0f;
        
        m_endPos.x = MainCameraSystem.MainCamMaxPoint.x + 0.5f;
        m_endPos.y = 3.7f;
        m_endPos.z = -360.0f;

        gameObject.SetActive(false);
    }

    public void SpawnBird()
    {
        m_loopAudioSource = ManagerBase<AudioManager>.Instance.PlayLoopSFX(AudioDefination.FAIRY_SPAWN, 0, true);

        gameObject.SetActive(true);
        m_spriteObjGO.SetActive(true);
        transform.position  = m_startPos;
        // Reset so that a bird clicked during an earlier flight can be clicked again.
        m_clicked = false;
        StartFlying();
    }

    public void HideBird()
    {
        if (m_loopAudioSource != null)
        {
            ManagerBase<AudioManager>.Instance.ReturnAudioObject(m_loopAudioSource, true);
            m_loopAudioSource = null;
        }
        m_birdParticleSystem.Stop();
        m_isAlive = false;
        transform.DOKill();
        gameObject.SetActive(false);
    }

    public void OnClick()
    {
        // Blocks a second click while the burst plays. OnClickRoutine sets the flag before its
        // first yield, and a coroutine runs synchronously up to that point, so the flag is already
        // true when this method returns.
        if (m_clicked)
            return;
        StartCoroutine(OnClickRoutine());
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.FAIRY_PICKUP, 0);
        ManagerBase<BirdManager>.Instance.OnClickBird(this);
    }

    private IEnumerator OnClickRoutine()
    {
        m_clicked = true;
        m_clickParticle.Play();
        m_spriteObjGO.SetActive(false);
        // The object stays active until the click particle has finished. HideBird then releases
        // the sound and deactivates the object.
        while (m_clickParticle.IsAlive())
        {
            yield return null;
        }
        HideBird();
    }

    private void StartFlying()
    {
        m_isAlive = true;
        m_birdParticleSystem.Play();
        StartCoroutine(FlyingRoutine());
    }

    /// <summary>
    /// Three chained DOMoveX legs, each awaited through its OnComplete flag: 1.8 s to 1.35 units
    /// inside the start point, 22 s across to 1.35 units before the end point, then 1.8 s off
    /// screen. That is 25.6 s in all before HideBird.
    /// </summary>
    private IEnumerator FlyingRoutine()
    {
        float offset = 1.35f;
        float startPoint = m_startPos.x + offset;
        float endPoint = m_endPos.x - offset;
        transform.position = m_startPos;
        
        StartCoroutine(PlayGlowingAnimation());

        bool legFinished = false;
        transform.DOMoveX(startPoint, 1.8f).OnComplete(() => 
        {
            legFinished = true;
        });

        while (!legFinished)
        {
            yield return null;
        }

        legFinished = false;
        transform.DOMoveX(endPoint, 22.0f).OnComplete(() => 
        {
            legFinished = true;
        });

        while (!legFinished)
        {
            yield return null;
        }

        legFinished = false;
        transform.DOMoveX(m_endPos.x, 1.8f).OnComplete(() => 
        {
            legFinished = true;
        });

        while (!legFinished)
        {
            yield return null;
        }

        HideBird();
    }

    private IEnumerator PlayGlowingAnimation()
    {
        m_glowSprite.SetAlpha(1.0f);
        float currAlpha = 0.5f;
        bool fadeOut = true;
        // Runs until the object is deactivated. Alpha moves 0.5 per second between 0.2 and 0.8, so
        // each fade direction takes about 1.2 s.
        while (true)
        {
            float delta = (Time.deltaTime * 0.5f)/1.0f;
            if (fadeOut)
            {
                currAlpha -= delta;
                if (currAlpha < 0.2f)
                {
                    currAlpha = 0.2f;
                    fadeOut = false;
                }
            }
            else
            {
                currAlpha += delta;
                if (currAlpha > 0.8f)
                {
                    currAlpha = 0.8f;
                    fadeOut = true;
                }
            }
            m_glowSprite.SetAlpha(currAlpha);
            yield return null;
        }
    }
}
