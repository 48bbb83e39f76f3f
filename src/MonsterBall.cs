using DG.Tweening;
using UnityEngine;

/// <summary>
/// The dark ball a dying monster lets go: it flies from the monster into the queen's lantern.
/// </summary>
public class MonsterBall : MonoBehaviour
{
    public float m_flightDuration = 0.6f;

    public void Init()
    {
        gameObject.SetActive(false);
    }

    public void Fire(Vector3 position)
    {
        gameObject.SetActive(true);
        transform.position = position;
        transform.DOMove(ManagerBase<PlayerManager>.Instance.m_queenHive.LumiSpawnPoint, m_flightDuration)
            .OnComplete(() => gameObject.SetActive(false));
    }
}
