/// <summary>
/// Contract for social backends: initialize, log in, post a score to a leaderboard, show
/// leaderboards.
/// </summary>
public abstract class SocialBase {
    public abstract void InitializeSocial();

    public abstract void LoginSocial();

    public abstract void PostScoreToLeaderboard(int _score, string _leaderboardId, string _tag = "");

    public abstract void ShowLeaderboard();
}
