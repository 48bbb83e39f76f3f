/*
 * Animates a collectible with DOTween: a spawn hop along a random arc while its sprite spins to a
 * random angle, then an endless up-and-down bob. StartSpawnEffect's path calls StartFloat when it
 * completes. MoveTo cancels the bob and tweens to a target, and m_isMoving blocks StartFloat until
 * that move ends. Disabling the object kills the bob tween.
 */
using UnityEngine;
using DG.Tweening;

public class Bean : MonoBehaviour
{
	[SerializeField] Ease m_moveEase;
	[SerializeField] float m_floatMinHeight;
	[SerializeField] float m_floatMaxHeight;
	[SerializeField] float m_floatDuration;
	[SerializeField] tk2dSprite m_sprite;

	[Header("Spawn Animation")]
	[SerializeField] float m_minXPos;
	[SerializeField] float m_maxXpos;

	[SerializeField] float m_minYPos;
	[SerializeField] float m_maxYpos;

	[SerializeField] float m_minJumpPower;
	[SerializeField] float m_maxJumpPower;

	[SerializeField] float m_minJumpDuration;
	[SerializeField] float m_maxJumpDuration;

	[SerializeField] float m_rotateDuration;

	Tweener m_floatTweener;

	bool m_isMoving;

	Transform m_transform;

	void Awake()
	{
		m_transform = transform;
	}

	void OnDisable()
	{
		StopFloat();
	}

	public void StartSpawnEffect()
	{
		Vector3 rot = new Vector3(0f, 0f, Random.Range(0f, 359f));

		float yPos = Random.Range(m_minYPos, m_maxYpos);

		Vector3[] path = new Vector3[2];

		Vector3 endPos = m_transform.position;
		endPos.x += Random.Range(m_minXPos, m_maxXpos);
		endPos.y += yPos;
		path[1] = endPos;

		Vector3 middlePos = m_transform.position;
		// The apex height is the jump power added on top of the landing offset, so the arc peaks
		// above the landing point. For example, start y 0, yPos 1 and power 2 give a middle y of 3
		// and an end y of 1.
		middlePos.y += (Random.Range(m_minJumpPower, m_maxJumpPower) + yPos);			
		middlePos.x = (endPos.x + middlePos.x) / 2f;
		path[0] = middlePos;

		// The Catmull-Rom path begins at the current position and passes through the apex and the
		// landing point.
		m_transform.DOPath(
			path,
			Random.Range(m_minJumpDuration, m_maxJumpDuration), 
			PathType.CatmullRom, 
			PathMode.Full3D, 
			10).
		OnComplete(StartFloat);

		m_sprite.transform.DORotate(rot, m_rotateDuration);
	}

	public void MoveTo(Vector3 pos, float duration, TweenCallback callback)
	{
		m_isMoving = true;
		StopFloat();

		transform.DOMove(pos, duration).
			SetEase(m_moveEase).
			OnComplete(() => {
				// The callback runs while m_isMoving is still true, so a StartFloat called from it
				// returns without floating.
				callback();
				m_isMoving = false;
			});
	}

	public void StartFloat()
	{
		// This skips floating when a spawn path finishes during a MoveTo.
		if(m_isMoving) return;

		// Loops of -1 repeat without end, yoyoing between the current y and a random height above
		// it.
		m_floatTweener = m_transform.DOMoveY(m_transform.position.y + Random.Range(m_floatMinHeight, m_floatMaxHeight), m_floatDuration).
		SetLoops(-1, LoopType.Yoyo);
	}

	public void StopFloat()
	{
		// The null check lets repeated or early calls do nothing.
		if(m_floatTweener != null){
			m_floatTweener.Kill();
			m_floatTweener = null;
		}
	}
}
