/// <summary>
/// Points the player to the level selector after losses. It is available on every
/// NumberOfPlaysToDisplay-th loss while fewer than completeLevelsToHide levels are finished, and
/// only when the current level is a mode or is the main endless level. The button runs the base
/// action and then changes page.
/// </summary>
public class GOTryLevelsLabel : GameOverLabel
{
    public int NumberOfPlaysToDisplay = 11;
    public int completeLevelsToHide = 10;

    public override bool IsAvailable()
    {
        return (GameManager.Instance.PlaysLost % NumberOfPlaysToDisplay == 0 && GameManager.Instance.userData.levelFinished.Count < completeLevelsToHide) && (GameManager.Instance.currentLevel.isMode || GameManager.Instance.currentLevel.level == GameManager.Instance.MainEndlessLevel.level);
    }

    public override void OnButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        base.OnButton();
        UIManager.Instance.ChangePage((int)MenuPages.LEVEL_SELECTOR);
    }
}
