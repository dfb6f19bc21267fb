/*
 * Promotes a store link after wins, for players with at least totalLogins logins and totalGames
 * games played. It shows on every gamesToDisplay-th win while best score and logins stay below
 * their caps. The button runs the base action and then opens googleLink.
 */
using UnityEngine;

public class GoTryNewGameWinLabel : GameOverLabel
{
    public int totalLogins = 2;
    public int totalGames = 4;
    public int gamesToDisplay = 2;

    public int DontShowAfterBestScoreOver = 15;
    public int DontShowAfterTotalSessionsOver = 16; 

    public string googleLink = "market://details?id=com.norsatra.balls";
    public string iosLink = "itms-apps://itunes.apple.com/app/idYOUR_ID";  

    public override bool IsAvailable()
    {
        // With the defaults, even win counts qualify, and a best score of 15 or more hides the
        // label because the check is strict.
        return GameManager.Instance.userData.TotalLogin >= totalLogins && GameManager.Instance.userData.TotalGamesPlayed >= totalGames && GameManager.Instance.PlaysWon % gamesToDisplay == 0 && GameManager.Instance.BestScore < DontShowAfterBestScoreOver && GameManager.Instance.userData.TotalLogin < DontShowAfterTotalSessionsOver;
    }

    public override void OnButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        base.OnButton();
        Application.OpenURL(googleLink);
    }
}
