/*
 * Drives the standard and extreme level selector through Session commands. Each test reaches the
 * selector, plays levels to their finish with Win, and checks the screen text and the PlayerPrefs
 * values. One test also starts a second Session on the same data folder, so that progress must
 * survive a restart. Store unlocks are triggered by calling UIData's buysuccess directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The standard and extreme levels: the selector, playing, finishing and losing, the win page, unlocking all.
public class LevelTests
{
    /// <summary>
    /// A button's path is one of these prefixes, then the level name, then its state child such as
    /// uiUnlockedGO.
    /// </summary>
    private const string Standard = "UIManager/LevelSelectorPage/Container/StandardLevels/";
    private const string Extreme = "UIManager/LevelSelectorPage/Container/ExtremeLevels/";

    /// <summary>
    /// With no folder the run starts fresh and is first taken to the main page; with a folder it
    /// restarts on that saved data. Both then wait 7 s and open the selector from the main page.
    /// </summary>
    private static Session AtSelector(string dataFolder = null)
    {
        Session s = dataFolder == null ? new Session().ToMainPage() : new Session(dataFolder);
        s.Play("wait 7", "click UIManager/MainPage OnLevelSelectorPage");
        return s;
    }

    // Plays the level of that button through a basket to its finish.
    private static void Win(Session s, string button)
    {
        // The single pass scores one basket, which the coin checks expect to be worth 2.
        s.Play("click " + button + "/uiUnlockedGO OnPlay", "wait 0.2", "pass");
        s.Finish();
    }

    [Fact]
    public void TheSelectorShowsLocksFromTheSavedProgress()
    {
        Session s = AtSelector();
        string screen = s.Screen;
        Assert.Contains("page: 2 LevelSelectorPage", screen);
        Assert.Contains(Standard + "Level1/uiUnlockedGO", screen);
        Assert.Contains(Standard + "Level2/uiLockedGO", screen);
        Assert.Contains(Extreme + "Extreme1/uiUnlockedGO", screen);
        Assert.Contains(Extreme + "Extreme2/uiLockedGO", screen);
        Assert.Contains("percentageText: 0%", screen);
        Win(s, Standard + "Level1");
        s.Play("click UIManager/WinPage OnRefreshButton");
        Win(s, Extreme + "Extreme1");

        // A new Session on the same folder shows that the locks come from saved progress, not from
        // the first run's memory.
        Session again = AtSelector(s.DataFolder);
        screen = again.Screen;
        Assert.Contains(Standard + "Level1/uiLevelDoneGO", screen);
        Assert.Contains(Standard + "Level2/uiUnlockedGO", screen);
        Assert.Contains(Standard + "Level3/uiLockedGO", screen);
        Assert.Contains(Extreme + "Extreme1/uiLevelDoneGO", screen);
        Assert.Contains(Extreme + "Extreme2/uiUnlockedGO", screen);
        Assert.Contains("percentageText: 18%", screen);
        again.Play("click UIManager/LevelSelectorPage HomePage");
        Assert.Contains("page: 0 MainPage", again.Screen);
    }

    [Fact]
    public void FinishingALevelPaysItsCoinsMarksItDoneAndUnlocksTheNext()
    {
        Session s = AtSelector();
        Win(s, Standard + "Level1");
        Assert.Contains("page: 7 WinPage", s.Screen);
        Assert.Contains("uiCoins: 2", s.Screen);
        Assert.Contains("WinPage/Container/scoreAnim/scoreText: 2", s.Screen);
        // Labels leaves out earned and until-next labels, so this allows at most one other label
        // on the win page.
        Assert.True(Session.Labels("WinPage").Length <= 1);
        // Completed levels are stored as a bracketed list string, and the standard and extreme
        // unlock counters move separately.
        Assert.Equal("[1]", PlayerPrefs.GetString("CompletedLevels"));
        Assert.Equal(2, PlayerPrefs.GetInt("UnlockedLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockedExtremeLevel"));
        s.Play("click UIManager/WinPage OnRefreshButton");
        Assert.Contains("page: 2 LevelSelectorPage", s.Screen);
        Assert.Contains(Standard + "Level1/uiLevelDoneGO", s.Screen);
        Assert.Contains(Standard + "Level2/uiUnlockedGO", s.Screen);
        Assert.Contains(Standard + "Level3/uiUnlockableImage", s.Screen); // the one after it can be unlocked next
        Assert.DoesNotContain(Standard + "Level3/uiLockImage", s.Screen);

        Win(s, Extreme + "Extreme1");
        Assert.Equal("[1]", PlayerPrefs.GetString("CompletedExtremeLevels"));
        // Winning the extreme level raises only the extreme counter; the standard one stays at 2.
        Assert.Equal(2, PlayerPrefs.GetInt("UnlockedExtremeLevel"));
        Assert.Equal(2, PlayerPrefs.GetInt("UnlockedLevel"));
    }

    [Fact]
    public void TheLastLevelLeadsToTheCreditsAndLevelSevenAsksForAReview()
    {
        Session s = AtSelector();
        // Unlocking everything first lets the test go straight to levels 7 and 8.
        UIData._Instance.buysuccess("unlocklevel"); // the store's success message, as the phone sends it
        Win(s, Standard + "Level7");
        s.Play("wait 1");
        Assert.Contains("popups: ReviewPopup", s.Screen);
        s.Play("click UIManager/ReviewPopup ClosePopup", "click UIManager/WinPage OnRefreshButton");
        Assert.Contains("page: 2 LevelSelectorPage", s.Screen);
        Win(s, Standard + "Level8");
        // Level 8 gets two seconds without a ReviewPopup, so only level 7 shows it.
        s.Play("wait 2");
        Assert.DoesNotContain("ReviewPopup", s.Screen);
        s.Play("click UIManager/WinPage OnRefreshButton");
        Assert.Contains("page: 11 CreditPage", s.Screen);
    }

    [Fact]
    public void LosingALevelGoesBackToTheSelectorWithTheLevelUnfinished()
    {
        Session s = AtSelector();
        // Hitting an obstacle loses the level, and the 1.2 s wait lets the game return to the
        // selector.
        s.Play("click " + Standard + "Level1/uiUnlockedGO OnPlay", "wait 0.2", "hit obstacle", "wait 1.2");
        Assert.Contains("page: 2 LevelSelectorPage", s.Screen);
        Assert.DoesNotContain("Level1/uiLevelDoneGO", s.Screen);
        Assert.Contains(Standard + "Level2/uiLockedGO", s.Screen);
    }

    [Fact]
    public void AllLevelsUnlockOnlyWhenTheStoreReportsThePayment()
    {
        Session s = AtSelector();
        // Both purchase buttons are tried; the log must show the buy request sent and the store
        // purchase failing, and nothing unlocks from that alone.
        string log = s.Play("click UIManager/LevelSelectorPage buylevel", "click UIManager/LevelSelectorPage/Container/UnlockAllIAP PurchaseProduct");
        Assert.Contains("[android] startbuy(buylevel)", log);
        Assert.Contains("[store] purchase 'dunkLevels' failed", log);
        Assert.Contains(Standard + "Level8/uiLockedGO", s.Screen);
        Assert.False(GameManager.Instance.userData.UnlockedAllLevels);

        // Only this success message unlocks every level, removes the unlock-all button and saves
        // the flag as the string True.
        UIData._Instance.buysuccess("unlocklevel"); // the store's success message, as the phone sends it
        string screen = s.Screen;
        Assert.Contains(Standard + "Level8/uiUnlockedGO", screen);
        Assert.Contains(Extreme + "Extreme3/uiUnlockedGO", screen);
        Assert.DoesNotContain("UnlockAllIAP", screen);
        Assert.Equal("True", PlayerPrefs.GetString("UnlockedAllLevels"));
    }

    [Fact]
    public void WinPageButtonsGoHomeToTheStoreAndToTheSound()
    {
        Session s = AtSelector();
        Win(s, Standard + "Level1");
        s.Play("click UIManager/WinPage OnChangeSoundButton");
        Assert.Contains("popups: SoundPopup", s.Screen);
        // The store leads to the character page; going home and reopening the selector allows a
        // second win to try the home button.
        s.Play("click UIManager/SoundPopup OnCloseButton", "click UIManager/WinPage OnStoreButton");
        Assert.Contains("page: 5 CharacterSelectPage", s.Screen);
        s.Play("click UIManager/CharacterSelectPage OnHomePage");
        s.Play("click UIManager/MainPage OnLevelSelectorPage");
        Win(s, Standard + "Level2");
        s.Play("click UIManager/WinPage OnHomeButton");
        Assert.Contains("page: 0 MainPage", s.Screen);
    }
}
