/*
 * Builds the game-modes page: each time it is shown, it sums levels and finished levels over every
 * mode entry, turns them into a whole percentage for a fill image and text, updates saved flags,
 * and hides the banner.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class GamemodsPage : AbstractMenuPage
{
    [SerializeField] private Image percentageSprite;
    [SerializeField] private Text percentageText;
    public ModData[] modDataVect;

    private int totalLevels, totalComplete;
    public int percentageToHideModesLabel = 3;
    public override void Show ()
    {
        base.Show ();

        totalLevels = totalComplete = 0;

        if (!GameManager.Instance.userData.PlayedModes)
        {
            GameManager.Instance.userData.PlayedModes = true;
        }

        for (int i = 0; i < modDataVect.Length; ++i)
        {
            totalLevels += modDataVect [i].levels.Length;
            totalComplete += GameManager.Instance.userData.GetModInfo (modDataVect [i].playerType, modDataVect [i].world).finishedLevels.Count;
        }

        // The cast truncates toward zero: 7 finished of 40 levels gives 17.5, shown as 17.
        var procent = (int) (((float) totalComplete / (float) totalLevels) * 100);

        // Once progress reaches the threshold (3 by default), the saved mode-label flag is
        // switched off.
        if (procent >= percentageToHideModesLabel && GameManager.Instance.userData.DisplayModeLabel)
        {
            GameManager.Instance.userData.DisplayModeLabel = false;
        }

        SetPercentage (procent);
        GameManager.Instance.adsManager.HideBanner ();
    }

    public void GoHome ()
    {
        GameManager.Instance.audioManager.PlayButtonSound ();
        UIManager.Instance.BackPage ();
    }

    private void SetPercentage (int _perc)
    {
        percentageSprite.fillAmount = _perc / 100f;
        percentageText.text = _perc + "%";
    }
}
