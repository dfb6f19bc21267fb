/*
 * Offers the invite-friends popup after losses. It is available when games lost is a multiple of
 * NumberOfPlayerToDisplay, and only while best score and total logins stay below their limits.
 */
using UnityEngine;

public class GOInviteFrindsLabel : GameOverLabel
{
    public int NumberOfPlayerToDisplay = 6;
    public int DontShowAfterBestScoreOver = 10;
    public int DontShowAfterTotalSessionsOver = 15;

    public override bool IsAvailable()
    {
        // With the defaults, loss counts 0, 6, 12 and so on qualify; a login total of 15 or more
        // hides the label because the comparison is strict.
        return GameManager.Instance.PlaysLost % NumberOfPlayerToDisplay == 0 && GameManager.Instance.BestScore < DontShowAfterBestScoreOver && GameManager.Instance.userData.TotalLogin < DontShowAfterTotalSessionsOver;
    }

    public override void OnButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        UIManager.Instance.OpenInvitePopup(); 
    }
}
