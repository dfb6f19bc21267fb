/*
 * Exercises everything around the main game through Session commands: the character store, free
 * gift and its video doubling, the game-over labels' buttons, the sound and privacy popups, the
 * review reward, the link pages, leaderboards, the network check and fetch popups, and the debug
 * panel. Most tests reach a game-over page through Dead and then click paths under UIManager,
 * reading back the command log, Screen text, PlayerPrefs and GameManager state. Sessions reopened
 * on the same DataFolder show which settings persist. Online behaviour comes from a LocalNetwork
 * or a bare TcpListener, offline from a Session built without a network.
 */
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

// Around the game: the character store, gifts, the labels' buttons, settings, review, links, leaderboards, network, debug.
public class ExtrasTests
{
    /// <summary>
    /// Path prefixes shared by the clicks on the character store and gift pages.
    /// </summary>
    private const string Store = "UIManager/CharacterSelectPage";
    private const string Gift = "UIManager/GiftPage";

    /// <summary>
    /// Looked up by tag on every read, so it follows the ball that exists at that moment.
    /// </summary>
    private static GameObject Ball { get { return GameObject.FindWithTag("ball"); } }

    /// <summary>
    /// Starts a game from the main page and dies at once; the 1.2-second wait is what the game-over
    /// page needs to appear.
    /// </summary>
    private static Session Dead(Session s)
    {
        s.Play("click UIManager/MainPage OnStartGame", "wait 0.2", "hit obstacle", "wait 1.2");
        return s;
    }

    [Fact]
    public void TheCharacterStoreMovesBetweenCharactersAndPlaysTheChosenOne()
    {
        Session s = new Session().ToMainPage();
        s.Play("click UIManager/MainPage OnStoreButton", "wait 1");
        // The index text is one-based: the store opens at 1/6 on Classic, and a swipe left moves
        // one character on.
        Assert.Contains("characterIndexText: 1/6", s.Screen);
        Assert.Contains("characterName: Classic", s.Screen);
        s.Play("click " + Store + " OnSwitchChar 1", "wait 1");
        Assert.Contains("characterName: VIP", s.Screen);
        s.Play("swipe left", "wait 1");
        Assert.Contains("characterIndexText: 3/6", s.Screen);
        Assert.Contains("characterName: Fire", s.Screen);
        s.Play("click " + Store + " OnLockButton", "wait 1");
        Assert.Contains("characterIndexText: 1/6", s.Screen); // every character is owned: MainPage unlocks them all
        s.Play("click " + Store + " OnAllButton", "wait 1", "swipe left", "wait 1", "swipe left", "wait 1");
        Assert.Contains("characterName: Fire", s.Screen);

        s.Play("click " + Store + " OnVIPButton", "swipe right", "wait 1");
        // With the VIP filter on, swiping opens the VIP popup and leaves the shown character
        // unchanged.
        Assert.Contains("popups: VipPopup", s.Screen);
        Assert.Contains("characterName: Fire", s.Screen);
        string log = s.Play("click UIManager/VipPopup/Background/VipIAP");
        // The purchase fails in the session, so the coin multiplier stays 1.
        Assert.Contains("[store] purchase 'dunkVIP' failed", log);
        Assert.Equal(1, GameManager.Instance.CoinMultiplier);
        s.Play("click UIManager/VipPopup CloseVipPopup", "click " + Store + " OnCloseVipPopup", "swipe right", "wait 1");
        Assert.Contains("characterName: VIP", s.Screen);
        s.Play("swipe left", "wait 1");

        log = s.Play("click " + Store + " buy", "click " + Store + " buyads");
        // Both buttons only log their Android purchase calls; the play button is shown because the
        // character is already owned.
        Assert.Contains("[android] startbuy(buyball)", log);
        Assert.Contains("[android] startbuy(removeads)", log);
        Assert.Contains(Store + "/Container/playBtn", s.Screen); // owned already: MainPage unlocks every character

        s.Play("click " + Store + "/Container/playBtn OnPlayBtn", "wait 0.2");
        Assert.Contains("page: 0 MainPage", s.Screen);
        // Fire, shown as 3/6, is stored as 2: the saved CurrentCharacter is zero-based, and the
        // chosen sprite stays on the ball when a game starts.
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentCharacter"));
        Assert.Equal("ball_Fire", Ball.GetComponentInChildren<SpriteRenderer>().sprite.name);
        s.Play("click UIManager/MainPage OnStartGame", "wait 0.2");
        Assert.Contains("alive", s.Screen);
        Assert.Equal("ball_Fire", Ball.GetComponentInChildren<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void TheFreeGiftPaysItsCoinsSetsTheNextTimeAndTheVideoDoublesIt()
    {
        Session s = Dead(new Session().ToMainPage());
        s.Play("click UIManager/GameOverPage/Container/GOFreeGiftLabel OnButton", "click " + Gift + " OpenGiftButton", "wait 2");
        // The first gift pays 125 coins and saves FirstGiftOpened as "True"; after the 2-second
        // wait the timer reads 58 seconds until the next gift.
        Assert.Contains("GOEarnedLabel/uiScore: 125", s.Screen);
        Assert.Contains("untilNextTime: 00:00:58", s.Screen);
        Assert.Equal(125, GameManager.Instance.TotalCoins);
        Assert.Equal("True", PlayerPrefs.GetString("FirstGiftOpened"));
        Assert.Equal(1, PlayerPrefs.GetInt("LastTimeGift"));

        string log = s.Play("click " + Gift + "/Container/Labeled/SecondPage/FinishLabels/DoubleGift", "wait 0.5");
        Assert.Contains("[android] showVideoInGame()", log);
        // The video doubling adds 25, taking 125 to 150, and the earned label shows "2x25".
        Assert.Equal(150, GameManager.Instance.TotalCoins);
        Assert.Contains("GOEarnedLabel/uiScore: 2x25", s.Screen);
        s.Play("wait 5");
        Assert.Contains("GiftPage/Container/scoreAnim/scoreText: 150", s.Screen); // the count restarted from the gift, not two counts racing

        s.Play("click " + Gift + " OnBackButton");
        Assert.Contains("page: 6 GameOverPage", s.Screen);
        // Two more games end while the timer runs, so the game-over page shows the timer label in
        // place of the free gift.
        for (int game = 2; game <= 3; game++) s.Play("click UIManager/GameOverPage OnRefreshButton", "wait 0.2", "hit obstacle", "wait 1.2");
        Assert.Contains("GOGiftTimerLabel", Session.Labels("GameOverPage"));
        Assert.Contains("GOGiftTimerLabel/counterText: 00:00:5", s.Screen);
        // After 60 seconds the gift is offered again; this second one adds 25, taking 150 to 175,
        // and LastTimeGift goes from 1 to 5.
        s.Play("wait 60");
        Assert.Contains("GOFreeGiftLabel", Session.Labels("GameOverPage"));
        Assert.DoesNotContain("GOGiftTimerLabel", Session.Labels("GameOverPage"));

        s.Play("click UIManager/GameOverPage/Container/GOFreeGiftLabel OnButton", "click " + Gift + " OpenGiftButton", "wait 2");
        Assert.Equal(175, GameManager.Instance.TotalCoins);
        Assert.Equal(5, PlayerPrefs.GetInt("LastTimeGift"));
    }

    [Fact]
    public void TheLabelsButtonsDoWhatTheirClassesDo()
    {
        // Seeded so the labels over these twenty games come out the same on every run.
        UnityEngine.Random.InitState(1);
        Session s = Dead(new Session().ToMainPage());
        System.Collections.Generic.HashSet<string> pressed = new System.Collections.Generic.HashSet<string>();
        for (int game = 2; game <= 21; game++)
        {
            string[] labels = Session.Labels("GameOverPage");
            // Each game clicks the first label other than the free gift; games that show only the
            // gift click nothing.
            string label = labels.FirstOrDefault(l => l != "GOFreeGiftLabel");
            if (label != null) pressed.Add(label);
            string path = "UIManager/GameOverPage/Container/" + label;
            if (label == "GORateUsLabel")
            {
                Assert.Contains("[url] market://details?id=com.norsatra.balls", s.Play("click " + path + " OnButton"));
                if (game > 15) s.Play("pause", "wait 4.2", "resume"); // the second time, back from the store only after its wait
                // The first rate press only opens the store link and leaves Rated false; a later
                // one, followed by pausing more than four seconds, sets it true.
                Assert.Equal(game > 15, GameManager.Instance.userData.Rated);
            }
            else if (label == "GOTryLevelsLabel")
            {
                s.Play("click " + path + " OnButton");
                Assert.Contains("page: 2 LevelSelectorPage", s.Screen);
                s.Play("click UIManager/LevelSelectorPage HomePage");
            }
            else if (label == "GOTryModesLabel")
            {
                s.Play("click " + path + " OnButton");
                Assert.Contains("page: 3 GamemodsPage", s.Screen);
                Assert.Equal(1, PlayerPrefs.GetInt("GameModeTaps"));
                s.Play("click UIManager/GamemodsPage GoHome");
            }
            else if (label == "GOInviteFrindsLabel")
            {
                s.Play("click " + path + " OnButton");
                Assert.Contains("popups: InvitePopup", s.Screen);
                Assert.Contains("[url] market://details?id=com.norsatra.balls", s.Play("click UIManager/InvitePopup OnInviteButton"));
                Assert.DoesNotContain("InvitePopup", s.Screen);
            }
            else if (label == "GOFreeStarsLabel")
            {
                s.Play("click " + path + " OnButton");
                Assert.False(GameObject.Find(path + "/btnRef").GetComponent<UnityEngine.UI.Button>().interactable);
            }
            // Labels that moved to another page are taken back home first, so the next game starts
            // from whichever page is open: refresh on the game-over page, otherwise start from the
            // main page.
            s.Play(s.Screen.Contains("page: 6") ? "click UIManager/GameOverPage OnRefreshButton" : "click UIManager/MainPage OnStartGame", "wait 0.2", "hit obstacle", "wait 1.2");
        }
        // Over the twenty games every one of the five label kinds was pressed at least once.
        Assert.Equal(new[] { "GOFreeStarsLabel", "GOInviteFrindsLabel", "GORateUsLabel", "GOTryLevelsLabel", "GOTryModesLabel" }, pressed.OrderBy(l => l));

        Session second = new Session(s.DataFolder);
        second.Play("wait 7");
        Dead(second);
        second.Play("click UIManager/GameOverPage OnRefreshButton", "wait 0.2", "hit obstacle", "wait 1.2");
        // In a second session on the same data, the second game-over offers GOTryOurNewGame, which
        // opens the store link.
        Assert.Contains("[url] market://details?id=com.norsatra.balls", second.Play("click UIManager/GameOverPage/Container/GOTryOurNewGame OnButton"));
    }

    [Fact]
    public void TheSoundPopupSwitchesMusicSoundsAndTracksAndShowsThePrivacyText()
    {
        Session s = new Session().ToMainPage();
        s.Play("click UIManager/MainPage OnChangeSoundButton");
        Assert.Contains("popups: SoundPopup", s.Screen);
        s.Play("click UIManager/SoundPopup MuteMusic", "click UIManager/SoundPopup MuteSound");
        // Both switches are stored as the text "False", and the music's volume drops to 0.
        Assert.Equal("False", PlayerPrefs.GetString("MusicOn"));
        Assert.Equal("False", PlayerPrefs.GetString("SoundOn"));
        Assert.Contains("SoundPopup/Background/musicOff", s.Screen);
        Assert.Equal(0f, GameObject.Find("AudioManager/BackMusic").GetComponent<AudioSource>().volume);
        // Tracks are stored zero-based: Track2 saves 1 and Track3 saves 2. Picking a track while
        // the music is muted plays nothing.
        Assert.DoesNotContain("[audio] music2", s.Play("click UIManager/SoundPopup/Background/Tracks/Track2"));
        Assert.Equal(1, PlayerPrefs.GetInt("MusicTrack"));
        s.Play("click UIManager/SoundPopup UnmuteMusic");
        Assert.Contains("[audio] music3", s.Play("click UIManager/SoundPopup/Background/Tracks/Track3"));
        Assert.Equal(2, PlayerPrefs.GetInt("MusicTrack"));

        s.Play("set UIManager/SoundPopup/Background/inputField text 1");
        string log = s.Play("click UIManager/SoundPopup OnDebugSoundChanged 1");
        // Debug index 1 plays debug2_music.
        Assert.Contains("[audio] debug2_music", log);
        s.Play("click UIManager/SoundPopup OnPrivacyButton");
        Assert.Contains("popups: PrivacyPopup", s.Screen);
        Assert.Contains("privacyText: " + System.IO.File.ReadAllText(System.IO.Path.Combine(Application.dataPath, "Resources", "Privacy.txt")), s.Screen);
        s.Play("click UIManager/PrivacyPopup OnCancelBtn", "click UIManager/MainPage OnStartGame", "wait 0.2");
        // With sounds off, neither the tap nor the death logs any audio.
        Assert.DoesNotContain("[audio]", s.Play("tap", "hit obstacle"));

        Session again = new Session(s.DataFolder);
        again.Play("wait 7");
        // Only the music was unmuted, so a new session restores unmuted music with the die sound
        // still at volume 0.
        Assert.False(GameObject.Find("AudioManager/BackMusic").GetComponent<AudioSource>().mute);
        Assert.Equal(0f, GameObject.Find("AudioManager/dieSound").GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void TheReviewPopupGrantsItsStarsOnceAfterTheStoreVisit()
    {
        Session s = new Session().ToMainPage();
        // Unlocking the levels lets Level7 be played straight from the selector.
        UIData._Instance.buysuccess("unlocklevel"); // the store's success message, as the phone sends it
        s.Play("click UIManager/MainPage OnLevelSelectorPage", "click UIManager/LevelSelectorPage/Container/StandardLevels/Level7/uiUnlockedGO OnPlay", "wait 0.2");
        s.Finish();
        s.Play("wait 1");
        int coins = GameManager.Instance.TotalCoins, played = GameManager.Instance.userData.TotalGamesPlayed;
        Assert.Contains("[url] market://details?id=com.norsatra.balls", s.Play("click UIManager/ReviewPopup GoToReview"));
        // The 200-star reward comes only after leaving the game for more than four seconds
        // following GoToReview; a second absence pays nothing more and counts no game.
        s.Play("pause", "wait 4.2", "resume");
        Assert.Equal(coins + 200, GameManager.Instance.TotalCoins);
        Assert.Equal("True", PlayerPrefs.GetString("Reviewed"));
        Assert.DoesNotContain("ReviewPopup", s.Screen);
        s.Play("pause", "wait 4.2", "resume");
        Assert.Equal(coins + 200, GameManager.Instance.TotalCoins);
        Assert.Equal(played, GameManager.Instance.userData.TotalGamesPlayed); // going away plays no game
    }

    [Fact]
    public void AboutUsAndCreditsPagesOpenTheirLinksAndGoBack()
    {
        Session s = new Session().ToMainPage();
        s.Play("click UIManager/MainPage OnAboutUsButton");
        Assert.Contains("page: 8 AboutUsPage", s.Screen);
        string log = s.Play("click UIManager/AboutUsPage OnFacebookBtn", "click UIManager/AboutUsPage OnInstagramBtn", "click UIManager/AboutUsPage OnCheckOutButton",
            "click UIManager/AboutUsPage OnNewsletterButton", "click UIManager/AboutUsPage OnCheckGamesButton", "click UIManager/AboutUsPage OnFeedbackButton");
        // Six buttons, six URL lines: each button opens exactly one link.
        Assert.Equal(6, log.Split('\n').Count(l => l.StartsWith("[url] ")));
        Assert.Contains("[url] https://example.com/newsletter", log);
        Assert.Contains("[url] https://play.google.com/store/apps/developer?id=ExampleStudio", log); // the Android store's page
        s.Play("click UIManager/AboutUsPage HomeButton");
        Assert.Contains("page: 0 MainPage", s.Screen);

        UIData._Instance.buysuccess("unlocklevel"); // the store's success message, as the phone sends it
        s.Play("click UIManager/MainPage OnLevelSelectorPage", "click UIManager/LevelSelectorPage/Container/StandardLevels/Level8/uiUnlockedGO OnPlay", "wait 0.2");
        s.Finish();
        s.Play("click UIManager/WinPage OnRefreshButton");
        // From the win page of a standard level, refresh opens the credit page, whose home button
        // returns to the win page; a mode level opens the credit mode page instead.
        Assert.Contains("page: 11 CreditPage", s.Screen);
        log = s.Play("click UIManager/CreditPage OnFacebookBtn", "click UIManager/CreditPage OnInstagramBtn", "click UIManager/CreditPage OnCheckOutButton");
        Assert.Contains("[url] fb://page/100000000000000", log);
        Assert.Contains("[url] https://play.google.com/store/apps/developer?id=ExampleStudio", log);
        s.Play("click UIManager/CreditPage HomeButton");
        Assert.Contains("page: 7 WinPage", s.Screen);
        s.Play("click UIManager/WinPage OnHomeButton");

        s.Play("click UIManager/MainPage OnModLevelPlage", "click UIManager/GamemodsPage/Container/Mode_Default01 OnPlayNormalMode",
            "click UIManager/ModLevelSelectorPage/Container/Levels/#3/uiUnlockedGO OnPlay", "wait 0.2");
        s.Finish();
        s.Play("click UIManager/WinPage OnRefreshButton");
        Assert.Contains("page: 12 CreditModePage", s.Screen);
        Assert.Contains("[url] instagram://user?username=examplestudiogames", s.Play("click UIManager/CreditModePage OnInstagramBtn"));
        s.Play("click UIManager/CreditModePage HomeButton");
        Assert.Contains("page: 7 WinPage", s.Screen);
    }

    [Fact]
    public void LeaderboardsShowThePostedScoresOnlineAndSayNoInternetOffline()
    {
        using (LocalNetwork network = new LocalNetwork())
        {
            Session s = new Session(network: network.Url);
            Assert.Contains("[social] signed in", s.Play("wait 11"));
            s.Play("click UIManager/MainPage OnStartGame", "wait 0.2", "pass", "pass", "hit obstacle", "wait 1.2", "click UIManager/GameOverPage OnHomeButton");
            // Two passes of 2 points each give the posted score of 4 that the leaderboard lists.
            Assert.Contains("[social] leaderboards: 'leaderboard_Main' 4", s.Play("click UIManager/MainPage OnLeaderboardsBtn"));
        }
        Session offline = new Session().ToMainPage();
        offline.Play("click UIManager/MainPage OnLeaderboardsBtn");
        Assert.Contains("popups: InformationPopup", offline.Screen);
        Assert.Contains("info: Connect to the internet to access leaderboards", offline.Screen);
    }

    [Fact]
    public void TheNetworkCheckAnswersTheDoubleGiftAndTheFetchPopupWaits()
    {
        const string doubleGift = Gift + "/Container/Labeled/SecondPage/FinishLabels/DoubleGift";
        Session offline = Dead(new Session().ToMainPage());
        offline.Play("click UIManager/GameOverPage/Container/GOFreeGiftLabel OnButton", "click " + Gift + " OpenGiftButton", "wait 2");
        offline.Play("click " + doubleGift + " CheckInternetAndShowAd", "wait 0.2");
        Assert.Contains("title: No Internet", offline.Screen);
        // Offline the check shows the No Internet popup and leaves the button usable; online it
        // shows none and disables the button while the video is pending.
        Assert.True(GameObject.Find(doubleGift).GetComponent<UnityEngine.UI.Button>().interactable);

        using (LocalNetwork network = new LocalNetwork())
        {
            Session online = Dead(new Session(network: network.Url).ToMainPage());
            online.Play("click UIManager/GameOverPage/Container/GOFreeGiftLabel OnButton", "click " + Gift + " OpenGiftButton", "wait 2");
            online.Play("click " + doubleGift + " CheckInternetAndShowAd", "wait 0.2");
            Assert.DoesNotContain("No Internet", online.Screen);
            Assert.False(GameObject.Find(doubleGift).GetComponent<UnityEngine.UI.Button>().interactable);
            online.Play("wait 6");
            Assert.DoesNotContain("No Internet", online.Screen);
        }

        UIManager.Instance.OpenFetchPopup("Restore", "Looking for your purchases", "OK", "Cancel", null, null);
        Assert.Contains("popups: FetchPopup", offline.Screen);
        Assert.Contains("FetchPopup/Background/info: Looking for your purchases", offline.Screen);
        UIManager.Instance.StartFetchPopupAnim();
        offline.Play("wait 1.1");
        // The fetch popup's wait animation shows "Wait.." after 1.1 seconds.
        Assert.Contains("FetchPopup/Background/okText: Wait..", offline.Screen);
        UIManager.Instance.CloseFetchPopup();
        Assert.DoesNotContain("FetchPopup", offline.Screen);

        // The information popup's wait, stopped and started again within a second, counts its dots once.
        UIManager.Instance.OpenInformationPopup("Restore", "Looking for your purchases", "OK", null);
        UIManager.Instance.StartInformationPopupAnimation();
        offline.Play("wait 0.5");
        UIManager.Instance.CloseInformationPopup();
        UIManager.Instance.OpenInformationPopup("Restore", "Looking for your purchases", "OK", null);
        UIManager.Instance.StartInformationPopupAnimation();
        offline.Play("wait 1.1");
        Assert.Contains("InformationPopup/Background/okText: Loading..", offline.Screen);
        Assert.DoesNotContain("okText: Loading...", offline.Screen);

        // Offline, then on a network that does not answer: the second check keeps its own five seconds.
        UIManager.Instance.CloseInformationPopup();
        offline.Play("click " + doubleGift + " CheckInternetAndShowAd", "wait 0.2");
        Assert.Contains("title: No Internet", offline.Screen);
        UIManager.Instance.CloseInformationPopup();
        // Port 0 lets the system pick a free port; the listener never accepts, so a request to it
        // gets no answer, and four seconds pass without the No Internet Connection popup.
        System.Net.Sockets.TcpListener silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        silent.Start();
        Runtime.NetworkUrl = "http://" + silent.LocalEndpoint;
        offline.Play("wait 1", "click " + doubleGift + " CheckInternetAndShowAd", "wait 4");
        Assert.DoesNotContain("title: No Internet Connection", offline.Screen);
        silent.Stop();
    }

    [Fact]
    public void TheDebugPanelColoursTheBackgroundAndUnlocksEveryLevel()
    {
        // DebugPanel is read while the Session is built, so it is reset right after to keep it
        // from the sessions built later.
        Scenes.DebugPanel = true;
        Session s = new Session().ToMainPage();
        Scenes.DebugPanel = false;
        s.Play("click UIManager/MainPage/Container/debugButton OnDebugButton");
        s.Play("set UIManager/MainPage/Container/debugPanel/R text 255", "set UIManager/MainPage/Container/debugPanel/G text 0",
            "set UIManager/MainPage/Container/debugPanel/B text 0", "click UIManager/MainPage OnFieldChanged");
        EnvironmentManager environment = Object.FindObjectOfType<EnvironmentManager>();
        // The fields 255, 0, 0 give the colour (1, 0, 0): each value is divided by 255.
        Assert.Equal(new Color(1, 0, 0), environment.MoovingBgColor);
        s.Play("click UIManager/MainPage/Container/debugPanel/PresetColor OnClick");
        Assert.Equal(new Color(0.2f, 0.6f, 1f), environment.MoovingBgColor);
        s.Play("click UIManager/MainPage OnDebugUnlockAllLevels", "click UIManager/MainPage OnLevelSelectorPage");
        // The Level8 entry shows its unlocked view after the debug unlock.
        Assert.Contains("StandardLevels/Level8/uiUnlockedGO", s.Screen);
    }
}
