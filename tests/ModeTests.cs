/*
 * Exercises the game modes from the main page's mode page: each mode's progress labels, its three
 * levels unlocking in turn, its endless run with stars and a leaderboard post, and the jump, turn
 * and death rules of each player type. Helpers start a fresh Session and open a mode's first level
 * or its endless run. The ball and its Rigidbody2D are looked up by tag on every access, so they
 * follow each new run. Movement checks compare velocity or rotation before and after a tap, hold,
 * wall hit or zone entry.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The game modes: their page, their levels and endless runs, and every player type's rules.
public class ModeTests
{
    /// <summary>
    /// A mode's tile is this prefix plus the PlayerType name; a level button is ModeLevels plus its
    /// number, so level 1 reads Levels/#1.
    /// </summary>
    private const string Modes = "UIManager/GamemodsPage/Container/Mode_";
    private const string ModeLevels = "UIManager/ModLevelSelectorPage/Container/Levels/#";

    /// <summary>
    /// Looked up anew each time, so after a test replaces its Session these return the new run's
    /// ball.
    /// </summary>
    private static GameObject Ball { get { return GameObject.FindWithTag("ball"); } }
    private static Rigidbody2D Body { get { return Ball.GetComponent<Rigidbody2D>(); } }

    /// <summary>
    /// The default is Session's default address; only the endless-stars test passes a LocalNetwork,
    /// whose server answers every request, so its score post can succeed.
    /// </summary>
    private static Session AtModes(string network = "http://127.0.0.1:9")
    {
        Session s = new Session(network: network).ToMainPage();
        s.Play("click UIManager/MainPage OnModLevelPlage");
        return s;
    }

    // A fresh start playing the first level of a mode.
    private static Session FirstLevel(PlayerType mode)
    {
        Session s = AtModes();
        s.Play("click " + Modes + mode + " OnPlayNormalMode", "click " + ModeLevels + "1/uiUnlockedGO OnPlay", "wait 0.3");
        return s;
    }

    private static Session Endless(PlayerType mode)
    {
        Session s = AtModes();
        s.Play("click " + Modes + mode + " OnPlayEndlessMode", "wait 0.2");
        return s;
    }

    [Fact]
    public void TheModesPageShowsEachModesProgress()
    {
        Session s = AtModes();
        string screen = s.Screen;
        Assert.Contains("page: 3 GamemodsPage", screen);
        foreach (PlayerType mode in GameHost.Levels.Modes)
        {
            Assert.Contains(Modes + mode + "/uiLevelCurrent: 0", screen);
            // The labels' text is matched exactly as the game formats it, with a space before the
            // slash and the bar.
            Assert.Contains(Modes + mode + "/uiLevelMax:  / 3", screen);
            Assert.Contains(Modes + mode + "/uiEndlessNext:  | 5", screen);
        }
        Assert.Contains("percentageText: 0%", screen);
        // Merely opening the page saves PlayedModes and sets DisplayModeLabel.
        Assert.Equal("True", PlayerPrefs.GetString("PlayedModes"));
        Assert.True(GameManager.Instance.userData.DisplayModeLabel);

        s.Play("click " + Modes + "LimitPlayer OnPlayNormalMode", "click " + ModeLevels + "1/uiUnlockedGO OnPlay", "wait 0.2");
        s.Finish();
        s.Play("click UIManager/WinPage OnHomeButton", "click UIManager/MainPage OnModLevelPlage");
        // One finished mode level makes the shown total 3%, and the mode label flag turns off.
        Assert.Contains(Modes + "LimitPlayer/uiLevelCurrent: 1", s.Screen);
        Assert.Contains("percentageText: 3%", s.Screen);
        Assert.False(GameManager.Instance.userData.DisplayModeLabel);
        s.Play("click UIManager/GamemodsPage GoHome");
        Assert.Contains("page: 0 MainPage", s.Screen);
    }

    [Fact]
    public void AModesLevelsUnlockInTurnAndTheLastLeadsToTheModeCredits()
    {
        Session s = AtModes();
        s.Play("click " + Modes + "Default02 OnPlayNormalMode");
        Assert.Contains("page: 4 ModLevelSelectorPage", s.Screen);
        // Locks in the order FindObjectsOfType returns them: one unlocked and two locked.
        Assert.Equal(new[] { false, true, true }, UnityEngine.Object.FindObjectsOfType<LevelSelectorMode>().Select(l => l.locked));
        for (int level = 1; level <= 3; level++)
        {
            s.Play("click " + ModeLevels + level + "/uiUnlockedGO OnPlay", "wait 0.2");
            Assert.Contains("ball: Player_Default02(Clone)", s.Screen);
            Assert.Equal("Default02_" + level, GameManager.Instance.levelLoader.currentLevel.name);
            s.Finish();
            s.Play("click UIManager/WinPage OnRefreshButton");
            // After level n the sorted finished list must be exactly 1 to n; after level 2 that is
            // 1, 2.
            Assert.Equal(new[] { 1, 2, 3 }.Take(level), GameManager.Instance.userData.GetModFinishedLevel(PlayerType.Default02, World.Normal).OrderBy(i => i));
        }
        Assert.Contains("page: 12 CreditModePage", s.Screen);
        // Unlocks are per mode: Default02 reaches 3 while Default01 stays at 1, and the saved
        // levels JSON records Default02_Normal at 3.
        Assert.Equal(3, GameManager.Instance.userData.GetModUnlockedLevel(PlayerType.Default02, World.Normal));
        Assert.Equal(1, GameManager.Instance.userData.GetModUnlockedLevel(PlayerType.Default01, World.Normal));
        Assert.Contains("\"name\":\"Default02_Normal\",\"level\":3", PlayerPrefs.GetString("levels"));
    }

    [Fact]
    public void AModesEndlessKeepsItsBestWithStarsAndShowsTheNextStar()
    {
        using (LocalNetwork network = new LocalNetwork())
        {
            Session s = AtModes(network.Url);
            // Three baskets in the endless run make a score of 6 before the hit ends it.
            s.Play("click " + Modes + "TimePlayer OnPlayEndlessMode", "wait 0.2", "pass", "pass", "pass");
            string log = s.Play("hit obstacle", "wait 2.5");
            Assert.Contains("page: 6 GameOverPage", s.Screen);
            Assert.Contains("[social] score 6 to leaderboard 'leaderboard_TimeLimit': posted", log);
            Assert.Equal(6, GameManager.Instance.userData.GetModeEndless(PlayerType.TimePlayer, World.Normal));
            // A best of 6 earns one star, and the popup names 10 as the next star's score.
            Assert.Equal(1, GameManager.Instance.userData.GetModInfo(PlayerType.TimePlayer, World.Normal).currentStars);
            Assert.Contains("popups: NextStarPopup", s.Screen);
            Assert.Contains("nextScoreText: NEXT STAR AT SCORE 10", s.Screen);
            s.Play("click UIManager/NextStarPopup ClosePopup", "click UIManager/GameOverPage OnHomeButton", "click UIManager/MainPage OnModLevelPlage");
            Assert.Contains(Modes + "TimePlayer/uiEndlessCurrent: 6", s.Screen);
            Assert.Contains(Modes + "TimePlayer/uiFirstStar", s.Screen);
        }
    }

    [Fact]
    public void LimitPlayerCountsItsTriesAndDiesAWhileAfterTheLast()
    {
        Session s = Endless(PlayerType.LimitPlayer);
        // Tries trace as 4 at the start, 3 after one tap, 9 after a basket (plus 6) and 14 after a
        // rim basket (plus 5); 14 taps then spend them all.
        Assert.Contains("uiTimeOrTries: 4", s.Screen);
        s.Play("tap");
        Assert.Contains("uiTimeOrTries: 3", s.Screen);
        s.Play("pass");
        Assert.Contains("uiTimeOrTries: 9", s.Screen);
        s.Play("pass rim");
        Assert.Contains("uiTimeOrTries: 14", s.Screen);
        for (int i = 0; i < 14; i++) s.Play("tap");
        Assert.Contains("uiTimeOrTries: 0", s.Screen);
        float vy = Body.velocity.y;
        s.Play("tap");
        // With no tries left the tap gives no lift, so gravity keeps lowering the vertical
        // velocity.
        Assert.True(Body.velocity.y < vy, "no tries: the tap does nothing");
        Assert.Contains("InGamePage/Container/noMoreTaps", s.Screen);
        // The death comes between 4.5 s and 5.5 s after that last tap.
        s.Play("wait 4.5");
        Assert.Contains("alive", s.Screen);
        s.Play("wait 1");
        Assert.Contains("dead", s.Screen);

        // A later round's last tap waits as long again; a death before the wait ends is the only one.
        s.Play("wait 1.5", "click UIManager/GameOverPage OnRefreshButton", "wait 0.2");
        while (!s.Screen.Contains("uiTimeOrTries: 0")) s.Play("tap");
        // This last tap starts the same delayed death; an obstacle hit inside that delay must
        // print exactly one dieSound.
        s.Play("tap", "wait 4.5");
        Assert.Contains("alive", s.Screen);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(s.Play("hit obstacle", "wait 2"), "dieSound"));
    }

    [Fact]
    public void TimePlayersClockRunsRefillsOnABasketAndItsEndKills()
    {
        Session s = Endless(PlayerType.TimePlayer);
        s.Play("wait 2");
        // 2.2 s in, counting Endless's 0.2 s wait, the clock shows 2.8, which fits a 5.0 s clock,
        // and a basket puts it back to 5.0.
        Assert.Contains("uiTimeOrTries: 2.8", s.Screen);
        s.Play("pass");
        Assert.Contains("uiTimeOrTries: 5.0", s.Screen);
        s.Play("wait 5.5");
        // After 5.5 s the clock shows 0.0 and the ball is still alive; it dies within the next 5
        // s.
        Assert.Contains("uiTimeOrTries: 0.0", s.Screen);
        Assert.Contains("alive", s.Screen);
        s.Play("wait 5");
        Assert.Contains("dead", s.Screen);
    }

    [Fact]
    public void ZonesStopFlappyFlapsAndThreePointShotsAndStayingKillsTheThreePointPlayer()
    {
        Session s = FirstLevel(PlayerType.FlappyPlayer);
        s.Play("enter ThreePointLimit");
        Assert.True(((FlappyPlayer)GameManager.Instance.playerManager.currentPlayer).isInsideCircle);
        s.Play("wait 0.5");
        float falling = Body.velocity.y;
        s.Play("tap");
        // Inside the zone a tap adds no lift; after leaving it, a tap sends the ball straight up
        // with no sideways speed.
        Assert.True(Body.velocity.y < falling, "no flap inside the circle");
        s.Play("exit ThreePointLimit", "tap");
        Assert.True(Body.velocity.y > 0);
        Assert.Equal(0f, Body.velocity.x);

        s = FirstLevel(PlayerType.ThreePointLimit);
        int cantJump = 0;
        s.Play("enter ThreePointLimit");
        // Subscribed after this run starts, so the counter sees only this run's events.
        EventManager.Instance.onThreePointLimitCantJump += () => cantJump++;
        s.Play("tap", "exit ThreePointLimit", "pass");
        // The tap inside the zone fires the can't-jump event once and the basket after it scores
        // nothing; a tap outside then scores 2 without another event.
        Assert.Equal(1, cantJump);
        Assert.Contains("uiScore: 0", s.Screen);
        s.Play("tap", "pass");
        Assert.Equal(1, cantJump);
        Assert.Contains("uiScore: 2", s.Screen);
        s.Play("enter ThreePointLimit");
        // Five taps 0.8 s apart keep the ball in the zone for 4 s; the death sound must follow
        // within 1.2 s.
        for (int i = 0; i < 5; i++) s.Play("tap", "wait 0.8"); // bouncing inside the zone
        Assert.Contains("alive", s.Screen);
        Assert.Contains("[audio] dieSound", s.Play("wait 1.2"));
    }

    [Fact]
    public void HoldingChargesTheJumpAndWallToWallTurnsAtEachWall()
    {
        Session s = Endless(PlayerType.HoldPlayer);
        s.Play("hold 0.2");
        float shortJump = Body.velocity.y;
        s.Play("wait 0.5", "hold 1");
        // A 1 s hold must beat a 0.2 s hold's vertical velocity by more than 5.
        Assert.True(Body.velocity.y > shortJump + 5, "a longer hold jumps higher");

        s = FirstLevel(PlayerType.WallToWall);
        s.Play("tap");
        int side = Math.Sign(Body.velocity.x);
        s.Play("wait 0.3", "tap");
        // A tap without a wall keeps the sideways direction; after a Wall hit the next tap
        // reverses it.
        Assert.Equal(side, Math.Sign(Body.velocity.x));
        s.Play("hit Wall", "tap");
        Assert.Equal(-side, Math.Sign(Body.velocity.x));
    }

    [Fact]
    public void TheDefaultPlayersVariantsJumpAndTurnTheirWay()
    {
        Session s = Endless(PlayerType.Default02);
        s.Play("tap");
        Assert.InRange(Body.velocity.y, 8.5f, 9f);

        s = FirstLevel(PlayerType.Default01);
        s.Play("tap");
        int side = Math.Sign(Body.velocity.x);
        s.Play("wait 0.2", "hit Wall", "wait 0.1", "tap");
        // After a wall hit Default01 turns back, while Default03 below keeps its direction.
        Assert.Equal(-side, Math.Sign(Body.velocity.x));

        s = FirstLevel(PlayerType.Default03);
        s.Play("tap");
        side = Math.Sign(Body.velocity.x);
        s.Play("wait 0.2", "hit Wall", "wait 0.1", "tap");
        Assert.Equal(side, Math.Sign(Body.velocity.x));
    }

    /// <summary>
    /// Loads the LevelTest scene, sets the loader's debug mode and visual structure by name, then
    /// gives the level 0.5 s to start.
    /// </summary>
    private static Session LevelTest(string type, string visual = "OneBall")
    {
        Session s = new Session();
        s.Play("scene LevelTest", "set LevelLoaderManager debugGameModes " + type, "set LevelLoaderManager debugPlayerStructure " + visual, "wait 0.5");
        return s;
    }

    [Fact]
    public void TheLevelTestScenesPlayersEgyptianDoublePairsReverseAndSpinAround()
    {
        Session s = LevelTest("Egyptian");
        // Egyptian starts falling at -3 within two decimals; after a second its rotation is near
        // 45 degrees either way, then holds, and a tap flips its sign.
        Assert.Equal(-3f, Body.velocity.y, 2);
        s.Play("wait 1");
        float angle = Body.rotation;
        Assert.InRange(Math.Abs(angle), 44f, 46f);
        s.Play("wait 0.5");
        Assert.Equal(angle, Body.rotation);
        s.Play("tap", "wait 1.5");
        Assert.Equal(-Math.Sign(angle), Math.Sign(Body.rotation));

        // Switching to the reverse world in the same scene must start the ball near y -4 and
        // unhook the Egyptian player's finish handler.
        s.Play("set LevelLoaderManager debugWorld Reverse", "set LevelLoaderManager debugGameModes ReversePlayer", "set LevelLoaderManager topToBottom False",
            "click LevelLoaderManager ResetLevel");
        Assert.InRange(Ball.transform.position.y, -4.5f, -3.5f); // the reverse world's start, below
        Assert.DoesNotContain(EventManager.Instance.onFinishLevel.GetInvocationList(), handler => handler.Target is Egyptian); // put away, it no longer listens
        s.Play("wait 1");
        Assert.Contains("ball: Player_ReversePlayer(Clone)", s.Screen);
        Assert.True(Body.velocity.y > 0, "the reverse world pulls up");
        CameraFollow2D follow = Camera.main.GetComponent<CameraFollow2D>();
        // In the reverse world the camera's lower and upper borders are expected at -3 and -1.
        Assert.Equal(-3f, follow.lowwerBorder.transform.localPosition.y);
        Assert.Equal(-1f, follow.upperBorder.transform.localPosition.y);
        s.Play("tap");
        Assert.True(Body.velocity.y < 0, "a tap pushes down");

        s = LevelTest("DoublePairs", "DoublePair");
        DoublePairVisual pair = Ball.GetComponentInChildren<DoublePairVisual>();
        Quaternion turned = pair.transform.GetChild(0).rotation;
        s.Play("tap");
        Assert.True(Body.velocity.y > 0);
        // A tap turns the double pair's first child, so its z angle must differ from before.
        Assert.NotEqual(turned.eulerAngles.z, pair.transform.GetChild(0).rotation.eulerAngles.z);
        s.Play("set LevelLoaderManager debugGameModes SpinAround", "set LevelLoaderManager debugPlayerStructure OneBall", "click LevelLoaderManager ResetLevel");
        Assert.DoesNotContain(EventManager.Instance.onFinishLevel.GetInvocationList(), handler => handler.Target is DoublePairs); // put away, it no longer listens

        s = LevelTest("SpinAround");
        // Sets releaseSpinSpeed to 90 through GameHost.Build.Set; 0.5 s at 90 per second gives
        // about 45 degrees, hence the 40 to 50 range.
        GameHost.Build.Set(Ball.GetComponent<SpinAround>(), "releaseSpinSpeed", 90f);
        Assert.Equal(-3f, Body.velocity.y, 2);
        float before = Body.rotation;
        s.Play("wait 0.5");
        Assert.InRange(Body.rotation - before, 40f, 50f); // released, it turns one way at its release speed
        before = Body.rotation;
        s.Play("hold 0.5");
        Assert.InRange(Body.rotation - before, -95f, -80f); // held, the other way at its hold speed
    }
}
