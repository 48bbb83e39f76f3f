/*
 * Shows one member slot on the guild tree page. Init either fills the slot with the member's name
 * and a pooled pet skeleton playing idle, or, for a member with no position, hides the slot and
 * returns the skeleton to the pool. SetActive acquires and releases the skeleton, so it must run
 * before the skin is set. Clicks pass the member to the tree page.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class GuildTurtleObj : MonoBehaviour
{
    public GuildTreePage m_guildTreeUI;
    public Transform m_skeleContainer;
    [HideInInspector]
    public GuildTurtiePoolable m_turtleSkele;
    public Text m_nameTxt;
    public GameObject m_infoParent;
    private GuildMember m_member;

    private bool m_initDir;
    private Vector3 m_facingScale;

    public bool IsActive
    {
        get
        {
            return gameObject.activeSelf;
        }
    }

    /// <summary>
    /// Reads m_member, so Init must have run first.
    /// </summary>
    public bool NotEmptyMember
    {
        get
        {
            return !(m_member.m_positionType == GuildMember.POSITION_TYPE.None);
        }
    }

    public void Init(GuildMember member)
    {
        m_member = member;
        if (m_member.m_positionType != GuildMember.POSITION_TYPE.None)
        {
            SetActive(true);

            PopulateInfo();
            m_turtleSkele.SetSkin(m_member.PetSkinId);
            m_turtleSkele.PlayAnimation("idle", true);

            // Facing is chosen once and kept across later Init calls; it clears only when the slot
            // empties, so a new occupant gets a fresh direction.
            if (!m_initDir)
            {
                int randDir = RandomEx.RandomBetweenTwo(0, 1);
                if (randDir == 0)
                {
                    m_facingScale = new Vector3(1f, 1f, 1f);
                }
                else if (randDir == 1)
                {
                    m_facingScale = new Vector3(-1f, 1f, 1f);
                }
                m_initDir = true;
            }

            // A negative x scale mirrors the pet; y and z stay 1.
            m_turtleSkele.transform.localScale = m_facingScale;
        }
        else
        {
            m_member = member;
            SetActive(false);
            m_initDir = false;
        }
    }

    public void SetActive(bool flag)
    {
        gameObject.SetActive(flag);

        if (flag)
        {
            // Keeps a skeleton it already holds, so repeated activation does not take extra pool
            // objects.
            if (m_turtleSkele == null)
            {
                m_turtleSkele = ManagerBase<GuildManager>.Instance.GetTurtie(m_skeleContainer);
            }
        }
        else
        {
            if (m_turtleSkele != null)
            {
                // Returns the skeleton to its pool container and drops the reference.
                m_turtleSkele.ReturnObj();
                m_turtleSkele = null;
            }
        }
    }

    private void PopulateInfo()
    {
        m_nameTxt.text = m_member.m_memberName;
    }

    public void OnClick()
    {
        m_guildTreeUI.OnClickTurtie(m_member);
    }
}
