using DG.Tweening;
using UnityEngine;

/// <summary>
/// The token hunt's button: the charge of the mini-game in percent, the player's tokens and rank icon,
/// a ring that turns while Lumi is out, and the reminder while a reward waits; a click claims it.
/// </summary>
public class LiveOpsButtonUI : ButtonBase
{
    public tk2dTextMesh m_progressTxt;
    public tk2dTextMesh m_tokenTxt;
    public tk2dSprite m_rankIcon;
    public Transform m_rotateTrans;
    public ParticleSystem m_rankUpParticle;
    public ReminderUIScript m_reminder;
    public float m_rotateSpeed = 180f;

    private bool m_isRotating;
    private Tween m_punchTween;

    public override void Init()
    {
        base.Init();
        gameObject.SetActive(false);
    }

    public void SetActive(bool display, bool animate)
    {
        if (display && !gameObject.activeSelf)
            transform.position = ManagerBase<StageManagerUI>.Instance.m_leftPanel.GetNextEmergePosition(gameObject);
        gameObject.SetActive(display);
        if (!display)
            return;

        LiveOpsTokenHunt tokenHunt = ManagerBase<LiveOpsTokenHunt>.Instance;
        m_tokenTxt.text = tokenHunt.MyMember.m_token.ToString();
        m_rankIcon.SetSprite(tokenHunt.MyMember.RankSpriteName);
        if (animate)
        {
            transform.localScale = Vector3.zero;
            transform.DOScale(Vector3.one, 0.3f);
        }
    }

    public void ActivateReminder(bool active)
    {
        if (active)
            m_reminder.ActivateReminder();
        else
            m_reminder.DeactivateReminder();
    }

    public void SetRankUpIcon(string spriteName)
    {
        m_rankIcon.SetSprite(spriteName);
    }

    public void PlayRankUpEffect()
    {
        m_rankUpParticle.Play();
        Punch();
    }

    public void PlayRotateEffect()
    {
        m_isRotating = true;
    }

    public void StopRotateEffect()
    {
        m_isRotating = false;
        m_rotateTrans.rotation = Quaternion.identity;
    }

    /// <summary>progress: the charge, 0 to 1.</summary>
    public void UpdateProgress(float progress)
    {
        m_progressTxt.text = Mathf.FloorToInt(progress * 100f) + "%";
    }

    /// <summary>The beans of a round reached the button: the uploaded tokens show.</summary>
    public void OnReceivePoint()
    {
        m_tokenTxt.text = ManagerBase<LiveOpsTokenHunt>.Instance.MyMember.m_token.ToString();
        Punch();
    }

    public void OnClick()
    {
        ManagerBase<LiveOpsTokenHunt>.Instance.ClaimReward();
    }

    private void Punch()
    {
        if (m_punchTween == null)
        {
            m_punchTween = transform.DOPunchScale(new Vector3(1.1f, 1.1f, 1f), 0.3f, 3, 1f).OnComplete(() =>
            {
                m_punchTween = null;
            });
        }
    }

    private void Update()
    {
        if (m_isRotating)
            m_rotateTrans.eulerAngles += Vector3.back * m_rotateSpeed * Time.deltaTime;
    }
}
