/*
 * Groups the level names, saved progress, player visual, player type and world into one object
 * filled by its constructor.
 */
using UnityEngine;

public class LevelParameters
{
    public string[] levels;
    public LevelInformation levelInfo;
    public PlayerVisuals playerVisual;
    public PlayerType playerType;
    public World  world;

    /// <summary>
    /// Every argument is stored as given, with no checks.
    /// </summary>
    public LevelParameters(string[] _levels, LevelInformation _levelInfo, PlayerVisuals _playerVisual,PlayerType _playerType, World _world) 
    {
        levels = _levels;
        levelInfo = _levelInfo;
        playerVisual = _playerVisual;
        playerType = _playerType;
        world = _world;
    }
}
