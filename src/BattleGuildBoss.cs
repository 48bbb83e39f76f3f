/*
 * Drives the guild boss's Spine visuals: a state-to-animation switch, a random hit point for
 * incoming rays, and a critical-hit effect that shakes the boss camera while flickering the boss
 * material. The hurt animation returns to idle through its completion callback. The flicker writes
 * to the renderer's shared material, which Awake caches.
 */
using DG.Tweening;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleGuildBoss : MonoBehaviour
{
    public enum ANIMATION_STATE
    {
        None,
        Idle,
        Hurt,
        Resurface
    }


    public SkeletonAnimation m_spine;
    public MeshRenderer m_meshRenderer;
    public Transform[] m_bossHitPositions;
    public float m_bossHitRadiusPoint = 1f;

    private ANIMATION_STATE m_currAnimState;
    private ANIMATION_STATE m_prevAnimState;
    private Material m_materialSetting;

    private void Awake()
    {
        // sharedMaterial is the asset material, so the _FillPhase writes below reach every
        // renderer that uses it, not an instance copy.
        m_materialSetting = m_meshRenderer.sharedMaterial;
    }

    public float Alpha
    {
        get
        {
            return m_spine.Skeleton.A;
        }
        set
        {
            m_spine.Skeleton.A = value;
        }
    }

    public Vector3 BossRandomHitPos
    {
        get
        {
            // Picks one hit transform uniformly; the array must be non-empty or the indexing
            // throws.
            Transform hitPoint = m_bossHitPositions[UnityEngine.Random.Range(0, m_bossHitPositions.Length)];

            // Each axis draws its own integer angle, which Mathf.Cos and Mathf.Sin read as
            // radians, so x and y each shift by at most m_bossHitRadiusPoint; with radius 1 the
            // point stays inside a 2 by 2 square around the hit transform.
            float xRand = hitPoint.position.x + Mathf.Cos(UnityEngine.Random.Range(0, 360)) * m_bossHitRadiusPoint;
            float yRand = hitPoint.position.y + Mathf.Sin(UnityEngine.Random.Range(0, 360)) * m_bossHitRadiusPoint;

            return new Vector3(xRand, yRand, hitPoint.position.z - 10f);
        }
    }

    public void SetAnimation(ANIMATION_STATE state, bool loop)
    {
        // Repeating the current state does nothing, so a second Hurt during the hit clip neither
        // restarts it nor adds another completion handler; both fields start at None, so a first
        // request for None is ignored too.
        if (m_prevAnimState == state)
            return;

        m_currAnimState = state;
        m_prevAnimState = m_currAnimState;
        switch (state)
        {
            case ANIMATION_STATE.Idle:
                m_spine.state.SetAnimation(0, "idle", loop);
                break;
            case ANIMATION_STATE.Hurt:
                // When the hit clip completes, OnCompleteHitAnimation switches back to looping
                // idle.
                m_spine.state.SetAnimation(0, "hit", loop).Complete += OnCompleteHitAnimation;
                break;
            case ANIMATION_STATE.Resurface:
                m_spine.state.SetAnimation(0, "resurface", loop);
                break;
            default:
                m_spine.state.SetEmptyAnimation(0, 0);
                break;
        }
    }

    private void OnCompleteHitAnimation(Spine.TrackEntry entry)
    {
        SetAnimation(ANIMATION_STATE.Idle, true);
    }

    public void PlayBossCriticalHurt()
    {
        StartCoroutine(PlayBossCriticalHurtRoutine());
    }

    private IEnumerator PlayBossCriticalHurtRoutine()
    {
        Transform guildCamera = MainCameraSystem.GuildBossCamera.transform;
        guildCamera.DOShakePosition(1.5f, 0.5f, 60, 360, false);

        m_materialSetting.SetFloat("_FillPhase", 0f);
        // Twenty cycles of 0.025 s at 0 and 0.025 s at 0.3 give about one second of flicker,
        // shorter than the 1.5 s camera shake.
        for (int i = 0; i < 20; i++)
        {
            m_materialSetting.SetFloat("_FillPhase", 0f);
            yield return new WaitForSeconds(0.025f);
            m_materialSetting.SetFloat("_FillPhase", 0.3f);
            yield return new WaitForSeconds(0.025f);
        }

        // Ends at zero so the material is not left tinted.
        m_materialSetting.SetFloat("_FillPhase", 0f);
    }
}
