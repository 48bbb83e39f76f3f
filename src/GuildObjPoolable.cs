/*
 * Base for pooled guild objects. InitPool records the container and parks the object inactive,
 * GetObj activates it, and ReturnObj reparents it under the container and deactivates it.
 * Subclasses add behaviour through the three hooks, each of which runs after the base state
 * change.
 */
using UnityEngine;

public class GuildObjPoolable : MonoBehaviour
{
    /// <summary>
    /// True while the object sits unused in the pool.
    /// </summary>
    public bool m_isPool = true;
    private Transform m_container;

    public void InitPool(Transform container)
    {
        m_isPool = true;
        gameObject.SetActive(false);
        m_container = container;

        InitInternal();
    }

    public void GetObj()
    {
        m_isPool = false;
        gameObject.SetActive(true);
        GetObjInternal();
    }

    public void ReturnObj()
    {
        m_isPool = true;
        transform.parent = m_container;
        gameObject.SetActive(false);
        ReturnObjInternal();
    }

    protected virtual void InitInternal()
    {
    }

    protected virtual void GetObjInternal()
    {
    }

    protected virtual void ReturnObjInternal()
    {
    }
}
