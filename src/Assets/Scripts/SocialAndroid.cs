/*
 * Leaderboard backend on Unity's Social API: it logs in the local user, reports scores to a
 * leaderboard id and opens the built-in leaderboard UI, logging success or failure. Initialization
 * does nothing.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SocialAndroid : SocialBase {
    public override void InitializeSocial() {
        
    }

    public override void LoginSocial() {
        Social.localUser.Authenticate((bool success) => {
            if (success) {
                Debug.Log("Login Success");
            } else {
                Debug.Log("Login failed");
            }
        });
    }

    public override void PostScoreToLeaderboard(int _score, string _leaderboardId, string _tag = "") {
        Social.ReportScore(_score, _leaderboardId, (bool success) => {
            if (success) {
                Debug.Log("Post score Success");
            } else {
                Debug.Log("Post score failed");
            }
        });
    }

    public override void ShowLeaderboard() {
        Social.ShowLeaderboardUI();
    }
}
