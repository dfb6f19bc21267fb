/*
 * Plays the main endless game through Session commands and checks what the ball, camera, level
 * loader, pages and saved preferences show afterwards. Most tests start from Playing, which seeds
 * Unity's random generator before the session so the game's random choices repeat, then starts a
 * game from the main page. Results are read from the Session's command log, its Screen text and
 * live objects such as GameManager.Instance. Tests that reopen a Session on an earlier DataFolder
 * check what persisted between sessions.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// The main endless game: falling and tapping, baskets, death and the game-over page, the tutorial, layer elements.
public class EndlessTests
{
    /// <summary>
    /// Looked up by tag on every read, so it finds whichever ball object exists at that moment.
    /// </summary>
    private static GameObject Ball { get { return GameObject.FindWithTag("ball"); } }

    /// <summary>
    /// The seed is set before the Session is built, because the choices named in the seed comment
    /// are made while the game starts up. A LocalNetwork URL can be passed in where a test needs
    /// online answers.
    /// </summary>
    private static Session Playing(int seed = 1, string network = "http://127.0.0.1:9")
    {
        UnityEngine.Random.InitState(seed); // seed 1: cohort 0, "Classic", Default01, with the flash on a perfect
        Session s = new Session(network: network).ToMainPage();
        s.Play("click UIManager/MainPage OnStartGame", "wait 0.3");
        return s;
    }

    [Fact]
    public void TheBallFallsTapsFromSideToSideAndTheLevelKeepsComingAroundIt()
    {
        Session s = Playing();
        Rigidbody2D rb = Ball.GetComponent<Rigidbody2D>();
        float y = Ball.transform.position.y;
        s.Play("wait 0.5");
        Assert.True(Ball.transform.position.y < y && rb.velocity.y < 0, "gravity pulls the ball down");
        s.Play("tap");
        float side = rb.velocity.x;
        Assert.True(rb.velocity.y > 0 && side != 0);
        s.Play("wait 0.3", "tap");
        // The second tap's horizontal velocity has the opposite sign to the first one's, while
        // both taps give an upward push.
        Assert.True(rb.velocity.y > 0 && Math.Sign(rb.velocity.x) == -Math.Sign(side), "each tap goes to the other side");

        // After five seconds of falling, more than six layers have been loaded, yet only two to
        // four remain instantiated, each between 35 units below and 25 above the ball. Layers 4
        // and 6 are absent from the accepted names.
        s.Play("wait 5");
        LevelLoader loader = GameManager.Instance.levelLoader;
        Assert.True(loader.layerCount > 6);
        Assert.InRange(loader.instantiatedObjects.Count, 2, 4);
        Assert.All(loader.instantiatedObjects, l => Assert.Contains(l.name, new[] { 1, 2, 3, 5, 7, 8, 9, 10, 11 }.Select(n => "Layer" + n)));
        Assert.All(loader.instantiatedObjects, l => Assert.InRange(l.transform.position.y - Ball.transform.position.y, -35f, 25f));
        Transform cam = Camera.main.transform;
        // The camera trails the ball by about 1 to 3 units; the walls and background tiles stay
        // within 26 units of the camera, so they are moved along with it.
        Assert.InRange(Ball.transform.position.y - cam.position.y, 0.99f, 3.01f);
        EnvironmentManager environment = UnityEngine.Object.FindObjectOfType<EnvironmentManager>();
        Assert.All(environment.leftWalls.Concat(environment.rightWalls).Concat<Component>(environment.BackgroundTiles),
            w => Assert.InRange(w.transform.position.y - cam.position.y, -26f, 26f));
    }

    [Fact]
    public void ABasketScoresOnceAndIsAPerfectOnlyWithoutTheRim()
    {
        Session s = Playing();
        string log = s.Play("pass");
        Assert.Contains("[audio] perfectShot", log);
        // A clean pass scores 2, plays perfectShot, shows the flash and starts the basket
        // explosion with the Classic character's rim texture.
        Assert.Contains("uiScore: 2", s.Screen);
        Assert.Contains("CameraFlash/flashImage", s.Screen);
        ParticleSystem explosion = GameObject.Find("BasketExplosion/Explosion").GetComponent<ParticleSystem>();
        Assert.True(explosion.isPlaying);
        Assert.Equal("rimExplosion_Classic", explosion.GetComponent<ParticleSystemRenderer>().material.mainTexture.name);

        // Touching the rim drops the perfect: the score goes from 2 only to 3, so a rim pass adds
        // 1.
        log = s.Play("pass rim");
        Assert.Contains("[audio] rim", log);
        Assert.DoesNotContain("perfectShot", log);
        Assert.Contains("uiScore: 3", s.Screen);
        // Entering and leaving the basket trigger without the pass scores nothing.
        s.Play("enter Basket", "exit Basket");
        Assert.Contains("uiScore: 3", s.Screen);
    }

    [Fact]
    public void DeathLeadsToTheGameOverPageAndItsButtons()
    {
        using (LocalNetwork network = new LocalNetwork())
        {
            // Run against a LocalNetwork so the leaderboard post at death can report "posted".
            Session s = Playing(1, network.Url);
            s.Play("pass", "tap", "wait 0.3");
            float y = Camera.main.transform.position.y;
            string log = s.Play("hit obstacle");
            Assert.Contains("[audio] dieSound", log);
            Assert.True(Ball.GetComponentInChildren<ParticleSystem>().isPlaying, "the ball bursts");
            Assert.NotEqual(0f, Camera.main.transform.position.x);
            // Right after the hit the camera is moved sideways by the shake while its height stays
            // within half a unit.
            Assert.InRange(Camera.main.transform.position.y, y - 0.5f, y + 0.5f); // it shakes where it stands
            log += s.Play("wait 1.2");
            string screen = s.Screen;
            // After 1.2 seconds the game-over page shows the one pass's 2 points as score, coins
            // and best, and MaxScore is saved as 2.
            Assert.Contains("page: 6 GameOverPage", screen);
            Assert.Contains("currentScore: 2", screen);
            Assert.Contains("uiCoins: 2", screen);
            Assert.Contains("bestScore: Best 2", screen);
            Assert.Contains("GameOverPage/Container/labeledScoreAnimation", screen);
            Assert.Contains("blurred", screen);
            Assert.Contains("[social] score 2 to leaderboard 'leaderboard_Main': posted", log);
            Assert.Equal(2, PlayerPrefs.GetInt("MaxScore"));

            // The shake's test box ticked twice, the second time mid-shake: the camera still comes back.
            PerlinShake shake = Camera.main.GetComponent<PerlinShake>();
            y = Camera.main.transform.position.y;
            shake.test = true;
            s.Play("wait 0.2");
            shake.test = true;
            s.Play("wait 1");
            // Exact equality: once the overlapping shakes end, the camera's y is restored to
            // precisely where it stood before them.
            Assert.Equal(y, Camera.main.transform.position.y);

            s.Play("click UIManager/GameOverPage OnVibrationButton");
            Assert.Contains("vibrationText: Vibration Off", s.Screen);
            // Vibration is stored as the text "False" rather than an int.
            Assert.Equal("False", PlayerPrefs.GetString("isVibrationOn"));
            s.Play("click UIManager/GameOverPage OnStoreButton");
            Assert.Contains("page: 5 CharacterSelectPage", s.Screen);
            Assert.DoesNotContain("blurred", s.Screen);
        }
    }

    [Fact]
    public void GameOverButtonsPlayAgainGoHomeAndOpenTheStore()
    {
        Session s = Playing();
        s.Play("hit obstacle", "wait 1.2", "click UIManager/GameOverPage OnRefreshButton", "wait 0.2");
        Assert.Contains("page: 1 InGamePage", s.Screen);
        Assert.Contains("alive", s.Screen);
        s.Play("hit obstacle", "wait 1.2", "click UIManager/GameOverPage OnHomeButton", "wait 0.2");
        Assert.Contains("page: 0 MainPage", s.Screen);
        // Back home, the ball is reset to (0, 3, 0) and dead until the next start.
        Assert.Contains("ball: Player_Default01(Clone) at (0.0, 3.0, 0.0) dead", s.Screen);
        s.Play("click UIManager/MainPage OnStartGame", "wait 0.2", "hit obstacle", "wait 1.2", "click UIManager/GameOverPage OnCharacterPage");
        Assert.Contains("page: 5 CharacterSelectPage", s.Screen);
    }

    [Fact]
    public void GameOverShowsAtMostTwoLabelsByTheirRules()
    {
        Session s = Playing(); // seed 1 also makes the free stars wait for 3 games of the first session
        string[] shown = new string[15];
        for (int game = 0; game < 15; game++)
        {
            s.Play("hit obstacle", "wait 1.2");
            // Labels are shortened for comparison; GOFreeGiftLabel is replaced first, before
            // "Label" and "GO" are removed, so "GOFreeStarsLabel" becomes "FreeStars" while the
            // gift reads "Gift".
            shown[game] = string.Join(" ", Session.Labels("GameOverPage")).Replace("GOFreeGiftLabel", "Gift").Replace("Label", "").Replace("GO", "");
            s.Play("click UIManager/GameOverPage OnRefreshButton", "wait 0.2");
        }
        // With seed 1 the gift label appears after every one of the 15 games, and at most one
        // other label joins it.
        Assert.Equal(new[] { "Gift", "Gift", "Gift FreeStars", "Gift FreeStars", "Gift FreeStars", "Gift InviteFrinds", "Gift", "Gift", "Gift",
            "Gift RateUs", "Gift TryLevels", "Gift InviteFrinds", "Gift", "Gift TryModes", "Gift" }, shown);

        // A new Session on the same DataFolder is a second session of play; waiting 7 seconds
        // brings it to the main page, and its second game-over shows GOTryOurNewGame.
        Session second = new Session(s.DataFolder);
        second.Play("wait 7", "click UIManager/MainPage OnStartGame", "wait 0.3", "hit obstacle", "wait 1.2", "click UIManager/GameOverPage OnRefreshButton",
            "wait 0.2", "hit obstacle", "wait 1.2");
        Assert.Equal(new[] { "GOFreeGiftLabel", "GOTryOurNewGame" }, Session.Labels("GameOverPage"));
    }

    [Fact]
    public void TheTutorialPlaysItsLevelAndLeadsToTheMainEndless()
    {
        Session first = new Session().ToMainPage();
        // PlayerPrefs.json in the data folder holds the saved preferences; the edit is made
        // between sessions so the next Session reads PlayedTutorial as "False" when it starts.
        string prefs = Path.Combine(first.DataFolder, "PlayerPrefs.json");
        JsonObject saved = JsonNode.Parse(File.ReadAllText(prefs)).AsObject();
        saved["PlayedTutorial"] = "False"; // progress saved by a version that had not played the tutorial yet
        File.WriteAllText(prefs, saved.ToJsonString());

        Session s = new Session(first.DataFolder);
        s.Play("wait 7", "click UIManager/MainPage OnStartGame", "wait 0.1");
        // Start now opens the tutorial page instead of the game; the tutorial level loads with the
        // ball dead until the first tap.
        Assert.Contains("page: 14 TutorialPage", s.Screen);
        Assert.Contains("TutorialPage/Container/firstPage", s.Screen);
        s.Play("click UIManager/TutorialPage OnPlay", "wait 0.5");
        Assert.Equal("TutorialLevel", GameManager.Instance.levelLoader.currentLevel.name);
        Assert.Contains("at (0.0, 3.0, 0.0) dead", s.Screen);
        s.Play("tap", "wait 0.2");
        Assert.Contains("alive", s.Screen);

        // Dying in the tutorial keeps the tutorial page with its lose view, still showing the
        // pass's 2 points and 2 coins.
        s.Play("pass", "hit obstacle", "wait 0.3", "tap", "wait 0.9");
        Assert.Contains("dead", s.Screen);
        Assert.Contains("page: 14 TutorialPage", s.Screen);
        Assert.Contains("TutorialPage/Container/losePage", s.Screen);
        Assert.Contains("currentScore: 2", s.Screen);
        Assert.Contains("uiCoins: 2", s.Screen);

        // Entering Finish shows the win view and sets PlayedTutorial, and Continue loads the level
        // named by userData.MainEndless.
        s.Play("click UIManager/TutorialPage OnPlay", "wait 0.3", "enter Finish", "wait 0.5");
        Assert.Contains("TutorialPage/Container/winPage", s.Screen);
        Assert.True(GameManager.Instance.userData.PlayedTutorial);
        s.Play("click UIManager/TutorialPage OnContinue", "wait 0.3");
        Assert.Contains("page: 1 InGamePage", s.Screen);
        Assert.Equal(GameManager.Instance.userData.MainEndless, GameManager.Instance.levelLoader.currentLevel.name);
    }

    [Fact]
    public void LayerElementsDoWhatTheBallTouchingThemTriggers()
    {
        Session s = new Session().ToMainPage();
        // Level1 from the level selector holds each kind of trigger element checked below.
        s.Play("click UIManager/MainPage OnLevelSelectorPage", "click UIManager/LevelSelectorPage/Container/StandardLevels/Level1/uiUnlockedGO OnPlay");
        Animation swinger = GameObject.Find("Swinger").GetComponent<Animation>(), slider = GameObject.Find("Slider").GetComponent<Animation>();
        s.Play("enter WakeUp");
        Assert.True(swinger.isPlaying);
        // The WakeUp trigger is gone once it has started the swinger, so it fires once.
        Assert.Null(GameObject.FindWithTag("WakeUp"));
        s.Play("enter WakeUpWithPause");
        // WakeUpWithPause runs the slider's Slide clip only while the ball is inside: speed 1 on
        // enter, 0 on exit.
        Assert.Equal(1f, slider["Slide"].speed);
        s.Play("exit WakeUpWithPause");
        Assert.Equal(0f, slider["Slide"].speed);
        s.Play("enter LoopAnimation", "wait 1");
        Assert.True(GameObject.Find("Spinner").GetComponent<Animation>().IsPlaying("Spin"), "the loop starts again");
        GameObject door = GameObject.Find("Door");
        s.Play("enter Button");
        Assert.False(door.activeSelf);

        s.Play("enter DoubleTap", "wait 1.1");
        Assert.Contains("DoubleTapHint: Double tap!", s.Screen);
        // The double-tap hint shows after about a second and counts one view in userData.
        Assert.Equal(1, GameManager.Instance.userData.DoubleTapTimesViewed);

        // WaitFor holds the test until the falling ball has brought the next tagged element into
        // the scene, so the hits that follow find a target.
        s.WaitFor(() => GameObject.FindWithTag("Tramp") != null);
        Assert.Contains("[audio] platform", s.Play("hit Platform"));
        Assert.Contains("[audio] trampoline", s.Play("hit Tramp"));
        Assert.Contains("[audio] platform", s.Play("hit Wall"));
        s.WaitFor(() => GameObject.FindWithTag("Chain") != null);
        Assert.Contains("[audio] chain", s.Play("hit Chain"));
        s.WaitFor(() => GameObject.FindWithTag("Vortex") != null);
        // The vortex colliding with an obstacle removes the Rock object.
        s.Play("collide Vortex obstacle");
        Assert.Null(GameObject.Find("Rock"));
        s.WaitFor(() => GameObject.FindWithTag("Finish") != null);
        s.Play("enter Finish", "wait 1");
        Assert.Contains("page: 7 WinPage", s.Screen);
        s.Play("wait 4");
        // The hint is gone within the four seconds waited on the win page.
        Assert.DoesNotContain("Double tap!", s.Screen);
    }
}
