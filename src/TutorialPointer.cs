using UnityEngine;

/// <summary>
/// The tutorial's pointer: a hand or an arrow shown at a spot, with a highlight behind it.
/// </summary>
public class TutorialPointer : MonoBehaviour
{
    public enum SPRITE_TYPE
    {
        Hand,
        Arrow
    }

    public tk2dSprite m_sprite;
    public GameObject m_highlight;

    public void Point(Vector3 position, bool flip, bool showHighlight)
    {
        Point(position, flip, SPRITE_TYPE.Hand, showHighlight);
    }

    public void Point(Vector3 position, bool flip, SPRITE_TYPE spriteType, bool showHighlight)
    {
        gameObject.SetActive(true);
        transform.SetPositionXY(position.x, position.y);
        m_sprite.SetSprite(spriteType == SPRITE_TYPE.Hand ? "tutorial_hand" : "tutorial_arrow");
        m_sprite.FlipX = flip;
        m_highlight.SetActive(showHighlight);
    }

    public void Deactivate()
    {
        m_highlight.SetActive(false);
        gameObject.SetActive(false);
    }
}
