/*
 * Describes one run of a level: world, player type and visual, level name, flags, indices and
 * callbacks. Selectors fill it in, and gameplay code reports the outcome through OnFinish, OnLose,
 * OnContinue and OnUnlock. Each of these does nothing when its callback is null.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelInfo
{
    public delegate void OnLevelAction();
    public delegate void OnEndLevelAction(int _score);
    public World world;
	public PlayerType currentGameplay;
    public PlayerVisuals visual;
    public int continuePopupThreshold;
	public bool isendless;
	public string level;
	public bool isMode;
    public OnLevelAction onFinishLevel;
	public  OnLevelAction onContinueLevel;
	public OnLevelAction onUnlockAction;
	public OnEndLevelAction onLoseLevel;
	public bool finished;
	public int BestScore;
	public int levelIndex;
	public bool isExtreme;
	public bool topToBottom = true;

	/// <summary>
	/// Every delegate parameter defaults to null, so a LevelInfo built without callbacks turns
	/// every outcome call into a no-op.
	/// </summary>
	public LevelInfo(World _world, PlayerType _playerType, PlayerVisuals _playerVisual, string _level, bool _endless, bool _isExtreme, bool _isMode, int _levelIndex, int _continuePopupThreshold, int _bestScore,
		bool _topToBottom, OnLevelAction _onFinishLevel = null, OnEndLevelAction _onLoseLevel = null, OnLevelAction _onContinue = null, OnLevelAction _onUnlock = null)
	{
		isendless = _endless;
		isMode = _isMode;
		world = _world;
		// The player type given may be replaced by the user's saved type.
		currentGameplay = GetUserDefaultType(_playerType);
		visual = _playerVisual;
		level = _level;
		// Adding to a null delegate gives just the added delegate, so these two lines act like
		// plain assignment.
		onFinishLevel += _onFinishLevel;
		onLoseLevel += _onLoseLevel;
		onContinueLevel = _onContinue;
		finished = false;
		BestScore = _bestScore;
		topToBottom = _topToBottom;
		isExtreme = _isExtreme;
		levelIndex = _levelIndex;
		onUnlockAction = _onUnlock;
        continuePopupThreshold = _continuePopupThreshold;
	}

	/// <summary>
	/// Only in the scene at build index 0 are FreeFall, EvadeOrJump and FlippyBird replaced by the
	/// user's current player type. Every other type, and every other scene, keeps the value passed
	/// in.
	/// </summary>
	PlayerType GetUserDefaultType(PlayerType _playerType)
	{
		if (SceneManager.GetActiveScene().buildIndex != 0) return _playerType;
        if (_playerType == PlayerType.FreeFall || _playerType == PlayerType.EvadeOrJump || _playerType == PlayerType.FlippyBird)
		{
			return GameManager.Instance.userData.CurrentPlayerType;
		}

		return _playerType;
	}

	public void OnContinue()
	{
		if (onContinueLevel != null) onContinueLevel();
	}

	public void OnFinish()
	{
		if (onFinishLevel != null) onFinishLevel();
	}

	public void OnLose(int _score)
	{
		if (onLoseLevel != null) onLoseLevel(_score);
	}

	public void OnUnlock()
	{
		if(onUnlockAction != null) onUnlockAction();
	}
}
