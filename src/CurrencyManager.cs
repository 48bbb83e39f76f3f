/*
 * Each public entry point passes its currency type to one of two splitters, which divide the
 * amount into per-particle shares and hand each share to Spawn. Spawn reuses an inactive particle
 * from a shared pool or builds a new one, points it at the target and, when it arrives, hides it
 * and adds that share to the player's shown balance.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The currency pick-ups that burst out and fly to a currency icon: gold coins, fey coins, pearls (gems)
/// and angel pearls. Each one adds its share of the amount to the shown balance when it arrives (the
/// real balance is added by the caller).
/// </summary>
public class CurrencyManager : ManagerBase<CurrencyManager>
{
    public enum CurrencyType
    {
        Gold,
        FeyCoin,
        Pearl,
        AngelPearl
    }

    /// <summary>
    /// Particles are only ever added here; an inactive one is reused before a new one is made.
    /// </summary>
    readonly List<ExplosionParticle> m_pool = new List<ExplosionParticle>();

    public void CreateCoinParticles(BigNumber amount, int count, Vector3 position, Transform target)
    {
        CreateGoldParticles(CurrencyType.Gold, amount, count, position, target);
    }

    public void CreateFeyCoinParticles(BigNumber amount, int count, Vector3 position, Transform target)
    {
        CreateGoldParticles(CurrencyType.FeyCoin, amount, count, position, target);
    }

    public void CreatePearlParticle(int count, int amount, Vector3 position, Transform target, bool addDisplayGems)
    {
        CreateGemParticles(CurrencyType.Pearl, count, amount, position, target, addDisplayGems);
    }

    public void CreateAngelPearlParticle(int count, int amount, Vector3 position, Transform target, bool addDisplayGems)
    {
        CreateGemParticles(CurrencyType.AngelPearl, count, amount, position, target, addDisplayGems);
    }

    void CreateGoldParticles(CurrencyType type, BigNumber amount, int count, Vector3 position, Transform target)
    {
        // A zero or negative count becomes one particle carrying the whole amount, which also
        // keeps the division from being by zero.
        count = Mathf.Max(count, 1);
        // Equal whole shares, rounded down; the last coin carries what is left over.
        BigNumber share = BigNumber.Round(amount / count);
        // If Round gave 3 for 10 split over 4, then 3 * 4 = 12 exceeds 10, so the share drops to 2
        // and the last coin gets 10 - 2 * 3 = 4.
        if (share * count > amount)
            share = share - BigNumber.ONE;
        for (int i = 0; i < count; i++)
        {
            BigNumber gold = i < count - 1 ? share : amount - share * (count - 1);
            // gold is declared inside the loop, so each callback captures its own share.
            Spawn(type, position, target, () => PlayerManager.Instance.AddDisplayGold(gold));
        }
    }

    void CreateGemParticles(CurrencyType type, int count, int amount, Vector3 position, Transform target, bool addDisplayGems)
    {
        count = Mathf.Max(count, 1);
        // Integer division rounds down: 7 gems over 3 pearls gives 2, 2 and 3.
        int share = amount / count;
        for (int i = 0; i < count; i++)
        {
            int gems = i < count - 1 ? share : amount - share * (count - 1);
            Spawn(type, position, target, () =>
            {
                if (addDisplayGems)
                    PlayerManager.Instance.AddDisplayGems(gems);
            });
        }
    }

    void Spawn(CurrencyType type, Vector3 position, Transform target, Callback onReached)
    {
        ExplosionParticle particle = m_pool.Find(p => !p.gameObject.activeSelf);
        if (particle == null)
        {
            GameObject go = new GameObject("CurrencyParticle");
            go.transform.SetParent(transform, false);
            go.AddComponent<tk2dSprite>();
            particle = go.AddComponent<ExplosionParticle>();
            m_pool.Add(particle);
        }
        // The sprite is named after the enum value, so each CurrencyType needs a sprite of the
        // same name.
        particle.GetComponent<tk2dSprite>().SetSprite(type.ToString());
        particle.transform.position = position;
        particle.gameObject.SetActive(true);
        particle.SetTarget(target);
        particle.SetCallbackOnParticleReached(p =>
        {
            // The particle is hidden before the callback runs, so a spawn made from inside the
            // callback can reuse it.
            p.gameObject.SetActive(false);
            onReached();
        });
        particle.SetExplosion();
    }
}
