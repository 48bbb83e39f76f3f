using UnityEngine;

/// <summary>
/// A picked-up item's flight: it bursts out from where it is, at a random angle between m_startAngle and
/// m_endAngle (degrees), slows down, then flies to its target and reports its arrival.
/// </summary>
public class ExplosionParticle : MonoBehaviour
{
    public float m_startAngle = 0f;
    public float m_endAngle = 360f;
    public float m_burstSpeed = 4f;
    public float m_burstTime = 0.4f;
    public float m_flySpeed = 12f;
    public bool pauseMovement;

    Transform m_target;
    Callback<ExplosionParticle> m_onReached;
    Vector3 m_burstVelocity;
    float m_timer;
    bool m_flying;

    public void SetTarget(Transform target)
    {
        m_target = target;
    }

    public void SetCallbackOnParticleReached(Callback<ExplosionParticle> onReached)
    {
        m_onReached = onReached;
    }

    /// <summary>Starts the burst; the flight to the target follows it.</summary>
    public void SetExplosion()
    {
        float angle = Random.Range(m_startAngle, m_endAngle) * Mathf.Deg2Rad;
        m_burstVelocity = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f) * m_burstSpeed;
        m_timer = 0f;
        m_flying = true;
    }

    void Update()
    {
        if (!m_flying || pauseMovement)
            return;

        m_timer += Time.deltaTime;
        if (m_timer < m_burstTime)
        {
            transform.position += m_burstVelocity * (1f - m_timer / m_burstTime) * Time.deltaTime;
            return;
        }
        if (m_target == null)
            return;

        // The flight keeps the item's own depth; only x and y close in on the target.
        Vector3 target = m_target.position;
        target.z = transform.position.z;
        float step = m_flySpeed * Time.deltaTime;
        if (Vector3.Distance(transform.position, target) <= step)
        {
            transform.position = target;
            m_flying = false;
            if (m_onReached != null)
                m_onReached(this);
            return;
        }
        transform.position = Vector3.MoveTowards(transform.position, target, step);
    }
}
