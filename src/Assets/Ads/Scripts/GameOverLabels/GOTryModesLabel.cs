/// <summary>
/// Suggests game modes after every NumberOfPlayerToDisplay-th loss on a level that is not a mode.
/// It requires the user-data DisplayModeLabel flag and a stored tap count under TapsToHide. Init
/// and Reset both reload the count from user data. Each tap raises both the stored and the local
/// count, hides the label once the limit is reached, and opens the modes page.
/// </summary>
public class GOTryModesLabel : GameOverLabel
{
    public int NumberOfPlayerToDisplay = 14;
    public int TapsToHide = 2;

    private int nrOfTaps;
    private bool shouldDisplay = true;

    public override void Init()
    {
        if (!init)
        {
            nrOfTaps = GameManager.Instance.userData.GameModeTaps;
            // With the default TapsToHide of 2, a saved count of 2 hides the label from the start
            // of the session.
            shouldDisplay = nrOfTaps < TapsToHide;
            init = true;
        }
    }

    public override bool IsAvailable()
    {
        return (shouldDisplay && GameManager.Instance.PlaysLost % NumberOfPlayerToDisplay == 0 && !GameManager.Instance.currentLevel.isMode && GameManager.Instance.userData.DisplayModeLabel);
    }

    public override void OnButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        base.OnButton();
        GameManager.Instance.userData.GameModeTaps++;
        nrOfTaps++;
        if (nrOfTaps >= TapsToHide)
        {
            shouldDisplay = false;
        }
        UIManager.Instance.ChangePage((int)MenuPages.GAMEMODS);
    }

    public override void Reset()
    {
        nrOfTaps = GameManager.Instance.userData.GameModeTaps;
        shouldDisplay = nrOfTaps < TapsToHide;
    }
}
