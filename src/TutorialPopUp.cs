using UnityEngine;

/// <summary>
/// The tutorial's text box; a tap on it moves the tutorial on.
/// </summary>
public class TutorialPopUp : MonoBehaviour
{
    public tk2dUIItem m_uiItem;
}
