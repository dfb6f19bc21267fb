using System;

// A cohort's main endless level and the player type it is played with.
[Serializable]
public class LevelsAndModes
{
    public string Level;
    public PlayerType PlayerType;
}
