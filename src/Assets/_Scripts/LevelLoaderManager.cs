/*
 * Test driver for a scene with a fixed level. Start builds the static LevelInfo from the debug
 * fields, loads the hard-coded "level2" through LevelLoader and starts the player with it. Player
 * death calls OnFinish on that LevelInfo. ResetLevel writes the debug fields back into the same
 * LevelInfo and reloads the level.
 */
using UnityEngine;

public class LevelLoaderManager : MonoBehaviour
{
	public float speed;

	public EnvironmentSkin standardSkin;
    public EnvironmentSkin goldSkin;
	public LevelLoader levelLoader;
	public LevelGenerator levelGenerator;
    public PlayerManager playerManager;

	//Debug only
	[Header("Debug only")] [SerializeField] private World debugWorld;
    [SerializeField] private PlayerType debugGameModes;
	[SerializeField] private PlayerVisuals debugPlayerStructure;
    private PlayerVisuals currentVisual;
    string level = "level2";
    public bool topToBottom = true;
    /// <summary>
    /// Static, so it is shared by every instance and replaced whenever Start runs.
    /// </summary>
    public static LevelInfo currentLevel;



    void Awake()
	{
		currentVisual = debugPlayerStructure;

        EventManager.Instance.onPlayerDeath += OnPlayerDie;
    }
	
	// Use this for initialization
	void Start () {
        // No callbacks are passed, so OnFinish, OnLose and the others do nothing on this LevelInfo
        // unless other code assigns them.
        currentLevel = new LevelInfo(debugWorld, debugGameModes, debugPlayerStructure, level, false, false, false, 0, 0, 0 , topToBottom);
        levelLoader.LoadLevel(level, topToBottom);
        playerManager.OnStartGame(currentLevel, false);
	}

    void OnPlayerDie()
    {
        currentLevel.OnFinish();
    }

    

    public void ResetLevel()
    {
        // Reuses the existing LevelInfo object rather than building a new one, so any other field
        // changed during play is kept.
        currentLevel.world = debugWorld;
        currentLevel.currentGameplay = debugGameModes;
        currentLevel.visual = debugPlayerStructure;
        levelLoader.LoadLevel(level, topToBottom);
        playerManager.OnStartGame(currentLevel, false);
    }

    public void OnChangeCharacterStandard()
	{
		// Sets the stored debug visual as well, so ResetLevel applies OneBall.
		currentVisual = PlayerVisuals.OneBall;
		debugPlayerStructure = currentVisual;
		ResetLevel();
	}
}
