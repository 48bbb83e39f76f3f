/*
 * Plays a one-shot flight that delivers a currency reward. InitDiamondAngel builds a five-point
 * path, starts the fly animation and sound, and launches two coroutines. FlyDiamondAngelRoutine
 * moves the skeleton along the path and, partway through, starts DropDiamondRoutine, which lets
 * the diamond fall from the bone, explodes it and passes the stored amount to the currency
 * manager. CheckForActivity waits until the flight has ended and the diamond has been given, then
 * waits for the explosion particle, and only then deactivates the object and returns the looping
 * sound.
 */
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class DiamondAngel : MonoBehaviour
{
    public SkeletonAnimation diamondAngelSkeleton;
    public ParticleSystem explosionParticle;
    [SerializeField] [Header("Offsets")] private Vector3 _diamondLocalPos;


    [SerializeField] private float _yStartPos;
    [SerializeField] private float _yEndPos;

    [Header("Transforms")]
    public Transform diamondBone;

    public Transform diamondTransform;
    [SpineAnimation] [Header("Spine Animation String")] public string flyAnimation;

    [SpineAnimation] public string dropDiamondAnimation;

    [SerializeField] [Header("Settings")] private float _diamondFallSpeed;
    [SerializeField] private float       _diamondExplodeYPos;
    [SerializeField] private Ease                    _flightEase;
    [SerializeField] private float                   _angelFlightDuration = 2f;
    private                  Spine.AnimationState    _diamondAngelAnimState;

    private int      _diamondCount;
    private bool     _outOfScreen = true;
    /// <summary>
    /// Both flags start true and InitDiamondAngel clears them. CheckForActivity finishes only after
    /// each has been set true again.
    /// </summary>
    private bool     _gaveDiamond = true;
    private Vector3[] _pathPoints = new Vector3[5];
    private LoopAudioSource m_loopAudioSource;

    public void InitDiamondAngel(int amount)
    {
        GeneratePoints();
        gameObject.SetActive(true);

        if (_diamondAngelAnimState == null)
        {
            _diamondAngelAnimState = diamondAngelSkeleton.state;
        }

        _diamondAngelAnimState.ClearTracks();
        _diamondAngelAnimState.AddAnimation(0, flyAnimation, true, 0f);

        _diamondCount = amount;
        diamondTransform.gameObject.SetActive(true);

        // The skeleton is placed on the first path point so the path tween starts without a jump.
        diamondAngelSkeleton.transform.localPosition = _pathPoints[0];

        _outOfScreen = false;
        _gaveDiamond = false;
        StartCoroutine(CheckForActivity());
        FlyDiamondAngelIn();
        m_loopAudioSource = ManagerBase<AudioManager>.Instance.PlayLoopSFX(AudioDefination.DIAMOND_ANGEL_FLYIN, 0, true);
    }

    public void FlyDiamondAngelIn()
    {
        // Parenting the diamond to the bone makes it follow the animation until it is dropped.
        diamondTransform.SetParent(diamondBone);
        diamondTransform.localPosition = _diamondLocalPos;
        StartCoroutine(FlyDiamondAngelRoutine());
    }

    private IEnumerator FlyDiamondAngelRoutine()
    {
        diamondAngelSkeleton.transform.DOLocalPath(_pathPoints, _angelFlightDuration, PathType.CatmullRom)
            .SetEase(_flightEase).OnComplete(() =>
            {
                _outOfScreen = true;
            });

        // The drop starts between 40% and about 67% of the flight. With the default 2 s duration
        // that is between 0.8 and 1.33 s.
        yield return new WaitForSeconds(_angelFlightDuration / Random.Range(1.5f, 2.5f));

        StartCoroutine(DropDiamondRoutine());
        // Queued on track 1, so the drop animation plays over the looping fly animation on track
        // 0.
        _diamondAngelAnimState.AddAnimation(1, dropDiamondAnimation, false, 0);
        yield return null;
    }

    private IEnumerator DropDiamondRoutine()
    {
        // Re-parenting to the angel's root detaches the diamond from the moving bone so it falls
        // on its own.
        diamondTransform.SetParent(transform);

        Vector3 velocity = Vector3.zero;
        while (diamondTransform.position.y > _diamondExplodeYPos)
        {
            // Each frame the velocity grows by _diamondFallSpeed times the frame time, and the
            // whole velocity is added to the position. The fall therefore accelerates until the
            // world y reaches _diamondExplodeYPos.
            velocity += Vector3.down * Time.deltaTime * _diamondFallSpeed;

            diamondTransform.position += velocity;
            yield return null;
        }

        explosionParticle.transform.position = diamondTransform.position;
        explosionParticle.Play();
        
        diamondTransform.gameObject.SetActive(false);

        // Integer Random.Range excludes its upper bound, so 5 to 9 particles carry _diamondCount
        // toward the gem panel icon.
        ManagerBase<CurrencyManager>.Instance.CreateAngelPearlParticle(Random.Range(5,10),
            _diamondCount, diamondTransform.position.OffsetFromCamera(10f),
            ManagerBase<StageManagerUI>.Instance.m_menuUI.m_gemPanel.m_icon.transform, true);

        // The diamond goes back under the bone at unit scale, so the next InitDiamondAngel finds
        // it in place.
        diamondTransform.SetParent(diamondBone);
        diamondTransform.localScale = Vector3.one;

        _gaveDiamond = true;
    }

    private IEnumerator CheckForActivity()
    {
        while (!_gaveDiamond || !_outOfScreen)
        {
            yield return null;
        }

        while (explosionParticle.IsAlive())
        {
            yield return null;
        }

        gameObject.SetActive(false);
        if (m_loopAudioSource != null)
        {
            ManagerBase<AudioManager>.Instance.ReturnAudioObject(m_loopAudioSource, true);
            m_loopAudioSource = null;
        }
    }

    /// <summary>
    /// Builds the path in local space from right to left: (5, _yEndPos), (3, _yStartPos), (0,
    /// _yEndPos), (-3, _yStartPos), (-5, _yEndPos). The Catmull-Rom path turns these points into a
    /// smooth wave.
    /// </summary>
    private void GeneratePoints()
    {
        Vector3 startPoint = Vector3.zero;
        startPoint.x = 5.0f;
        startPoint.y = _yEndPos;
        
        Vector3 endPoint = Vector3.zero;
        endPoint.x = -5.0f;
        endPoint.y =_yEndPos;
        
        Vector3 midPoint = Vector3.zero;
        midPoint.x = 0f;
        midPoint.y = _yEndPos;
        
        Vector3 offsetRight = Vector3.zero;
        offsetRight.x = 3.0f;
        offsetRight.y = _yStartPos;

        Vector3 offsetLeft = Vector3.zero;
        offsetLeft.x = -3f;
        offsetLeft.y = _yStartPos;

        _pathPoints[0] = startPoint;
        _pathPoints[1] = offsetRight;
        _pathPoints[2] = midPoint;
        _pathPoints[3] = offsetLeft;
        _pathPoints[4] = endPoint;
    }
}
