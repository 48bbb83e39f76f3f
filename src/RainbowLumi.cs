/*
 * A tappable lumi in a live-ops mini game that flies along DOTween paths, flips its sprite to face
 * its heading, and pays out gold with a trail of coin particles. Awake makes it unclickable, hides
 * the aura and sets the Normal type. Setup must supply the mini game before a click is handled,
 * since OnClickLumi forwards to it. The duration stored by MoveTo is what DropGold later uses to
 * spread the coin trail over the flight.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class RainbowLumi : MonoBehaviour
{
	/// <summary>
	/// Facing direction; it also picks which tap particle plays.
	/// </summary>
	public enum STATE
	{
		Left,
		Right,
	}

	public enum LUMI_TYPE
	{
		Normal,
		Bonus,
	}

	[Header("Reference")]
	[SerializeField] private Collider m_collider;
	[SerializeField] private tk2dSprite m_sprite;
	[SerializeField] ParticleSystem m_glowParticle;
	[SerializeField] ParticleSystem m_bonusParticle;
	[SerializeField] ParticleSystem m_leftTapParticle;
	[SerializeField] ParticleSystem m_rightTapParticle;
	[SerializeField] GameObject m_auraGO;

	[Header("Setting")]
	[SerializeField] float m_rotateDegree;
	[SerializeField] BigNumber m_lootAmount;
	[Header("Gold settings")]
	[SerializeField] int m_dropTimes = 4;
	

	private LiveOpsMiniGame m_miniGame;
	/// <summary>
	/// Reused by every curved move and read by OnWaypointChange to face the final point.
	/// </summary>
	private Vector3[] m_path = new Vector3[3];

	private bool m_isClickable;
	public bool IsClickable
	{
		get
		{
			return m_isClickable;
		}
	}

	private Tweener m_tweener;

	private STATE m_currentState;
	/// <summary>
	/// Duration of the last MoveTo, used to time the gold trail.
	/// </summary>
	private float m_moveDuration;

	void Awake()
	{
		m_collider.enabled = false;
		m_isClickable = false;
		ToggleAura(false);

		SetType(LUMI_TYPE.Normal);
	}

	public void Setup(LiveOpsMiniGame miniGame)
	{
		m_miniGame = miniGame;
	}

	public void SetClickable(bool isClickable)
	{
		m_isClickable = isClickable;
		m_collider.enabled = isClickable;
	}

	public void SetType(LUMI_TYPE type)
	{
		m_glowParticle.gameObject.SetActive(type == LUMI_TYPE.Normal);
		m_bonusParticle.gameObject.SetActive(type == LUMI_TYPE.Bonus);

		switch (type)
		{
			case LUMI_TYPE.Normal:
				m_glowParticle.Play();
				break;
			case LUMI_TYPE.Bonus:
				m_bonusParticle.Play();
				break;
		}
	}

	/// <summary>
	/// Stops any running tween first. A curved move goes through a midpoint halfway along at the
	/// current z, offset up or down at random by 0.3–0.5: from (0,0) to (2,0) the midpoint is (1,
	/// ±0.3..0.5). The lumi faces the midpoint, then the target once waypoint 1 is reached. A
	/// straight move uses a two-point path.
	/// </summary>
	public void MoveTo(Vector3 targetPos, float duration, Ease ease = Ease.Linear, bool isCurveMovement = false, TweenCallback callback = null)
	{
		m_moveDuration = duration;

		StopMove();

		if(isCurveMovement)
		{
			Vector3 midPoint = (targetPos + transform.position) / 2f;
			midPoint.z = transform.position.z;

			int dirMult = (Random.Range(0, 2) == 0 ? 1 : -1);
			midPoint.y += Random.Range (0.3f, 0.5f) * dirMult;

			m_path[0] = transform.position;
			m_path[1] = midPoint;
			m_path[2] = targetPos;

			FaceTo(midPoint);
			m_tweener = transform.DOPath(m_path, duration, PathType.CatmullRom, PathMode.Sideways2D)
			                     .SetEase(ease).OnWaypointChange (OnWaypointChange);
		}
		else
		{
			Vector3[] path = new Vector3[2] { transform.position, targetPos };

			FaceTo(targetPos);
			m_tweener = transform.DOPath(path, duration, PathType.CatmullRom, PathMode.Sideways2D)
			                     .SetEase(ease);
		}

		if(callback != null)
			m_tweener.OnComplete(callback);
	}

	public void ToggleAura(bool enable)
	{
		m_auraGO.SetActive(enable);
	}

	void OnWaypointChange(int index)
	{
		if(index == 1)
			FaceTo(m_path[2]);
	}

	/// <summary>
	/// Only an unfinished tween is killed and cleared; a completed one stays referenced.
	/// </summary>
	public void StopMove()
	{
		if(m_tweener != null && !m_tweener.IsComplete())
		{
			m_tweener.Kill();
			m_tweener = null;
		}
	}

	public void OnClickLumi()
	{
		if (m_isClickable)
		{
			m_miniGame.ClickLumi();
			PlayTapEffect();
		}
	}

	public void DropGold(BigNumber goldLoot)
	{
		m_lootAmount = goldLoot;
		
		// Gold is credited in full right away; the trail below only shows the coin particles.
		ManagerBase<PlayerManager>.Instance.AddGold(m_lootAmount);
		
		StartCoroutine(DropGoldTrailRoutine(m_moveDuration));
	}

	void FaceTo(Vector3 pos)
	{
		STATE state = GetFaceDirection(pos);
		// m_currentState starts as Left, so the sprite is touched only when the direction differs
		// from the last one.
		if(m_currentState != state)
		{
			m_currentState = state;
			switch(state)
			{
				case STATE.Left:
				{
					m_sprite.transform.localScale = Vector3.one;
					m_sprite.transform.rotation = Quaternion.Euler(0, 0, m_rotateDegree);
					break;
				}
				case STATE.Right:
				{
					m_sprite.transform.localScale = new Vector3(-1, 1, 1);
					m_sprite.transform.rotation = Quaternion.Euler(0, 0, m_rotateDegree * -1);
					break;
				}
			}
		}
	}

	void PlayTapEffect()
	{
		switch(m_currentState)
		{
			case STATE.Left:
				m_leftTapParticle.Play();
				break;
			case STATE.Right:
				m_rightTapParticle.Play();
				break;
		}
	}

	STATE GetFaceDirection(Vector3 pos)
	{
		STATE state;

		// Equal x counts as Right.
		if(pos.x < transform.position.x)
			state = STATE.Left;
		else
			state = STATE.Right;

		return state;
	}

	/// <summary>
	/// The trail covers 75% of the move time, with the interval fixed from the full m_dropTimes.
	/// For duration 2 and 4 drops that is 1.5 s, or 0.375 s per drop. Loot below the drop count
	/// lowers the count: loot 2 gives two drops of 1, which end early.
	/// </summary>
	IEnumerator DropGoldTrailRoutine(float time)
	{
		int dropTimes = m_dropTimes;
		
		time *= 0.75f;
		float dropInterval = time / dropTimes;

		if(m_lootAmount < dropTimes)
			dropTimes = m_lootAmount.ToInt32();

		BigNumber amountPerDrop = m_lootAmount / dropTimes;
		amountPerDrop = BigNumber.Round(amountPerDrop);

		// The rounding leftover goes into the last drop, so the drops sum to the loot amount; loot
		// 12 over 4 drops gives 3 each and no remainder.
		BigNumber remainderBigNumber = m_lootAmount - (amountPerDrop * dropTimes);
		remainderBigNumber = BigNumber.Round(remainderBigNumber);

		for(int i = 0; i < dropTimes; i++)
		{
			if(i == dropTimes-1)
			{
				// add remainder to last drop
				amountPerDrop += remainderBigNumber;
			}

			CurrencyManager.Instance.CreateFeyCoinParticles(amountPerDrop, 1, transform.position, StageManagerUI.Instance.m_currencyUI.m_currencyIcon);

			yield return new WaitForSeconds(dropInterval);
		}
	}
}
