using UnityEngine;

/// <summary>
/// The mark on a button that asks the player to look at something new.
/// </summary>
public class ReminderUIScript : MonoBehaviour
{
    public void ActivateReminder()
    {
        gameObject.SetActive(true);
    }

    public void DeactivateReminder()
    {
        gameObject.SetActive(false);
    }
}
