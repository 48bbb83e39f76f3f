/*
 * Manages a normal and an upgraded queen hive and keeps one of them as the current queen. Init
 * must run first: it caches each hive's setup, then picks the current hive from the purchase flag
 * and deactivates the other. DisplayQueen then starts that hive's entry. FadeBetweenQueens
 * switches to the upgraded hive, moves any extra particle onto it, and runs two alpha tweens of
 * equal length that cross-fade the hives before the normal one is deactivated.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class QueenContainer : MonoBehaviour
{
	public QueenHive currentQueenHive;
	public QueenHive upgradedQueen;
	public QueenHive normalQueen;
	public ParticleSystem m_transformParticle;

    /// <summary>
    /// Shared by both tweens, so the fade-out and fade-in start and end together.
    /// </summary>
    float _fadeDuration = 2.5f;

	public void Init()
    {  
        upgradedQueen.SetUpQueen();
        normalQueen.SetUpQueen();
        
        if (CreatureManager.Instance.PurchasedLumiCrownLantern)
        {
            currentQueenHive = upgradedQueen;
            upgradedQueen.gameObject.SetActive(true);
            normalQueen.gameObject.SetActive(false);
        }
        else
        {
            currentQueenHive = normalQueen;
            normalQueen.gameObject.SetActive(true);
            upgradedQueen.gameObject.SetActive(false);
        }

		transform.SetPositionZ(-330f);
    }  

    public void DisplayQueen()
    {
        currentQueenHive.Init();
    }
    
    public void FadeBetweenQueens()
    {
        currentQueenHive = upgradedQueen;
        // Skips DisplayQueen's slide-in, and must come before AttachNewParticle below, because
        // that call returns early until OnCompleteEnter has set the hive's spawn flag.
        currentQueenHive.OnCompleteEnter();
        
        upgradedQueen.gameObject.SetActive(true);

        m_transformParticle.Play();

        // The extra particle is moved to the upgraded queen's bone so it is not lost when the
        // normal queen is deactivated.
        if (normalQueen.extraParticle != null)
        {
            upgradedQueen.AttachNewParticle(normalQueen.extraParticle);
            normalQueen.extraParticle = null;
        }

		AudioManager.Instance.PlaySFX(AudioDefination.QUEEN_SWAP);

        // Each coroutine yields once after starting its tween; DOTween runs the fades on its own
        // from there.
        StartCoroutine(FadeOutNormalQueens());
        StartCoroutine(FadeInUpgradedQueen());
    }

    IEnumerator FadeOutNormalQueens()
    {
        normalQueen.m_originalParticle.GetComponent<ParticleSystem>().Stop();

        // Forces full opacity so the fade always starts from 1.
        normalQueen.SpineSkinAlpha = 1f;

        DOTween.To(() => normalQueen.SpineSkinAlpha, x => normalQueen.SpineSkinAlpha = x, 0f, _fadeDuration).OnComplete(() =>
        {
            normalQueen.gameObject.SetActive(false);
        });

        yield return null;
    }
    IEnumerator FadeInUpgradedQueen()
    {
        upgradedQueen.SpineSkinAlpha = 0f;

        DOTween.To(() => upgradedQueen.SpineSkinAlpha, x => upgradedQueen.SpineSkinAlpha = x, 1f, _fadeDuration).OnComplete(() =>
        {
            // The transform particle plays only for as long as the upgraded queen takes to fade
            // in.
            m_transformParticle.Stop();
        });;

        yield return null;
    }
}
