/*
 * Builds MainScene's UI in code. It makes a UIData root and a UIManager root, whose children are
 * the pages and popups; each is a script with its widgets under an inactive Container or
 * Background. Build must set manager before anything else, since Page, Popup, the hint and the
 * flash all parent to it. The pages are made in MenuPages order, and each page's fields are then
 * wired by name. After the popups, every still-empty field of the game's UI scripts gets a blank.
 * The blank page and popup animations are removed last.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Make = GameHost.Build;

namespace GameHost
{
    // The UI of "MainScene": UIData, and UIManager with its pages (at their MenuPages index) and popups.
    public static class MainSceneUi
    {
        /// <summary>
        /// This holds UIManager's transform from the latest Build call. Every helper that adds a
        /// page or popup needs it to be set already.
        /// </summary>
        private static Transform manager;

        /// <summary>
        /// Make stands for the Build class because, inside this class, the name Build refers to
        /// this method.
        /// </summary>
        public static void Build()
        {
            UIData data = Make.Obj<UIData>("UIData");
            UIManager ui = Make.Obj<UIManager>("UIManager");
            manager = ui.transform;

            // The pages, in MenuPages order.
            MainPage main = Page<MainPage>();
            // Each Page call adds the next child of UIManager. The menuPages list below is built
            // in the same order, and its positions are the MenuPages indices.
            InGamePage inGame = Page<InGamePage>();
            LevelSelectorPage levels = Page<LevelSelectorPage>();
            GamemodsPage modes = Page<GamemodsPage>();
            ModLevelSelectorPage modLevels = Page<ModLevelSelectorPage>();
            CharacterSelectPage chars = Page<CharacterSelectPage>();
            GameOverPage gameOver = Page<GameOverPage>();
            WinPage win = Page<WinPage>();
            AboutUsPage about = Page<AboutUsPage>();
            GiftPage gift = Page<GiftPage>();
            WinAPrizePage prize = Page<WinAPrizePage>();
            // Make.Set returns the object it was given, so the tutorial page goes into the list
            // already pointing at the game-over page.
            ui.menuPages = Make.List<AbstractMenuPage>(main, inGame, levels, modes, modLevels, chars, gameOver, win, about, gift, prize,
                Page<CreditPage>(), Page<CreditModePage>(), Page<LoadingScreen>(), Make.Set(Page<TutorialPage>(), "gameOver", gameOver));

            // MainPage: the pulsing buttons and the debug panel.
            Transform c = Inside(main);
            // Each pulse animation sits on a child named after the field it fills.
            foreach (string field in new[] { "levelSelectorAnim", "levelSelectorModeAnim", "storeBtnAnim" }) Make.Set(main, field, Make.Anim(Make.Obj(field, c), "Pulse"));
            // The debug panel starts inactive. The host's click refuses the debug panel's methods
            // unless activateDebug is true, and that value comes from Scenes.DebugPanel.
            Transform debug = Child(main, "debugPanel", c, false).transform;
            // The fields r, g and b get input fields named R, G and B.
            foreach (string field in new[] { "r", "g", "b" }) Make.Set(main, field, Make.Obj<InputField>(field.ToUpper(), debug));
            Make.Set(main, "activateDebug", Scenes.DebugPanel);
            DebugPresetBGColor preset = Make.Obj<DebugPresetBGColor>("PresetColor", debug);
            preset.img = Make.Obj<Image>("img", preset.transform);
            preset.img.color = new Color(0.2f, 0.6f, 1f);

            // InGamePage.
            Child(inGame, "noMoreTaps", Inside(inGame), false);

            // LevelSelectorPage: a button per standard and extreme level, and the store button that unlocks them all.
            c = Inside(levels);
            // The standard buttons are Level1 to Level8 with FreeFall, and the extreme ones are
            // Extreme1 to Extreme3 with EvadeOrJump.
            Make.Set(levels, "standardLevels", LevelButtons<LevelSelectorStandard>("StandardLevels", c, "Level", Levels.Standard, PlayerType.FreeFall));
            Make.Set(levels, "extremeLevels", LevelButtons<LevelSelectorExtreme>("ExtremeLevels", c, "Extreme", Levels.Extreme, PlayerType.EvadeOrJump));
            // The page keeps the Button on the store object, not the IAPButton itself.
            Make.Set(levels, "btn", Iap("UnlockAllIAP", c, "dunkLevels", levels.OnIapBtnPressed, levels.OnPurchaseFailed).GetComponent<Button>());

            // GamemodsPage and ModLevelSelectorPage: a ModData per mode; the level button prefab and the list it fills.
            modes.modDataVect = Levels.Modes.Select(type => Mode(type, Inside(modes))).ToArray();
            // The level button is built as a root of its own, given blanks, and made a prefab.
            // That prefab is kept as uiLevelPrefab.
            LevelSelectorMode modeLevel = Make.Obj<LevelSelectorMode>("LevelSelectorMode");
            modeLevel.anim = Make.Anim(modeLevel.gameObject, "UnlockedLevelAnimation");
            GameObject done = Make.Obj("uiDone", modeLevel.transform);
            Make.Set(modeLevel, "uiDone", done);
            // One object fills both uiDone and uiLevelDoneGO.
            Make.Set(modeLevel, "uiLevelDoneGO", done);
            Make.Set(modLevels, "uiLevelPrefab", Make.Prefab(Make.Blanks(modeLevel, modeLevel.transform)));
            Make.Set(modLevels, "levelsContainer", Rect("Levels", Inside(modLevels)));

            // CharacterSelectPage: the row the character prefabs go in, and the buttons to buy or play.
            c = Inside(chars);
            chars.characterContainer = Rect("Characters", c);
            // Six slots of 220 and five gaps of 20 give a row 1420 wide, and the layout group uses
            // the same 20 as its spacing.
            chars.characterContainer.sizeDelta = new Vector2(220 * 6 + 20 * 5, 300);
            chars.characterContainer.gameObject.AddComponent<HorizontalLayoutGroup>().spacing = 20;
            UICharacter character = Make.Obj<UICharacter>("UICharacter");
            Make.Set(chars, "charPref", Make.Prefab(Make.Blanks(character, character.transform)));
            Button buy = Make.Obj<Button>("iapBtn", c);
            Make.Set(chars, "iapBtn", buy);
            // The real store button is a child of the plain iapBtn, and the page keeps both
            // Buttons.
            Make.Set(chars, "iapRealBtn", Iap("iapRealBtn", buy.transform, null, chars.OnTransactionSuccess, chars.OnIapBtnFailed).GetComponent<Button>());

            // GameOverPage: the labels after an endless game and after a level, the best score and the vibration switch.
            c = Inside(gameOver);
            // These labels are inactive and have priority 0, the defaults of Label.
            Make.Set(gameOver, "earnedLabel", Label<GOEarnedLabel>(c, "EARNED"));
            Make.Set(gameOver, "untilNext", Label<GOUntilNextLabel>(c, "UNTIL NEXT CHARACTER"));
            Make.Set(gameOver, "scoreAnim", Make.Obj<ScoreAnimation>("scoreAnim", c));
            Make.Set(gameOver, "labeledScoreAnimation", Make.Anim(Make.Obj("labeledScoreAnimation", c, false), "BestScore"));
            Make.Set(gameOver, "vibrationAnim", Make.Anim(Make.Obj("vibrationAnim", c, false), "Vibration"));
            Make.Set(gameOver, "vibrationOnText", "Vibration On");
            Make.Set(gameOver, "vibrationOffText", "Vibration Off");
            // The game-over labels get priorities 0 to 9. The prize, free gift and gift timer
            // labels are the same objects in this list and in levelLabels.
            GOWinAPrizeLabel winPrize = Label<GOWinAPrizeLabel>(c, "WIN A PRIZE", 0);
            winPrize.winAPrizePage = prize;
            GOFreeGiftLabel freeGift = Label<GOFreeGiftLabel>(c, "FREE GIFT", 1);
            freeGift.gameOverPage = gameOver;
            freeGift.giftPage = gift;
            // Make.Set returns the label, so giftTimer keeps its own type.
            GOGiftTimerLabel giftTimer = Make.Set(Label<GOGiftTimerLabel>(c, "NEXT GIFT IN", 2), "freeGift", freeGift);
            Make.Set(giftTimer, "GameOverPage", gameOver);
            GOFreeStarsLabel freeStars = Label<GOFreeStarsLabel>(c, "FREE STARS", 3);
            freeStars.gameOverPage = gameOver;
            GOBuyCharacterLabel buyCharacter = Label<GOBuyCharacterLabel>(c, "NEW CHARACTER", 4);
            buyCharacter.charactersIds = Make.List(1, 2, 3, 4, 5);
            // Here the IAPButton itself is set, not its Button.
            Make.Set(buyCharacter, "iapBtn", Iap("iapBtn", buyCharacter.transform, null, buyCharacter.OnIapButtonSuccess, buyCharacter.OnIapBtnFailed));
            gameOver.labels = Make.List<GameOverLabel>(winPrize, freeGift, giftTimer, freeStars, buyCharacter, Label<GOTryModesLabel>(c, "TRY MODES", 5),
                Label<GOTryLevelsLabel>(c, "TRY LEVELS", 6), Label<GORateUsLabel>(c, "RATE US", 7), Label<GOInviteFrindsLabel>(c, "INVITE FRIENDS", 8),
                Label<GOTryOurNewGame>(c, "TRY OUR NEW GAME", 9));
            // After a level, SKIP LEVEL (priority 1) is joined by the three shared labels.
            gameOver.levelLabels = Make.List<GameOverLabel>(Label<GOSkipLevelLabel>(c, "SKIP LEVEL", 1), winPrize, freeGift, giftTimer);

            // WinPage: the labels after a finished level.
            c = Inside(win);
            win.scoreAnim = Make.Obj<ScoreAnimation>("scoreAnim", c);
            // The win labels get priorities 0 to 4.
            win.labels = Make.List<GameOverLabel>(Label<GoRatesUsWinLabel>(c, "RATE US", 0), Label<GoTryNewGameWinLabel>(c, "TRY OUR NEW GAME", 1),
                Label<GOInviteFriendsWinLabel>(c, "INVITE FRIENDS", 2), Label<GOTryLevelsWinLabel>(c, "TRY LEVELS", 3), Label<GOTryModesWinLabel>(c, "TRY MODES", 4));

            // AboutUsPage.
            about.newsletterLink = "https://example.com/newsletter";
            about.checkGamesLink = "https://example.com/games";
            about.feedbackLink = "mailto:feedback@example.com";

            // GiftPage: the gift on the first page; the stars earned and the double-gift label on the second.
            c = Inside(gift);
            Transform labeled = Make.Obj("Labeled", c).transform;
            // The first page starts active and the second inactive.
            GameObject first = Make.Obj("FirstPage", labeled), second = Make.Obj("SecondPage", labeled, false);
            Make.Set(gift, "firstPage", first);
            Make.Set(gift, "secondPage", second);
            Make.Set(gift, "anim", Make.Anim(Make.Obj("anim", first.transform), "WinGiftIdle", "OpenGiftAnimation"));
            Transform finish = Make.Obj("FinishLabels", second.transform).transform;
            // This label is active. The same label and untilNext are set on both the gift page and
            // the double-gift label.
            GOEarnedLabel giftEarned = Label<GOEarnedLabel>(finish, "EARNED", 0, true);
            GOUntilNextLabel giftUntilNext = Label<GOUntilNextLabel>(finish, "UNTIL NEXT CHARACTER");
            Make.Set(gift, "earnedLabel", giftEarned);
            Make.Set(gift, "untilNext", giftUntilNext);
            // This label is named DoubleGift, not after its class, and it starts active.
            GODoubleGiftLabel doubleGift = Label<GODoubleGiftLabel>(finish, "DOUBLE GIFT", 0, true, "DoubleGift");
            Make.Set(doubleGift, "giftPage", gift);
            Make.Set(doubleGift, "untilNext", giftUntilNext);
            Make.Set(doubleGift, "earnedLabel", giftEarned);
            // Make.Set returns doubleGift, so GetComponent finds the Button just added. The two
            // listeners run in the order they are added: CheckInternetAndShowAd first, then
            // UIData's ShowAdXX.
            Button doubleButton = Make.Set(doubleGift, "btnRef", doubleGift.gameObject.AddComponent<Button>()).GetComponent<Button>();
            doubleButton.onClick.AddListener(doubleGift.CheckInternetAndShowAd);
            doubleButton.onClick.AddListener(data.ShowAdXX);
            gift.scoreAnim = Make.Obj<ScoreAnimation>("scoreAnim", c);
            Make.Set(gift, "giftParticle", new[] { Make.Obj<ParticleSystem>("giftParticle", c) });
            // The free gift comes after 1, 5 and 10 times.
            gift.timesForFreeGift = Make.List(1, 5, 10);

            // WinAPrizePage: two batches of characters to win, and the prize opening on the second page.
            c = Inside(prize);
            // The first batch holds characters 1 and 3, the second characters 4 and 5.
            prize.batches = new[] { new CharactersList { characters = Make.List(1, 3) }, new CharactersList { characters = Make.List(4, 5) } };
            Child(prize, "firstPage", c);
            // The prize animation sits under the second page, which starts inactive.
            Make.Set(prize, "openePrizeAnim", Make.Anim(Make.Obj("openePrizeAnim", Child(prize, "secondPage", c, false).transform), "OpenPrize"));
            Make.Set(prize, "giftParticle", new[] { Make.Obj<ParticleSystem>("giftParticle", c) });

            // The popups, in UIManager's order, each with its widgets under an inactive Background.
            Make.Set(ui, "informationPopup", Popup<InformationPopup>());
            Make.Set(ui, "confPopup", Popup<ConfirmationPopup>());
            Make.Set(ui, "unlockLevelPopup", Popup<UnlockLevelPopup>());
            SoundPopup sound = Popup<SoundPopup>();
            Make.Set(sound, "selectedColor", Color.white);
            Make.Set(sound, "deselectedColor", new Color(0.5f, 0.5f, 0.5f));
            // The three track toggles share this group under the popup's Background.
            ToggleGroup tracks = Make.Obj<ToggleGroup>("Tracks", Inside(sound));
            Make.Set(sound, "toggleList", Enumerable.Range(1, 3).Select(i => Track(i, tracks)).ToList());
            Make.Set(ui, "soundPopup", sound);
            Make.Set(ui, "reviewPopup", Make.Set(Popup<ReviewPopup>(), "winPage", win));
            Make.Set(ui, "invitePopup", Popup<InvitePopup>());
            VipPopup vip = Popup<VipPopup>();
            vip.levelSelector = levels;
            Make.Set(vip, "iapBtn", Iap("VipIAP", Inside(vip), "dunkVIP", vip.OnIapBtnPressed, vip.OnIapBtnFailed).GetComponent<Button>());
            Make.Set(ui, "vipPopup", vip);
            NotificationPopup notification = Popup<NotificationPopup>();
            Make.Set(ui, "notificationPopup", Make.Set(notification, "container", Inside(notification).gameObject));
            ui.levelSelector = levels;
            Make.Set(ui, "fetchPopup", Popup<FetchPopup>());
            // This second InformationPopup gets its own name; otherwise it would share the class
            // name with the first.
            ui.buyCharInfoPopup = Popup<InformationPopup>("BuyCharInfoPopup");
            NextStarPopup nextStar = ui.nextStarPopup = Popup<NextStarPopup>();
            // The field names are used as spelled. The i-th star object is paired with the i-th
            // animation field.
            string[] stars = { "oneStar", "secondStar", "thridStar" }, starAnimations = { "firstStarAnimation", "secondStarAnimation", "thirdStartAnimation" };
            for (int i = 0; i < 3; i++) Make.Set(nextStar, starAnimations[i], Make.Anim(Child(nextStar, stars[i], Inside(nextStar)), "StarAnimation"));
            // The popup's privacy text is loaded from the Resources asset named Privacy.
            Make.Set(ui, "privacyPopup", Make.Set(Popup<PrivacyPopup>(), "privacyFile", Resources.Load<TextAsset>("Privacy")));

            // The double-tap hint and the camera flash.
            Text hint = Make.Obj<Text>("DoubleTapHint", manager, false);
            // The hint starts inactive, and UIManager keeps its GameObject.
            hint.text = "Double tap!";
            Make.Set(ui, "doubleTapHint", hint.gameObject);
            CameraFlash flash = Make.Obj<CameraFlash>("CameraFlash", manager);
            // The flash image starts inactive.
            Make.Set(ui, "cameraFlash", Make.Set(flash, "flashImage", Make.Obj<Image>("flashImage", flash.transform, false)));

            // Blank widgets and art for every engine field still empty; pages and popups without animations.
            foreach (MonoBehaviour script in ui.GetComponentsInChildren<MonoBehaviour>(true).Where(m => m.GetType().Assembly == typeof(UIManager).Assembly))
            {
                // Only scripts from UIManager's assembly get blanks. A page's or popup's blanks go
                // under its Container or Background, so they hide with it.
                Make.Blanks(script, script is AbstractMenuPage || script is MenuPopup ? Inside(script) : script.transform);
            }
            // This runs after the blanks are made, because NoAnimation casts the field's value and
            // takes its GameObject.
            foreach (AbstractMenuPage page in ui.menuPages) NoAnimation(page, "panelAnimation");
            // Passing true includes the inactive popups.
            foreach (MenuPopup popup in ui.GetComponentsInChildren<MenuPopup>(true)) NoAnimation(popup, "anim");
        }

        // A page: a child of UIManager named as its class, its widgets under an inactive Container.
        private static T Page<T>() where T : AbstractMenuPage
        {
            T page = Make.Obj<T>(typeof(T).Name, manager);
            // The Container starts inactive. The host's OnScreen treats a page's buttons as
            // pressable only while this object is active.
            return Make.Set(page, "container", Make.Obj("Container", page.transform, false));
        }

        // A popup: a child of UIManager named as its class, its widgets under an inactive Background.
        private static T Popup<T>(string name = null) where T : MenuPopup
        {
            T popup = Make.Obj<T>(name ?? typeof(T).Name, manager);
            // The Background starts inactive, so the popup is closed; the host's show lists it
            // only while the Background is active.
            return Make.Set(popup, "background", Make.Obj("Background", popup.transform, false));
        }

        // Where a page's or a popup's widgets go: its Container or its Background.
        private static Transform Inside(Component owner)
        {
            // Only objects built by Page or Popup have these fields. A MenuPopup reads background,
            // and anything else reads container.
            return ((GameObject)Make.Get(owner, owner is MenuPopup ? "background" : "container")).transform;
        }

        // A game-over label named as its class, inactive unless said, with its two animations and its caption.
        private static T Label<T>(Transform parent, string caption, int priority = 0, bool active = false, string name = null) where T : GameOverLabel
        {
            T label = Make.Obj<T>(name ?? typeof(T).Name, parent, active);
            // PriorityLevel takes the priority passed in, which defaults to 0.
            label.PriorityLevel = priority;
            label.anim = Make.Anim(label.gameObject, "LabelAnimation", "LabelAnimationDelayed");
            return Make.Set(label, "uiText", Make.Text("uiText", label.transform, caption));
        }

        // An object named after the field it fills.
        private static GameObject Child(Component owner, string field, Transform parent, bool active = true)
        {
            GameObject go = Make.Obj(field, parent, active);
            Make.Set(owner, field, go);
            return go;
        }

        // A store button: its Button asks the store, as Unity IAP's button does, and the store answers the listeners.
        private static IAPButton Iap(string name, Transform parent, string productId, UnityAction<Product> complete, UnityAction<Product, PurchaseFailureReason> failed)
        {
            IAPButton iap = Make.Obj<IAPButton>(name, parent);
            iap.productId = productId;
            iap.onPurchaseComplete.AddListener(complete);
            iap.onPurchaseFailed.AddListener(failed);
            // Clicking the Button calls PurchaseProduct, so the host's press reaches the store
            // through the Button's listeners.
            iap.gameObject.AddComponent<Button>().onClick.AddListener(iap.PurchaseProduct);
            return iap;
        }

        // The level buttons of one list, in order, each unlocking the next.
        private static Transform LevelButtons<T>(string name, Transform parent, string prefix, string[] levels, PlayerType type) where T : LevelSelectorBase
        {
            Transform list = Make.Obj(name, parent).transform;
            // Buttons are numbered from 1: prefix Level gives Level1, Level2, and so on.
            T[] buttons = levels.Select((level, i) => Make.Obj<T>(prefix + (i + 1), list)).ToArray();
            for (int i = 0; i < buttons.Length; i++)
            {
                Make.Set(buttons[i], "level", levels[i]);
                Make.Set(buttons[i], "world", World.Normal);
                Make.Set(buttons[i], "PlayerVisual", PlayerVisuals.OneBall);
                Make.Set(buttons[i], "playerType", type);
                Make.Set(buttons[i], "topToBottom", true);
                Make.Set(buttons[i], "continueThreshold", 2);
                // Each button unlocks the one after it. The last button's unlockLevel is null.
                Make.Set(buttons[i], "unlockLevel", i + 1 < buttons.Length ? buttons[i + 1] : null);
                buttons[i].anim = Make.Anim(buttons[i].gameObject, "UnlockedLevelAnimation");
            }
            return list;
        }

        // One mode of GamemodsPage: its levels, its endless level and the scores of its three stars.
        private static ModData Mode(PlayerType type, Transform parent)
        {
            // The name joins the enum name, for example Mode_LimitPlayer.
            ModData mode = Make.Obj<ModData>("Mode_" + type, parent);
            mode.playerType = type;
            mode.world = World.Normal;
            mode.playerVisual = PlayerVisuals.OneBall;
            mode.levels = Levels.ModeLevels(type);
            mode.endlessLevel = Levels.ModeEndless(type);
            // Every mode gets the same star limits of 5, 10 and 20.
            Make.Set(mode, "firstStarLimit", 5);
            Make.Set(mode, "secondStarLimit", 10);
            return Make.Set(mode, "thirdStarLimit", 20);
        }

        // One music track of SoundPopup: a toggle and its label.
        private static SpinToggle Track(int number, ToggleGroup group)
        {
            SpinToggle track = Make.Obj<SpinToggle>("Track" + number, group.transform);
            Toggle toggle = track.gameObject.AddComponent<Toggle>();
            toggle.group = group;
            // The listener ignores the toggle's new value and passes a zero-based index, so Track1
            // gives 0. The host's press sets isOn, which fires this listener.
            toggle.onValueChanged.AddListener(on => track.OnStateChange(number - 1));
            return Make.Set(track, "label", Make.Text("label", track.transform, "Track " + number));
        }

        private static RectTransform Rect(string name, Transform parent)
        {
            RectTransform rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
            // Passing false keeps the rect's local values instead of its world position.
            rect.SetParent(parent, false);
            return rect;
        }

        // Drops the blank animation of a page or popup, so that it shows and hides at once.
        private static void NoAnimation(Component owner, string field)
        {
            // DestroyImmediate removes the animation's object at once, not at the end of the
            // frame. The field is then set to null.
            Object.DestroyImmediate(((Animation)Make.Get(owner, field)).gameObject);
            Make.Set(owner, field, null);
        }
    }
}
