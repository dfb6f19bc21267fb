using UnityEngine;

// The invite-friends popup: its invite button shares the game's store page, then closes.
public class InvitePopup : MenuPopup
{
    /// <summary>
    /// Public, so Unity serializes it; a value set in the inspector replaces this default.
    /// </summary>
    public string inviteLink = "market://details?id=com.norsatra.balls";

    public void OnInviteButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        Application.OpenURL(inviteLink);
        Close();
    }
}
