/*
 * Shows a message on a child label by fading it in and then hiding it after a delay. On Start it
 * registers itself with the UiManager singleton so other code can call DisplayDeathMessage.
 */
using UnityEngine;

public class DeathMessage : MonoBehaviour
{
    private UILabel _lblDeathMessage;

	private void Start() 
    {
        _lblDeathMessage = this.GetComponentInChildren<UILabel>();
        UiManager.Instance.DeathMessage = this;
    }

    public void DisplayDeathMessage(string message, float fadeInTime = 1.5f, float displayDuration = 2f)
    {
        _lblDeathMessage.text = message;
        TweenAlpha.Begin(_lblDeathMessage.gameObject, fadeInTime, 1f);
        // The hide timer starts together with the fade, so with the defaults the label reaches
        // full alpha at 1.5 s and drops straight to transparent at 2 s.
        Invoke("HideLabel", displayDuration);
    }

    private void HideLabel()
    {
        _lblDeathMessage.alpha = 0f;
    }
}
