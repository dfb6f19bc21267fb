using System.Collections.Generic;
using UnityEngine.Analytics;
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
#if KIIP
using Kiip;
#elif UNITY_IOS
using UnityEngine.iOS;
#else
using DeadMosquito.AndroidGoodies;
#endif

public class GameManager : MonoBehaviour
{
    private static GameManager instance;

    [HideInInspector]
    public bool hasSavedGames = false;
    private int lostGamesCounter;
    private bool fromCheckpoint = false;
    public bool watchContinuePopup = false;

    public DesignModesInfo defaultSettings;
    public List<DesignModesInfo> cohortList;
    // list of skins
    private List<PlayerSkin> defaultPlayerSkins;

    public List<LevelsAndModes> endlessListNames;
    public LevelInfo MainEndlessLevel;

    public SocialManager social;
    public AdsManager adsManager;
    public NetworkAvailable network;
    public LayerPrefab deathLayer;
    public bool newBestScore;
    [SerializeField] private string levelsForKiip;

    public static GameManager Instance => instance;
    public bool CanVibrate => userData.IsVibrationOn;
    public bool UseSwishAnim
    {
        get
        {
            int cohortIndex = userData.CohortId;
            if (cohortIndex == -1)
                return defaultSettings.useCohortSwish;
            return cohortList[cohortIndex].useCohortSwish;
        }
    }

    [HeaderAttribute("Checkpoint Conditions")]
    public int FirstGiftCoins = 125;
    public int GiftCoins = 25;
    public int CoinsToBuyCharacter = 120;
    public float deathTime = 5f;
    [SerializeField] private int storeBtnAnimStartSession = 2;
    [SerializeField] private int storeBtnAnimEndSession = 8;

    public int CoinMultiplier { get; private set; }
    public int PlaysLost { get; private set; }
    public int PlaysWon { get; private set; }
    public int PlayedGames
    {
        get
        {
            return playedGames;
        }

        private set
        {
            playedGames = value;
            userData.TotalGamesPlayed += 1;
        }
    }

    public bool PlayBtnAnim
    {
        get
        {
            return userData.TotalLogin >= storeBtnAnimStartSession && userData.TotalLogin % 2 == 1 && userData.TotalLogin <= storeBtnAnimEndSession;
        }
    }

    [SerializeField]
    public LevelLoader levelLoader;
    [SerializeField]
    private EnvironmentManager environment;

    public AudioManager audioManager;
    public PlayerManager playerManager;

    public LevelInfo currentLevel;
    public UserData userData;
    private int playedGames;
    private int passedBaskets;

    public LevelParameters currentPageLevel;
    public int LevelCollectedCoins = 0;
    public ParticleSystem starsParticle;

    public bool FromGame = false;

    private int totalCoins;
    private int levelCollectCoins;
    private int bestScore;
    public bool fromTutorial;
    private bool wasFromLevel;

    public int PassedBaskets
    {
        get
        {
            return passedBaskets;
        }
        set
        {
            if (passedBaskets != -1)
                passedBaskets += 1;
        }
    }

    public int TotalCoins
    {
        get
        {
            return totalCoins;
        }
    }
    public int LevelCollectCoins
    {
        get
        {
            return levelCollectCoins;
        }
    }
    public int ActualScore
    {
        get
        {
            return levelCollectCoins / CoinMultiplier;
        }
    }

    public int BestScore
    {
        get
        {
            return bestScore;
        }
        set
        {
            if (value > bestScore)
            {
                bestScore = value;

                userData.MaxScore = bestScore;
                social.PostToLeaderboard(bestScore, currentLevel.currentGameplay, currentLevel.world);
            }
        }
    }

    public bool AdsRemoved => userData.RemoveAds;
    void Awake()
    {
        Debug.unityLogger.logEnabled = true;
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        userData = new UserData(endlessListNames, defaultPlayerSkins);
        hasSavedGames = userData.LoadData();

        if (!hasSavedGames)
        {
            SetABTestingCohort(true);
        }
        else if (userData.CohortId == -1)
        {
            SetABTestingCohort(false);
        }

        bestScore = userData.MaxScore;
        totalCoins = userData.TotalCoins;
        CoinMultiplier = userData.CoinMultiplier;

        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;

        EventManager.Instance.onPlayerCreated += OnPlayerCreated;
        EventManager.Instance.onPlayerCoin += OnPlayerCollectCoin;
        EventManager.Instance.onPlayerDeath += OnPlayerDead;
        EventManager.Instance.onStartGame += OnStartGame;
        EventManager.Instance.onFinishLevel += OnLevelFinish;
        EventManager.Instance.onPlayerDeathA += CheckPlayerDead;
        Input.multiTouchEnabled = false;
    }

    private void SetABTestingCohort (bool _isNewUser)
    {
        DesignModesInfo myCohort;
        string logString;
        Dictionary<string, object> logData;

        //start an "& B" to each new install
        if (_isNewUser)
        {
            myCohort = GetInfoForCohort(null);
        }
        // the "control group" - you know the ones..
        else
        {
            myCohort = defaultSettings;
        }

        userData.MainEndless = myCohort.gameplay.Level;
        userData.CurrentPlayerType = myCohort.gameplay.PlayerType;
        userData.CohortId = myCohort.designModeId;

        logString = "set cohort" ;
        logData = new Dictionary<string, object>
        {
            {"cohort name", myCohort.cohortName }
        };

        Analytics.CustomEvent(logString, logData);
    }

    private DesignModesInfo GetInfoForCohort (string _cohortName)
    {
        if (string.IsNullOrEmpty (_cohortName))
        {
            DesignModesInfo info = cohortList [UnityEngine.Random.Range (0, cohortList.Count)];
            userData.IsVibrationOn = info.useVibration;
            return info;
        }

        for (int i = 0; i < cohortList.Count; ++i)
        {
            if (_cohortName == cohortList [i].cohortName)
                return cohortList [i];
        }

        return defaultSettings;
    }

    public PlayerSkin GetCurrentModePlayerSkin ()
    {
        var index = userData.CohortId;
        if (index == -1)
        {
            return defaultSettings.skin;
        }
        return cohortList [index].skin;
    }

    public DesignModesInfo GetCohortModeById (int _cohortId)
    {
        foreach (DesignModesInfo p in cohortList)
        {
            if (p.designModeId == _cohortId)
            {
                return p;
            }
        }

        return defaultSettings;
    }

    void Start()
    {
        Resources.LoadAll("Textures/ui/Tutorial", typeof(Texture2D));
        MainEndlessLevel = new LevelInfo(World.Normal, userData.CurrentPlayerType, PlayerVisuals.OneBall, Instance.userData.MainEndless, true, false, false, 0, 0, BestScore, true, null, (_score) =>
        {
            if (_score / CoinMultiplier > BestScore)
            {
                BestScore = _score / CoinMultiplier;
            }

            print("00000000000000");
            UIManager.Instance.ChangePage((int)MenuPages.GAMEOVER);
        });

        UIManager.Instance.ChangePage((int)MenuPages.LOADING);
    }

    public void PlayMainEndless()
    {
        EventManager.Instance.SendOnStartGameEvent(MainEndlessLevel, true);
    }

    public void LoadDefault()
    {
        levelLoader.LoadLevel(MainEndlessLevel.level, true, 0, true);
        environment.ResetPosition();
    }

    public void DebugChangeEnvironmentColor(string r,string g,string b)
    {
        float red = !string.IsNullOrEmpty(r)? float.Parse(r) / 255f : environment.MoovingBgColor.r;
        float green = !string.IsNullOrEmpty(g) ? float.Parse(g) / 255f : environment.MoovingBgColor.g;
        float blue = !string.IsNullOrEmpty(b) ? float.Parse(b) / 255f : environment.MoovingBgColor.b;
        Color myColor = new Color(red, green, blue);

        environment.MoovingBgColor = myColor;
    }

    public void DebugChangeEnvironmentColor(Color _color)
    {
        environment.MoovingBgColor = _color;
    }

    //called by store manager when iap transaction completes OK
    public void OnPurchaseCompleted(Product _prod)
    {
        social.RestorePurchase(_prod.definition.id);
    }

    //called by store manager when iap transaction fails
    public void OnIapBtnFailed(Product _prod, PurchaseFailureReason _reason)
    {
        Debug.Log("Allavex: purchase failed for: " + _prod.definition.id + "with reason: " + _reason);
    }

    public void RemoveAds()
    {
        userData.RemoveAds = true;
    }

    public void BuyCharacter(int _index)
    {
        UnlockCharacter(_index);
        totalCoins -= CoinsToBuyCharacter;
        if (totalCoins <= 0)
        {
            totalCoins = 0;
        }
        userData.TotalCoins = totalCoins;
    }

    public void UnlockCharacter(int _index)
    {
        userData.UnlockCharacter(_index);

        if (UIManager.Instance.currentPageIndex == (int)MenuPages.CHARACTER_SELECT)
        {
            var page = UIManager.Instance.currentPage as CharacterSelectPage;
            page.Refresh();
        }

        if (UIManager.Instance.currentPageIndex == (int)MenuPages.GAMEOVER)
        {
            EventManager.Instance.SendOnBuyComplete();
        }
    }

    public void AddFreeStars(int _freeStars)
    {
        totalCoins += _freeStars;
        userData.TotalCoins = totalCoins;
    }

    public void SetLevelTarget(Transform _target)
    {
        levelLoader.target = _target;
    }

    public void SetPlayerSkin(int _index)
    {
        playerManager.currentSkin = _index;
        userData.CurrentCharacter = _index;
    }

    void OnStartGame(LevelInfo _levelInfo, bool _main)
    {
        FromGame = true;
        if (!_main)
        {
            levelLoader.Clear();

            levelLoader.LoadLevel(_levelInfo.level, _levelInfo.topToBottom, 0, true);
        }

        levelCollectCoins = 0;
        passedBaskets = 0;
        currentLevel = _levelInfo;
        watchContinuePopup = false;
        EventManager.Instance.onGameStarted();
    }

    void OnLevelFinish()
    {
        if (currentLevel == null)
            return;

        if (!fromTutorial)
        {
            PlaysWon += 1;
        }
        CheckFinishLevel();
        totalCoins += levelCollectCoins;
        userData.TotalCoins = totalCoins;
        if (Instance != null)
        {
            if (Instance.CanVibrate)
            {
                Handheld.Vibrate();
            }
        }
        if (!fromTutorial)
        {
            UIManager.Instance.ChangePage((int)MenuPages.WIN);
            PlayedGames += 1;
        }
        else
        {
            currentLevel.OnFinish();
            fromTutorial = false;
            userData.PlayedTutorial = true;
        }
        fromCheckpoint = false;
        watchContinuePopup = false;

        CheckKiipReward();
        Debug.Log("PlaysWon: " + PlaysWon);
        EventManager.Instance.onGameEnded();
    }

    void CheckFinishLevel()
    {
        if (currentLevel == null)
            return;

        string logString = "about5.LevelFinished";
        Dictionary<string, object> logData = new Dictionary<string, object>
        {
            {"GameMode", currentLevel.currentGameplay.ToString("g") },
            {"Level", currentLevel.levelIndex },
            {"IsMode", currentLevel.isMode },
            {"IsExtreme", currentLevel.isExtreme }
        };

        Analytics.CustomEvent(logString, logData);
    }

    void OnPlayerCreated(PlayerManager _playerMan)
    {
        playerManager = _playerMan;
    }

    void OnPlayerDead()
    {
        Invoke("AfterPlayerDeath", 1f);
    }

    void CheckPlayerDead(string _layerName)
    {
        if (currentLevel != null)
        {
            if (currentLevel.isendless)
            {
                if (ActualScore == 10)
                {
                    return;
                }
            }
            else
            {
                string logString = "about5.PlayerDeath";
                Dictionary<string, object> logData = new Dictionary<string, object> {
                {"GameMode", currentLevel.currentGameplay.ToString("g") },
                {"Level", currentLevel.levelIndex },
                {"IsMode", currentLevel.isMode },
                {"IsExtreme", currentLevel.isExtreme },
                {"CurrentCharacter", playerManager.playerSkins[playerManager.currentSkin].name },
                {"CurrentSkin", currentLevel.visual.ToString() }
                };
                Analytics.CustomEvent(logString, logData);
            }
        }
    }

    void OnPlayerCollectCoin(int _points)
    {
        levelCollectCoins += (_points * CoinMultiplier);
        PassedBaskets += 1;
    }

    public void SetCoinModifier(int _value)
    {
        CoinMultiplier = _value;
        userData.CoinMultiplier = _value;
    }
    void AfterPlayerDeath()
    {
        if (!fromCheckpoint)
        {
            if ((!currentLevel.isMode && !currentLevel.isendless && LevelContinueCheck())
            || (currentLevel.isendless && ActualScore > 1))
            {
                fromCheckpoint = true;
                print("结束没掉");
                GameOver();
                return;
            }
        }
        GameOver();
    }

    bool LevelContinueCheck()
    {
        if (passedBaskets >= currentLevel.continuePopupThreshold)
        {
            wasFromLevel = true;
            passedBaskets = -1;
            return true;
        }
        else
        {
            wasFromLevel = false;
            return false;
        }
    }
    void GameOver()
    {
        UIData._Instance.ShowAd("show");
        Debug.Log("End game ");
        if (!fromTutorial)
        {
            PlaysLost += 1;
            PlayedGames += 1;
        }

        totalCoins += levelCollectCoins;
        userData.TotalCoins = totalCoins;
        passedBaskets = 0;

        currentLevel.OnLose(levelCollectCoins);
        EventManager.Instance.onGameEnded();
        watchContinuePopup = false;
        fromCheckpoint = false;
    }
    void OnInterstitialComplete()
    {
        UnityEngine.Debug.Log("Interstitial Called");
    }

    public void RegisterGiftNotification()
    {
    }

    public void RegisterReminderNotifications()
    {
        Debug.Log("Registering");
    }

    public void CancelLocalNotifications()
    {
    }

    void OnApplicationPause(bool _status)
    {
        if (_status)
        {
            PlaysLost = 0;
            playedGames = 0;
            PlaysWon = 0;
        }
        else
        {
            userData.TotalLogin += 1;
        }
    }

    void CheckKiipReward()
    {
    }
}
