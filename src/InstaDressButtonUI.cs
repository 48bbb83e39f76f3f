/*
 * A button that opens the event's main pop-up. It can play a glow-particle intro and then pulses
 * its glow sprite in a loop. ShowWithGlow only takes effect on the next SetActive(true); with it
 * set, the button sprite stays hidden until the particle stops emitting. OnReceiveCamPoint plays a
 * scale punch and ignores calls while one is running.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class InstaDressButtonUI : ButtonBase
{
	public tk2dBaseSprite m_buttonSprite;
	public tk2dBaseSprite m_glowSprite;
	public ParticleSystem m_glowParticle;

	private Tween m_punchShakeTween;
	private bool m_showWithGlow;

	public override void Init()
	{
		base.Init();

		gameObject.SetActive(false);
	}

	public void ShowWithGlow(bool flag)
	{
		m_showWithGlow = flag;
	}

	public void SetActive(bool flag)
	{
		gameObject.SetActive(flag);

		if (flag == true)
		{
			if (m_showWithGlow == true)
			{
				m_buttonSprite.gameObject.SetActive(false);
				StartCoroutine(PlayGlowParticle());
			}
			else
			{
				m_buttonSprite.gameObject.SetActive(true);
			}
			// Started on every SetActive(true); the endless loop ends when the object is
			// deactivated, because Unity stops coroutines on inactive objects.
			StartCoroutine(PlayGlowingAnimation());
		}
	}

	public void OnClick()
	{
		ManagerBase<StageManagerUI>.Instance.DisplayInstaDressUI(StageManagerUI.POP_STYLE.Stack);
	}

	public void OnReceiveCamPoint()
	{
		// The tween reference doubles as a busy flag, cleared in OnComplete, so overlapping
		// punches don't stack scale.
		if (m_punchShakeTween == null)
		{
			Vector3 punch = new Vector3(1.05f, 1.05f, 1f);
			m_punchShakeTween = transform.DOPunchScale(punch, 0.3f, 3, 1f).OnComplete(delegate
			{
				m_punchShakeTween = null;
			});
		}
	}

	private IEnumerator PlayGlowParticle()
	{
		m_glowParticle.Play();
		while (true)
		{
			if (m_glowParticle.isEmitting == false)
			{
				break;
			}
			yield return null;
		}

		m_buttonSprite.gameObject.SetActive(true);
		yield break;
	}

	private IEnumerator PlayGlowingAnimation()
	{
		m_glowSprite.SetAlpha(1f);

		float currAlpha = 1f;
		bool fadeOut = true;

		while (true)
		{
			// Alpha changes by 0.5 per second between 1 and 0.5, so each fade direction takes one
			// second and a full pulse two.
			float value = Time.deltaTime * (0.5f / 1.0f);
			if (fadeOut == true)
			{
				currAlpha -= value;

				if (currAlpha < 0.5f)
				{
					currAlpha = 0.5f;
					fadeOut = false;
				}
			}
			else
			{
				currAlpha += value;

				if (currAlpha > 1f)
				{
					currAlpha = 1f;
					fadeOut = true;
				}
			}

			m_glowSprite.SetAlpha(currAlpha);
			
			yield return null;
		}
	}

}
