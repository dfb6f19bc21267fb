/*
 * Stores a snapshot of saved progress: the endless best score, the highest unlocked level, the
 * finished levels, the play direction and the star count.
 */
using System.Collections.Generic;

public class LevelInformation
{
    public int endlessMaxScore;
    public List<int> finishedLevels;
    public int currentUnlockedLevel;
    public bool topToBottom;
    public int currentStars;

    /// <summary>
    /// The finished-levels list is stored as the same instance that was passed in, so later changes
    /// to either are seen by both.
    /// </summary>
    public LevelInformation(int _endlessScore, int _level, List<int> _finishedLevels, bool _topToBottom, int _currentStars)
    {
        endlessMaxScore = _endlessScore;
        currentUnlockedLevel = _level;
        finishedLevels = _finishedLevels;
        topToBottom = _topToBottom;
        currentStars = _currentStars;
    }
}
