/*
 * Shows damage numbers from a pool of text meshes. SpawnText takes an inactive mesh, or creates
 * one under this object. It stops that mesh's old tweens, then sets its position, scale, text and
 * colour from the type. It then starts a punch, a rise and a fade; when the fade completes, it
 * deactivates the mesh and so returns it to the pool.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Damage texts: each pops up where it is spawned, rises and fades, then goes back to the pool.
/// </summary>
public class TextManager : ManagerBase<TextManager>
{
    public float m_riseHeight = 1f;
    public float m_duration = 0.8f;

    readonly List<tk2dTextMesh> m_pool = new List<tk2dTextMesh>();

    public void SpawnText(ref string text, TEXT_TYPE type, Vector3 position)
    {
        // A pooled mesh counts as free only while its object is inactive, so the pool grows only
        // when every mesh is still showing text.
        tk2dTextMesh textMesh = m_pool.Find(t => !t.gameObject.activeSelf);
        if (textMesh == null)
        {
            GameObject go = new GameObject("DamageText");
            go.transform.SetParent(transform, false);
            textMesh = go.AddComponent<tk2dTextMesh>();
            m_pool.Add(textMesh);
        }

        Transform t = textMesh.transform;
        t.DOKill();
        textMesh.DOKill();
        t.position = position;
        t.localScale = Vector3.one * (type == TEXT_TYPE.Tap ? 1f : 1.5f);
        textMesh.text = text;
        textMesh.color = GetColor(type);
        textMesh.gameObject.SetActive(true);

        t.DOPunchScale(Vector3.one * 0.5f, 0.2f);
        t.DOMoveY(position.y + m_riseHeight, m_duration);
        textMesh.DoTweenFade(0f, m_duration).OnComplete(() => textMesh.gameObject.SetActive(false));
    }

    static Color GetColor(TEXT_TYPE type)
    {
        switch (type)
        {
            case TEXT_TYPE.Critical: return new Color(1f, 0.6f, 0.1f);
            case TEXT_TYPE.Charge: return new Color(0.4f, 0.9f, 1f);
            default: return Color.white;
        }
    }
}
