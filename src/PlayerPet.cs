using Spine.Unity;
using UnityEngine;

/// <summary>
/// The player's pet in the world, which follows the player's moves.
/// </summary>
public class PlayerPet : MonoBehaviour
{
    public SkeletonAnimation m_skeleton;

    public void PlayIdleAnimation()
    {
        m_skeleton.state.SetAnimation(0, "idle", true);
    }

    public void PlayWalkAnimation()
    {
        m_skeleton.state.SetAnimation(0, "walk", true);
    }

    public void PlayRunAnimation()
    {
        m_skeleton.state.SetAnimation(0, "run", true);
    }
}
