/*
 * Animates a clickable bonus bird for the Thanksgiving star event that spins as it flies. Init
 * caches the camera bounds. Play places the bird just left of the screen moving right, and Update
 * spins it and moves it along a wavy path, turning at the screen edges once it has entered. A
 * click plays a pickup sound and hides the sprite, which also halts Update. It then reports the
 * position to the event and despawns the bird when the click particle ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThanksGivingBird : MonoBehaviour, IFlyingBonusHandler
{
	public bool m_isInScreen;
    public tk2dSprite m_sprite;
    public ParticleSystem m_clickedParticle;

    private EvtThanksGivingCollectStar m_eventMission;
    private bool m_clicked;
    private bool m_entered;
    private Vector3 m_maxBoundPos;
    private Vector3 m_minBoundPos;
    private Vector3 m_dir;
    private float m_sinAngle;

    public float m_speed = 1f;
    public float m_rotationSpeed = 10f;
    public float m_minVerticalIntensity = 30f;
    public float m_maxVerticalIntersity = 100f;
    public float m_startY = 2f;

    public float Direction
    {
        get
        {
            return m_dir.x;
        }
        set
        {
            if (value > 0)
            {
                m_dir.x = 1f;
                m_sprite.FlipX = false;
            }
            else
            {
                m_dir.x = -1f;
                m_sprite.FlipX = true;
            }
        }
    }

    public void Init(EvtThanksGivingCollectStar evtMission)
    {
        m_eventMission = evtMission;
        gameObject.SetActive(false);
        // The bounds are read only here, so later camera changes do not move the turning edges.
        m_maxBoundPos = MainCameraSystem.MainCamMaxPoint;
        m_minBoundPos = MainCameraSystem.MainCamMinPoint;
    }

    private void ResetDirection()
    {
        m_dir = Vector3.zero;
    }

    public void Play()
    {
        gameObject.SetActive(true);
        m_sprite.gameObject.SetActive(true);
        StartCoroutine(PlayBirdSound());
        // Clears the vertical part left from the last flight before the horizontal direction is
        // set.
        ResetDirection();
        m_isInScreen = true;
        m_clicked = false;
        m_entered = false;
        Direction = 1f;
        // Starts one unit left of the visible area.
        transform.SetPositionXY(m_minBoundPos.x - 1f, m_startY);
    }

    private IEnumerator PlayBirdSound()
    {
        // Four chirps, at 0, 0.3, 0.45 and 0.55 s.
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.RUNES_DISENCHANT);
        yield return new WaitForSeconds(0.3f);
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.RUNES_DISENCHANT);
        yield return new WaitForSeconds(0.15f);
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.RUNES_DISENCHANT);
        yield return new WaitForSeconds(0.1f);
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.RUNES_DISENCHANT);
    }

    private void Despawn()
    {
        gameObject.SetActive(false);
        m_isInScreen = false;
    }

    public void OnClick()
    {
        // Ignores further clicks until the next Play clears the flag.
        if (m_clicked)
            return;

        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.FAIRY_PICKUP);
        StartCoroutine(OnClickRoutine());
    }

    private IEnumerator OnClickRoutine()
    {
        m_clicked = true;
        m_clickedParticle.Play();
        // Hiding the sprite stops Update's spin and movement while the particle finishes.
        m_sprite.gameObject.SetActive(false);

        m_eventMission.OnClickBird(m_sprite.transform.position);
        while (m_clickedParticle.IsAlive())
        {
            yield return null;
        }

        Despawn();
    }

    private void Update()
    {
        if (!m_sprite.gameObject.activeSelf)
            return;

        // The phase grows at a fresh random rate each frame, between the two intensities in
        // degrees per second, and wraps above 360; Play does not reset it.
        m_sinAngle += Time.deltaTime * Random.Range(m_minVerticalIntensity, m_maxVerticalIntersity);
        if (m_sinAngle > 360)
            m_sinAngle -= 360;

        float radian = Mathf.Deg2Rad * m_sinAngle;
        m_dir.y = Mathf.Sin(radian);

        // Spins the whole object by m_rotationSpeed degrees per second about z; the move below is
        // in world space, so the spin does not bend the path.
        transform.eulerAngles += Vector3.forward * m_rotationSpeed * Time.deltaTime;

        // Normalizing keeps the speed constant: dir (1, 1) becomes (0.707, 0.707).
        transform.position += m_dir.normalized * m_speed * Time.deltaTime;
        // Edge turning begins only after the bird first crosses the left bound; after that it
        // bounces between the two bounds.
        if (!m_entered)
        {
            if (transform.position.x > m_minBoundPos.x)
            {
                m_entered = true;
            }
        }
        else if (transform.position.x > m_maxBoundPos.x)
        {
            Direction = -1f;
        }
        else if (transform.position.x < m_minBoundPos.x)
        {
            Direction = 1f;
        }
    }
}
