/*
 * Holds the player's saved profile in memory and mirrors it to PlayerPrefs. Each scalar property
 * setter writes its own key at once, while the per-mode records, unlocked characters and
 * finished-level lists are serialized as SimpleJSON arrays by the Save methods. LoadData chooses
 * between reading an existing profile and writing first-run defaults, using the presence of the
 * MaxScore key as the marker. Per-mode progress lives in ModsLevels, keyed by player type and
 * world; the mode setters update it and save after each real change. Some setters reach into
 * GameManager's audio manager, so the game manager must exist before loading.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Plain C# class, not a MonoBehaviour, so it is built with new and then filled by LoadData.
/// Loading writes many fields directly to skip the PlayerPrefs write their property setter would
/// make.
/// </summary>
public class UserData
{
    private bool soundOn = true;
    private bool musicOn = true;
    private int totalLogin;
    private int totalGamesPlayed;
    private int maxScore;
    private int currentUnlockedLevel;
    private int unlockedExtremeLevel;
    private int totalCoins;
    private bool rated;
    private bool reviewed;
    private bool firstFreeStars;
    private int gameModeTaps;
    private int lastTimeFreeGift;
    private int musicTrack;
    private bool playedTutorial;
    private int currentCharacter;
    /// <summary>
    /// Holds -1 when no CohortId key was ever saved.
    /// </summary>
    private int cohortId;
    private int characterBatch;
    /// <summary>
    /// Enum name as text, parsed back to PlayerType on every read of CurrentPlayerType and stored
    /// under the UserDefaultPlayer key.
    /// </summary>
    private string currentPlayerType;
    private string mainEndless = string.Empty;
    private int coinMultiplier = 1;
    private bool removeAds;
    private DateTime openGiftTimer;
    private bool playedModes;
    private bool unlockedAllLevels;
    private bool firstGiftOpened;
    private bool displayModeLabel = true;
    private bool fisrtTimeInDoubleTap = true;
    private int notificationPopupStatus;
    private int doubleTapTimesViewed;
    private bool completedChTutorial;
    private bool isVibrationOn;
    /// <summary>
    /// Kept as an int; only the value 1 counts as enabled.
    /// </summary>
    private int isABTestingEnabled;

    /// <summary>
    /// Per-mode progress keyed by GetLevelName, e.g. PlayerType.Default01 in World.Normal gives
    /// Default01_Normal. Persisted as one JSON array under the levels key by SaveModLevels.
    /// </summary>
    private Dictionary<string, LevelInformation> ModsLevels = new Dictionary<string, LevelInformation>();

    /// <summary>
    /// Ids of unlocked characters, persisted under the characters key; UnlockCharacter keeps it
    /// free of duplicates.
    /// </summary>
    public List<int> characters = new List<int>();

    /// <summary>
    /// Finished normal and extreme level numbers, persisted under CompletedLevels and
    /// CompletedExtremeLevels.
    /// </summary>
    public List<int> levelFinished = new List<int>();
    public List<int> extremeLevelFinished = new List<int>();

    private List<LevelsAndModes> mainEndlessList = new List<LevelsAndModes>();
    private List<PlayerSkin> defaultPlayerSkins = new List<PlayerSkin>();


    public bool IsVibrationOn
    {
        get { return isVibrationOn; }
        set
        {
            isVibrationOn = value;
            // Bools are stored as the text True or False from ToString, which LoadUserData reads
            // back with bool.Parse.
            PlayerPrefs.SetString("isVibrationOn", value.ToString());
        }
    }

    public int DoubleTapTimesViewed
    {
        get { return doubleTapTimesViewed; }
        set
        {
            doubleTapTimesViewed = value;
            PlayerPrefs.SetInt("doubleTapTimesViewed", value);
        }
    }

    public int NotificationPopupStatus
    {
        get { return notificationPopupStatus; }
        set
        {
            notificationPopupStatus = value;
            PlayerPrefs.SetInt("NotificationPopupStatus", value);
        }
    }

    public bool CompletedChTutorial
    {
        get { return completedChTutorial; }
        set
        {
            completedChTutorial = value;
            // Stored as Yes or No, unlike the other flags; LoadUserData treats any value other
            // than Yes, including a missing key, as false.
            PlayerPrefs.SetString("CompletedChTutorial", (value == false) ? "No" : "Yes");
        }
    }

    public int CoinMultiplier
    {
        get { return coinMultiplier; }
        set
        {
            coinMultiplier = value;
            PlayerPrefs.SetInt("CoinMultiplier", coinMultiplier);
        }
    }

    public PlayerType CurrentPlayerType
    {
        // Parses the stored name on every read; Enum.Parse throws if the text is not a PlayerType
        // name, so currentPlayerType must be set before this getter is used.
        get { return (PlayerType) Enum.Parse(typeof(PlayerType), currentPlayerType); }
        set
        {
            currentPlayerType = value.ToString();
            PlayerPrefs.SetString("UserDefaultPlayer", currentPlayerType);
        }
    }

    public bool FisrtTimeInDoubleTap
    {
        get { return fisrtTimeInDoubleTap; }
        set
        {
            fisrtTimeInDoubleTap = value;
            PlayerPrefs.SetString("FisrtTimeInDoubleTap", value.ToString());
        }
    }

    public bool PlayedTutorial
    {
        get { return playedTutorial; }
        set
        {
            playedTutorial = value;
            PlayerPrefs.SetString("PlayedTutorial", value.ToString());
        }
    }

    public bool SoundOn
    {
        get { return soundOn; }
        set
        {
            soundOn = value;
            // Also updates the audio manager, so GameManager.Instance and its audioManager must
            // exist whenever this setter runs, including during LoadData.
            GameManager.Instance.audioManager.IsSoundStopedByUser = !value;
            PlayerPrefs.SetString("SoundOn", value.ToString());
        }
    }

    public bool DisplayModeLabel
    {
        get { return displayModeLabel; }
        set
        {
            displayModeLabel = value;
            PlayerPrefs.SetString("DisplayModeLabel", value.ToString());
        }
    }

    public bool FirstGiftOpened
    {
        get { return firstGiftOpened; }
        set
        {
            firstGiftOpened = value;
            PlayerPrefs.SetString("FirstGiftOpened", value.ToString());
        }
    }

    public bool MusicOn
    {
        get { return musicOn; }
        set
        {
            musicOn = value;
            // Same audio manager dependency as SoundOn.
            GameManager.Instance.audioManager.IsMusicStopedByUser = !value;
            PlayerPrefs.SetString("MusicOn", value.ToString());
        }
    }

    public bool RemoveAds
    {
        get { return removeAds; }
        set
        {
            removeAds = value;
            PlayerPrefs.SetString("RemoveAds", value.ToString());
        }
    }

    public bool UnlockedAllLevels
    {
        get { return unlockedAllLevels; }
        set
        {
            unlockedAllLevels = value;
            PlayerPrefs.SetString("UnlockedAllLevels", value.ToString());
        }
    }

    public int MusicTrack
    {
        get { return musicTrack; }
        set
        {
            musicTrack = value;
            PlayerPrefs.SetInt("MusicTrack", value);
        }
    }

    public int MaxScore
    {
        get { return maxScore; }
        set
        {
            maxScore = value;
            PlayerPrefs.SetInt("MaxScore", value);
        }
    }

    public int TotalCoins
    {
        get { return totalCoins; }
        set
        {
            totalCoins = value;
            PlayerPrefs.SetInt("TotalCoins", value);
        }
    }

    public int TotalGamesPlayed
    {
        get { return totalGamesPlayed; }
        set
        {
            totalGamesPlayed = value;
            PlayerPrefs.SetInt("TotalGamesPlayed", totalGamesPlayed);
        }
    }

    public int TotalLogin
    {
        get { return totalLogin; }
        set
        {
            totalLogin = value;
            PlayerPrefs.SetInt("TotalLogin", totalLogin);
        }
    }

    public int CurrentUnlockedLevel
    {
        get { return currentUnlockedLevel; }
        set
        {
            currentUnlockedLevel = value;
            PlayerPrefs.SetInt("UnlockedLevel", value);
        }
    }

    public int UnlockedExtremeLevel
    {
        get { return unlockedExtremeLevel; }
        set
        {
            unlockedExtremeLevel = value;
            PlayerPrefs.SetInt("UnlockedExtremeLevel", value);
        }
    }

    public bool Rated
    {
        get { return rated; }
        set
        {
            rated = value;
            PlayerPrefs.SetString("rated", value.ToString());
        }
    }

    public bool Reviewed
    {
        get { return reviewed; }
        set
        {
            reviewed = value;
            PlayerPrefs.SetString("Reviewed", value.ToString());
        }
    }

    public bool FirstFreeStars
    {
        get { return firstFreeStars; }
        set
        {
            firstFreeStars = value;
            PlayerPrefs.SetString("FirstFreeStars", value.ToString());
        }
    }

    public int GameModeTaps
    {
        get { return gameModeTaps; }
        set
        {
            gameModeTaps = value;
            PlayerPrefs.SetInt("GameModeTaps", value);
        }
    }

    public DateTime OpenGiftTimer
    {
        get { return openGiftTimer; }
        set
        {
            openGiftTimer = value;
            // Stored as the ToBinary long written as text, so both ticks and DateTimeKind survive;
            // LoadUserData rebuilds it with DateTime.FromBinary.
            PlayerPrefs.SetString("FreeGiftTime", value.ToBinary().ToString());
        }
    }

    public int LastTimeFreeGift
    {
        get { return lastTimeFreeGift; }
        set
        {
            lastTimeFreeGift = value;
            PlayerPrefs.SetInt("LastTimeGift", value);
        }
    }

    public int CurrentCharacter
    {
        get { return currentCharacter; }
        set
        {
            currentCharacter = value;
            PlayerPrefs.SetInt("CurrentCharacter", currentCharacter);
        }
    }

    public int CohortId
    {
        get { return cohortId; }
        set
        {
            cohortId = value;
            PlayerPrefs.SetInt("CohortId", cohortId);
        }
    }

    public int CharacterBatch
    {
        get { return characterBatch; }
        set
        {
            characterBatch = value;
            PlayerPrefs.SetInt("CharacterBatch", characterBatch);
        }
    }

    public string MainEndless
    {
        get { return mainEndless; }
        set
        {
            mainEndless = value;
            PlayerPrefs.SetString("MainEndless", mainEndless);
        }
    }

    public bool PlayedModes
    {
        get { return playedModes; }
        set
        {
            playedModes = value;
            PlayerPrefs.SetString("PlayedModes", value.ToString());
        }
    }

    public bool IsABTestingEnabled
    {
        // Read-only: the flag is set to 1 by InitABTesting on a first run and otherwise loaded
        // from EnableABTesting, where a missing key reads as 0.
        get { return isABTestingEnabled == 1; }
    }

    /// <summary>
    /// Keeps references to the passed lists rather than copies, so later changes the caller makes
    /// to them are visible here.
    /// </summary>
    public UserData(List<LevelsAndModes> _endlessList, List<PlayerSkin> _defaulPlayerSkins)
    {
        mainEndlessList = _endlessList;
        defaultPlayerSkins = _defaulPlayerSkins;
    }

    /// <summary>
    /// Writes only the four JSON-serialized collections; the scalar properties were already
    /// persisted by their setters.
    /// </summary>
    public void SaveData()
    {
        SaveModLevels();
        SaveCharacters();
        SaveNormalLevels();
        SaveExtremeLevels();
    }

    /// <summary>
    /// Returns true when an existing profile was read and false when defaults were written.
    /// LoadDefaultData sets MaxScore through its setter, which creates the marker key, so the next
    /// call takes the load path.
    /// </summary>
    public bool LoadData()
    {
        if (PlayerPrefs.HasKey("MaxScore"))
        {
            LoadUserData();

            return true;
        }
        else
        {
            LoadDefaultData();
        }

        return false;
    }

    /// <summary>
    /// Returns the live LevelInformation for the mode, or null when the key is missing. Changes a
    /// caller makes to it alter ModsLevels directly but are only written on the next SaveData or
    /// SaveModLevels.
    /// </summary>
    public LevelInformation GetModInfo(PlayerType _type, World _world)
    {
        string gameModeName = GetLevelName(_type, _world);
        Debug.Log("Game Mode Name: " + gameModeName);
        if (ModsLevels.ContainsKey(gameModeName))
        {
            return ModsLevels[gameModeName];
        }

        return null;
    }


    /// <summary>
    /// Returns -1 when the mode has no record.
    /// </summary>
    public int GetModUnlockedLevel(PlayerType _type, World _world)
    {
        string lvlName = GetLevelName(_type, _world);

        if (ModsLevels.ContainsKey(lvlName))
        {
            return ModsLevels[lvlName].currentUnlockedLevel;
        }

        return -1;
    }

    /// <summary>
    /// Returns the stored list itself, not a copy, or null for an unknown mode.
    /// </summary>
    public List<int> GetModFinishedLevel(PlayerType _type, World _world)
    {
        string lvlName = GetLevelName(_type, _world);

        if (ModsLevels.ContainsKey(lvlName))
        {
            return ModsLevels[lvlName].finishedLevels;
        }

        return null;
    }

    /// <summary>
    /// Best endless score for the mode, or -1 when the mode has no record.
    /// </summary>
    public int GetModeEndless(PlayerType _type, World _world)
    {
        string lvlName = GetLevelName(_type, _world);
        if (ModsLevels.ContainsKey(lvlName))
        {
            return ModsLevels[lvlName].endlessMaxScore;
        }

        return -1;
    }

    /// <summary>
    /// Adds and saves only a new id; unlocking an already owned character writes nothing.
    /// </summary>
    public void UnlockCharacter(int i)
    {
        if (!characters.Contains(i))
        {
            characters.Add(i);
            SaveCharacters();
        }
    }

    /// <summary>
    /// Joins the enum names with an underscore, e.g. TimePlayer and Normal give TimePlayer_Normal.
    /// Renaming an enum member changes the key, and ReinitModLevels then drops the record saved
    /// under the old name on the next load.
    /// </summary>
    private string GetLevelName(PlayerType _type, World _world)
    {
        return _type.ToString() + "_" + _world.ToString();
    }

    /// <summary>
    /// Only raises the unlocked level: with 3 stored, 5 is stored and saved while 2 is ignored.
    /// After UnlockAllLevels the stored Int32.MaxValue is never exceeded. Unknown modes are ignored
    /// without error.
    /// </summary>
    public void SetModUnlockedLevel(PlayerType _playerType, World _world, int _level)
    {
        string lvlName = GetLevelName(_playerType, _world);
        if (ModsLevels.ContainsKey(lvlName))
            if (ModsLevels[lvlName].currentUnlockedLevel < _level)
            {
                ModsLevels[lvlName].currentUnlockedLevel = _level;
                SaveData();
            }
    }

    /// <summary>
    /// Records each level once; finishing it again neither adds nor saves.
    /// </summary>
    public void SetModFinishedLevel(PlayerType _playerType, World _world, int _level)
    {
        string lvlName = GetLevelName(_playerType, _world);
        if (ModsLevels.ContainsKey(lvlName))
            if (!ModsLevels[lvlName].finishedLevels.Contains(_level))
            {
                ModsLevels[lvlName].finishedLevels.Add(_level);
                SaveData();
            }
    }

    /// <summary>
    /// Keeps only the highest score: with 40 stored, 35 is ignored while 50 replaces it and
    /// triggers SaveData.
    /// </summary>
    public void SetModEndless(PlayerType _playerType, World _world, int _score)
    {
        string lvlName = GetLevelName(_playerType, _world);

        Debug.Log("Set max score for: " + lvlName + " score: " + _score);
        if (ModsLevels.ContainsKey(lvlName))
            if (ModsLevels[lvlName].endlessMaxScore < _score)
            {
                ModsLevels[lvlName].endlessMaxScore = _score;
                SaveData();
            }
    }

    /// <summary>
    /// Unlike the other mode setters this overwrites unconditionally, so the star count can go
    /// down.
    /// </summary>
    public void SetModCurrentStars(PlayerType _playerType, World _world, int _stars)
    {
        string lvlName = GetLevelName(_playerType, _world);
        if (ModsLevels.ContainsKey(lvlName))
        {
            ModsLevels[lvlName].currentStars = _stars;
            SaveData();
        }
    }

    /// <summary>
    /// Saves the normal list even when the level was already present.
    /// </summary>
    public void AddLevelFinished(int _level)
    {
        if (!levelFinished.Contains(_level))
        {
            levelFinished.Add(_level);
        }

        SaveNormalLevels();
    }


    public void AddExtremeLevel(int _level)
    {
        if (!extremeLevelFinished.Contains(_level))
        {
            extremeLevelFinished.Add(_level);
        }

        SaveExtremeLevels();
    }

    /// <summary>
    /// Sets every counter to Int32.MaxValue so any comparison against a level number treats it as
    /// open. The two scalar counters persist through their setters; the mode records need the
    /// explicit SaveModLevels.
    /// </summary>
    public void UnlockAllLevels()
    {
        CurrentUnlockedLevel = Int32.MaxValue;
        UnlockedExtremeLevel = Int32.MaxValue;
        UnlockedAllLevels = true;


        foreach (LevelInformation li in ModsLevels.Values)
        {
            li.currentUnlockedLevel = Int32.MaxValue;
        }

        SaveModLevels();
    }

    /// <summary>
    /// Reads an existing profile. Most values go straight into fields; the few assigned through
    /// properties (MaxScore, TotalLogin, MusicOn, SoundOn) are written back, and MusicOn and
    /// SoundOn also update the audio manager. Keys parsed with bool.Parse or Convert.ToInt64 must
    /// hold text those methods accept, or they throw.
    /// </summary>
    private void LoadUserData()
    {
        isABTestingEnabled = PlayerPrefs.GetInt("EnableABTesting");

        // A profile without this key gets true, written through the setter so later loads find it.
        if (PlayerPrefs.HasKey("isVibrationOn"))
        {
            isVibrationOn = bool.Parse(PlayerPrefs.GetString("isVibrationOn"));
        }
        else
        {
            IsVibrationOn = true;
        }

        Debug.Log("AB TESTING: " + isABTestingEnabled);
        MaxScore = PlayerPrefs.GetInt("MaxScore");
        playedTutorial = bool.Parse(PlayerPrefs.GetString("PlayedTutorial"));
        // Counts this launch: the stored total plus one is written back at once, so each load of
        // an existing profile raises it by one.
        TotalLogin = PlayerPrefs.GetInt("TotalLogin") + 1;
        totalGamesPlayed = PlayerPrefs.GetInt("TotalGamesPlayed");
        currentUnlockedLevel = PlayerPrefs.GetInt("UnlockedLevel");
        unlockedExtremeLevel = PlayerPrefs.GetInt("UnlockedExtremeLevel");
        MusicOn = bool.Parse(PlayerPrefs.GetString("MusicOn"));
        SoundOn = bool.Parse(PlayerPrefs.GetString("SoundOn"));
        musicTrack = PlayerPrefs.GetInt("MusicTrack");
        rated = bool.Parse(PlayerPrefs.GetString("rated"));
        reviewed = bool.Parse(PlayerPrefs.GetString("Reviewed"));
        totalCoins = PlayerPrefs.GetInt("TotalCoins");
        firstFreeStars = bool.Parse(PlayerPrefs.GetString("FirstFreeStars"));
        gameModeTaps = PlayerPrefs.GetInt("GameModeTaps");
        lastTimeFreeGift = PlayerPrefs.GetInt("LastTimeGift");
        currentCharacter = PlayerPrefs.GetInt("CurrentCharacter");
        // A missing cohort reads as -1 and, being set on the field, is not written back.
        if (PlayerPrefs.HasKey("CohortId"))
        {
            cohortId = PlayerPrefs.GetInt("CohortId");
        }
        else
        {
            cohortId = -1;
        }

        characterBatch = PlayerPrefs.GetInt("CharacterBatch");
        mainEndless = PlayerPrefs.GetString("MainEndless");
        removeAds = bool.Parse(PlayerPrefs.GetString("RemoveAds"));
        coinMultiplier = PlayerPrefs.GetInt("CoinMultiplier");


        string levelInfo = PlayerPrefs.GetString("levels");
        string jsonCharacters = PlayerPrefs.GetString("characters");
        playedModes = bool.Parse(PlayerPrefs.GetString("PlayedModes"));
        unlockedAllLevels = bool.Parse(PlayerPrefs.GetString("UnlockedAllLevels"));

        firstGiftOpened = bool.Parse(PlayerPrefs.GetString("FirstGiftOpened"));
        displayModeLabel = bool.Parse(PlayerPrefs.GetString("DisplayModeLabel"));
        fisrtTimeInDoubleTap = bool.Parse(PlayerPrefs.GetString("FisrtTimeInDoubleTap"));
        notificationPopupStatus = PlayerPrefs.GetInt("NotificationPopupStatus");
        doubleTapTimesViewed = PlayerPrefs.GetInt("doubleTapTimesViewed");
        // When no enum name is stored, the integer CurrentPlayerType key is read, deleted, cast to
        // PlayerType and stored by name under UserDefaultPlayer through the setter. If that key is
        // also absent, GetInt returns 0, giving the PlayerType whose value is 0.
        currentPlayerType = PlayerPrefs.GetString("UserDefaultPlayer");
        if (string.IsNullOrEmpty(currentPlayerType))
        {
            int previousPlayerType = PlayerPrefs.GetInt("CurrentPlayerType");
            PlayerPrefs.DeleteKey("CurrentPlayerType");
            CurrentPlayerType = (PlayerType) previousPlayerType;
        }

        string levelsFinished = PlayerPrefs.GetString("CompletedLevels");
        string extremeLevelsFinished = PlayerPrefs.GetString("CompletedExtremeLevels");
        string completedTutorial = PlayerPrefs.GetString("CompletedChTutorial");
        completedChTutorial = !string.IsNullOrEmpty(completedTutorial) && completedTutorial == "Yes";
        // Reverses the ToBinary text written by OpenGiftTimer.
        long time = Convert.ToInt64(PlayerPrefs.GetString("FreeGiftTime"));
        openGiftTimer = DateTime.FromBinary(time);


        // These blobs are the ones written by SaveNormalLevels, SaveExtremeLevels, SaveModLevels
        // and SaveCharacters; each result is indexed as an array below, so each must parse to a
        // JSON array.
        JSONArray nativeArray = JSONNode.Parse(levelsFinished) as JSONArray;
        JSONArray extremeNativeArray = JSONNode.Parse(extremeLevelsFinished) as JSONArray;
        JSONArray nativeModLevels = JSONNode.Parse(levelInfo) as JSONArray;
        JSONArray charactersNative = JSONNode.Parse(jsonCharacters) as JSONArray;

        // Appends without clearing or checking duplicates, so loading twice into one instance
        // would double the entries.
        for (int i = 0; i < nativeArray.Count; i++)
        {
            levelFinished.Add(nativeArray[i].AsInt);
        }

        for (int i = 0; i < extremeNativeArray.Count; i++)
        {
            extremeLevelFinished.Add(extremeNativeArray[i].AsInt);
        }

        // Saved mode records are rebuilt only when PlayedModes is true; otherwise the levels key
        // is deleted and fresh defaults are built and written, discarding any old records.
        if (playedModes)
        {
            for (int i = 0; i < nativeModLevels.Count; i++)
            {
                List<int> finishedLevelsTemp = new List<int>();

                JSONArray nativeFinishedLevels = nativeModLevels[i]["finishedLevels"] as JSONArray;

                if (nativeFinishedLevels.Count > 0)
                {
                    for (int j = 0; j < nativeFinishedLevels.Count; j++)
                    {
                        finishedLevelsTemp.Add(nativeFinishedLevels[j].AsInt);
                    }
                }

                // Argument order is score, unlocked level, finished levels, topToBottom, stars,
                // matching the names SaveModLevels writes. topToBottom was saved as text, hence
                // the string cast before Boolean.Parse. A repeated name would make Dictionary.Add
                // throw.
                ModsLevels.Add((string) nativeModLevels[i]["name"],
                    new LevelInformation(
                        nativeModLevels[i]["score"].AsInt,
                        nativeModLevels[i]["level"].AsInt,
                        finishedLevelsTemp,
                        Boolean.Parse((string) nativeModLevels[i]["topToBottom"]),
                        nativeModLevels[i]["currentStars"].AsInt
                    ));
            }

            // Drops records whose names are not among the nine known modes and fills in any
            // missing ones with defaults.
            ReinitModLevels();
        }
        else
        {
            PlayerPrefs.DeleteKey("levels");
            ReinitModLevels();
            SaveModLevels();
        }


        for (int i = 0; i < charactersNative.Count; i++)
        {
            characters.Add(charactersNative[i].AsInt);
        }
    }

    /// <summary>
    /// First-run path: writes every scalar default through its setter so each key exists for the
    /// next LoadUserData, starts OpenGiftTimer at UnbiasedTime's current time, seeds the mode
    /// records, grants character 0 and saves the collections.
    /// </summary>
    private void LoadDefaultData()
    {
        MaxScore = 0;
        CurrentUnlockedLevel = 1;
        UnlockedExtremeLevel = 1;
        TotalCoins = 0;
        Rated = false;
        FirstFreeStars = false;
        GameModeTaps = 0;
        LastTimeFreeGift = 0;
        MusicOn = true;
        SoundOn = true;
        MusicTrack = 0;
        TotalLogin = 1;
        TotalGamesPlayed = 0;
        CurrentCharacter = 0;

        CharacterBatch = 0;
        CoinMultiplier = 1;
        Reviewed = false;
        RemoveAds = false;
        OpenGiftTimer = UnbiasedTime.Instance.Now();
        PlayedModes = false;
        UnlockedAllLevels = false;
        FirstGiftOpened = false;
        DisplayModeLabel = true;
        FisrtTimeInDoubleTap = true;
        NotificationPopupStatus = 0;
        DoubleTapTimesViewed = 0;
        IsVibrationOn = true;

        InitABTesting();

        string mainEndlessEvent = "about5.MainEndlessName";

        Dictionary<string, object> mainEndlessDict = new Dictionary<string, object>();
        mainEndlessDict.Add("PrincipalEndless", MainEndless);

        // Reports the main endless name to Unity Analytics as a custom event with one parameter.
        UnityEngine.Analytics.Analytics.CustomEvent(mainEndlessEvent, mainEndlessDict);

        InitModLevels();

        // A fresh profile starts with the tutorial flag already set to played.
        PlayedTutorial = true;

        // Character 0 is owned from the start; it is added to the list directly and written by the
        // SaveData call below.
        characters.Add(0);
        SaveData();
    }

    /// <summary>
    /// Replaces ModsLevels with one default record for each of the nine player types, all in
    /// World.Normal. In the argument order LoadUserData uses, each starts with score 0, level 1, no
    /// finished levels, topToBottom true and 0 stars.
    /// </summary>
    private void InitModLevels()
    {
        ModsLevels = new Dictionary<string, LevelInformation>();

        ModsLevels.Add(GetLevelName(PlayerType.Default01, World.Normal),
            new LevelInformation(0, 1, new List<int>(), true, 0));
        ModsLevels.Add(GetLevelName(PlayerType.Default02, World.Normal),
            new LevelInformation(0, 1, new List<int>(), true, 0));
        ModsLevels.Add(GetLevelName(PlayerType.Default03, World.Normal),
            new LevelInformation(0, 1, new List<int>(), true, 0));
        ModsLevels.Add(GetLevelName(PlayerType.LimitPlayer, World.Normal),
            new LevelInformation(0, 1, new List<int>(), true, 0));
        ModsLevels.Add(GetLevelName(PlayerType.ThreePointLimit, World.Normal),
            new LevelInformation(0, 1, new List<int>(), true, 0));
        ModsLevels.Add(GetLevelName(PlayerType.TimePlayer, World.Normal),
            new LevelInformation(0, 1, new List<int>(), true, 0));
        ModsLevels.Add(GetLevelName(PlayerType.WallToWall, World.Normal),
            new LevelInformation(0, 1, new List<int>(), true, 0));
        ModsLevels.Add(GetLevelName(PlayerType.HoldPlayer, World.Normal),
            new LevelInformation(0, 1, new List<int>(), true, 0));
        ModsLevels.Add(GetLevelName(PlayerType.FlappyPlayer, World.Normal),
            new LevelInformation(0, 1, new List<int>(), true, 0));
    }

    /// <summary>
    /// Builds a new dictionary with exactly the nine known keys, reusing the existing record when
    /// GetModInfo finds one and a fresh default otherwise. Records under any other name are lost
    /// when the old dictionary is cleared and replaced. Each lookup also logs the mode name.
    /// </summary>
    private void ReinitModLevels()
    {
        Dictionary<string, LevelInformation> temporalDict = new Dictionary<string, LevelInformation>();

        LevelInformation l = GetModInfo(PlayerType.Default01, World.Normal);
        LevelInformation l2 = new LevelInformation(0, 1, new List<int>(), true, 0);
        temporalDict.Add(GetLevelName(PlayerType.Default01, World.Normal), l != null ? l : l2);

        l = GetModInfo(PlayerType.Default02, World.Normal);
        l2 = new LevelInformation(0, 1, new List<int>(), true, 0);
        temporalDict.Add(GetLevelName(PlayerType.Default02, World.Normal), l != null ? l : l2);

        l = GetModInfo(PlayerType.Default03, World.Normal);
        l2 = new LevelInformation(0, 1, new List<int>(), true, 0);
        temporalDict.Add(GetLevelName(PlayerType.Default03, World.Normal), l != null ? l : l2);

        l = GetModInfo(PlayerType.LimitPlayer, World.Normal);
        l2 = new LevelInformation(0, 1, new List<int>(), true, 0);
        temporalDict.Add(GetLevelName(PlayerType.LimitPlayer, World.Normal), l != null ? l : l2);

        l = GetModInfo(PlayerType.ThreePointLimit, World.Normal);
        l2 = new LevelInformation(0, 1, new List<int>(), true, 0);
        temporalDict.Add(GetLevelName(PlayerType.ThreePointLimit, World.Normal), l != null ? l : l2);

        l = GetModInfo(PlayerType.TimePlayer, World.Normal);
        l2 = new LevelInformation(0, 1, new List<int>(), true, 0);
        temporalDict.Add(GetLevelName(PlayerType.TimePlayer, World.Normal), l != null ? l : l2);

        l = GetModInfo(PlayerType.WallToWall, World.Normal);
        l2 = new LevelInformation(0, 1, new List<int>(), true, 0);
        temporalDict.Add(GetLevelName(PlayerType.WallToWall, World.Normal), l != null ? l : l2);

        l = GetModInfo(PlayerType.HoldPlayer, World.Normal);
        l2 = new LevelInformation(0, 1, new List<int>(), true, 0);
        temporalDict.Add(GetLevelName(PlayerType.HoldPlayer, World.Normal), l != null ? l : l2);

        l = GetModInfo(PlayerType.FlappyPlayer, World.Normal);
        l2 = new LevelInformation(0, 1, new List<int>(), true, 0);
        temporalDict.Add(GetLevelName(PlayerType.FlappyPlayer, World.Normal), l != null ? l : l2);

        ModsLevels.Clear();
        ModsLevels = temporalDict;
    }

    /// <summary>
    /// Writes each record as a JSON object with name, level, score, topToBottom, currentStars and
    /// finishedLevels; topToBottom and currentStars are stored as text, read back by LoadUserData
    /// with Boolean.Parse and AsInt.
    /// </summary>
    private void SaveModLevels()
    {
        JSONArray jsonArray = new JSONArray();

        foreach (KeyValuePair<string, LevelInformation> pair in ModsLevels)
        {
            JSONObject jsonObject = new JSONObject();
            jsonObject.Add("name", pair.Key);
            jsonObject.Add("level", pair.Value.currentUnlockedLevel);
            jsonObject.Add("score", pair.Value.endlessMaxScore);
            Debug.Log("Saved Mode: " + pair.Key + " With Score: " + pair.Value.endlessMaxScore);
            jsonObject.Add("topToBottom", pair.Value.topToBottom.ToString());
            jsonObject.Add("currentStars", pair.Value.currentStars.ToString());
            JSONArray finishedArray = new JSONArray();

            for (int i = 0; i < pair.Value.finishedLevels.Count; i++)
            {
                finishedArray.Add(pair.Value.finishedLevels[i]);
            }

            jsonObject.Add("finishedLevels", finishedArray);

            jsonArray.Add(jsonObject);
        }

        // The whole array replaces the levels key on every save.
        PlayerPrefs.SetString("levels", jsonArray.ToString());
    }

    /// <summary>
    /// This and the next two Save methods each turn one int list into a JSON array and overwrite
    /// their key whole.
    /// </summary>
    private void SaveCharacters()
    {
        JSONArray charactersArray = new JSONArray();

        foreach (int i in characters)
        {
            charactersArray.Add(i);
        }

        PlayerPrefs.SetString("characters", charactersArray.ToString());
    }

    private void SaveNormalLevels()
    {
        JSONArray finishedArray = new JSONArray();

        foreach (int i in levelFinished)
        {
            finishedArray.Add(i);
        }

        PlayerPrefs.SetString("CompletedLevels", finishedArray.ToString());
    }

    private void SaveExtremeLevels()
    {
        JSONArray extremeFinishedArray = new JSONArray();

        foreach (int i in extremeLevelFinished)
        {
            extremeFinishedArray.Add(i);
        }

        PlayerPrefs.SetString("CompletedExtremeLevels", extremeFinishedArray.ToString());
    }

    /// <summary>
    /// Private and called only from LoadDefaultData, so only first-run profiles get the flag
    /// written here.
    /// </summary>
    private void InitABTesting()
    {
        PlayerPrefs.SetInt("EnableABTesting", 1); //100% devices
        isABTestingEnabled = 1;
    }
}
