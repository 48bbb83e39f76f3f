using DG.Tweening;
using UnityEngine;

/// <summary>
/// Pooled effect that rises and fades over one second, then deactivates and fires its one-shot
/// callback.
/// </summary>
public class LightDoll : MonoBehaviour
{
    public Callback     m_onEndAnimation;
    public tk2dSprite   m_sprite;

    public float SpriteAlpha
    {
        get{ return m_sprite.color.a; }
        set
        {
            Color color = m_sprite.color;
            color.a = value;
            m_sprite.color = color;
        }
    }

    public void Spawn(Vector3 position,Callback onEndAnimation)
    {
        m_onEndAnimation = onEndAnimation;
        SpriteAlpha = 1f;
        gameObject.SetActive(true);
        transform.position = position;
        
        // Only the Y of this offset is used, so the doll rises 3 units straight up.
        var finalPosition = transform.position + Vector3.one * 3f;
        transform.DOMoveY(finalPosition.y, 1f).SetEase(Ease.InCirc);
        
        DOTween.To(()=> SpriteAlpha, x=> SpriteAlpha = x, 0f, 1f).OnComplete(Despawn);
    }

    public void Despawn()
    {
        gameObject.SetActive(false);
        if(m_onEndAnimation!=null)
        {
            Callback onEndAnimation = m_onEndAnimation;
            // Cleared before the call so a repeated Despawn cannot fire the same callback twice,
            // and a Spawn made by the callback keeps its own.
            m_onEndAnimation = null;
            onEndAnimation();
        }
    }
}
