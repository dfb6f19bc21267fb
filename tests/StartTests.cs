/*
 * Checks start-up across runs. A seeded first run goes through the splash and loading countdown to
 * the main page and a short game. A second Session on the same data folder then finds the saved
 * best score, coins, logins and cohort. Other tests cover the LevelTest scene's debug player and
 * reset, and the R key reloading the scene.
 */
using GameHost;
using UnityEngine;
using Xunit;

// Starting the game: the splash, the main scene, progress kept across starts, the level-test scene, Reset.
public class StartTests
{
    [Fact]
    public void FirstStartSavesACohortAndASecondStartFindsTheProgress()
    {
        UnityEngine.Random.InitState(5); // the first draw picks cohort 1, "Strong", played with Default02
        Session first = new Session();
        Assert.Contains("scene: Splash", first.Screen);
        first.Play("wait 3");
        // Three seconds of splash reach the loading screen with its counter at 8; eight more reach
        // the main page.
        Assert.Contains("page: 13 LoadingScreen", first.Screen);
        Assert.Contains("uiCounter: 8", first.Screen);
        first.Play("wait 8");
        Assert.Contains("Best Score: 0", first.Screen);
        // Before play the character waits dead at (0, 3, 0) with three layers loaded.
        Assert.Contains("ball: Player_Default02(Clone) at (0.0, 3.0, 0.0) dead", first.Screen);
        Assert.Equal(3, Object.FindObjectsOfType<LayerPrefab>().Length);
        first.Play("click UIManager/MainPage OnStartGame", "wait 0.5", "pass", "hit obstacle", "wait 1.5");
        Assert.Contains("page: 6 GameOverPage", first.Screen);

        // The restart on the same folder is not re-seeded yet still has cohort 1, so the cohort
        // comes from saved data; the one basket shows as a best score and coins of 2.
        Session second = new Session(first.DataFolder);
        second.Play("wait 7");
        Assert.Contains("Best Score: 2", second.Screen);
        Assert.Equal(2, GameManager.Instance.userData.TotalLogin);
        Assert.Equal(2, GameManager.Instance.TotalCoins);
        Assert.Equal(1, GameManager.Instance.userData.CohortId);
        Assert.Contains("ball: Player_Default02(Clone)", second.Screen);
    }

    [Fact]
    public void LevelTestScenePlaysLevel2WithItsDebugPlayerAndStartsItAgain()
    {
        Session session = new Session();
        session.Play("scene LevelTest", "set LevelLoaderManager debugGameModes HoldPlayer", "wait 1");
        Assert.Contains("scene: LevelTest", session.Screen);
        Assert.Contains("ball: Player_HoldPlayer(Clone)", session.Screen);
        Assert.Equal(new[] { "Layer1", "Layer3", "Layer2" }, System.Array.ConvertAll(Object.FindObjectsOfType<LayerPrefab>(), l => l.name));
        float fallen = GameObject.FindWithTag("ball").transform.position.y;
        Assert.True(fallen < 0, "the ball falls into the level");

        session.Play("click LevelLoaderManager ResetLevel", "wait 0.1");
        // ResetLevel must put the ball back more than 2 units above where it had fallen.
        Assert.True(GameObject.FindWithTag("ball").transform.position.y > fallen + 2, "the ball starts again at the top");
        session.Play("set LevelLoaderManager debugPlayerStructure DoublePair", "click LevelLoaderManager ResetLevel", "wait 1");
        Assert.NotNull(GameObject.FindWithTag("ball").GetComponentInChildren<DoublePairVisual>());
        // The standard character change also restarts the ball high and drops the double pair
        // visual.
        session.Play("click LevelLoaderManager OnChangeCharacterStandard", "wait 0.1");
        Assert.True(GameObject.FindWithTag("ball").transform.position.y > fallen + 2);
        Assert.Null(GameObject.FindWithTag("ball").GetComponentInChildren<DoublePairVisual>()); // the standard character, one ball
    }

    [Fact]
    public void KeyRReloadsTheActiveScene()
    {
        Session session = new Session().ToMainPage();
        session.Play("click UIManager/MainPage OnStartGame", "wait 0.5", "key R", "wait 0.1");
        Assert.Contains("page: 13 LoadingScreen", session.Screen);
        // The reload counts as a second login on the same data folder.
        Assert.Equal(2, GameManager.Instance.userData.TotalLogin);
    }
}
