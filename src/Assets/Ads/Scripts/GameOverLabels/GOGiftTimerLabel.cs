/*
 * Shows a countdown to the stored gift timer and, once the timer runs out, swaps itself for the
 * free-gift label. It is available on every deathsToDisplay-th loss while the timer still lies
 * ahead of UnbiasedTime's current time. When the remaining time turns negative, Update activates
 * and animates the gift label, hides this one, and adds the gift to the page's active labels.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GOGiftTimerLabel : GameOverLabel
{
    [SerializeField]
    private Text counterText;

    [SerializeField]
    private GOFreeGiftLabel freeGift;

    [SerializeField]
    private GameOverPage GameOverPage;

    public int deathsToDisplay = 3;

    private TimeSpan remainingTime;

    public override bool IsAvailable()
    {
        return (GameManager.Instance.PlaysLost % deathsToDisplay == 0 && GameManager.Instance.userData.OpenGiftTimer >= UnbiasedTime.Instance.Now());
    }

    private void Update()
    {
        remainingTime = GameManager.Instance.userData.OpenGiftTimer.Subtract(UnbiasedTime.Instance.Now());
        if (remainingTime.TotalSeconds >= 0)
        {
            // TimeSpan.Hours runs only 0 to 23, so whole days are dropped: a 26-hour wait shows as
            // 02:00:00.
            counterText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
        }
        else
        {
            ActivateFreeGift();
        }
    }

    private void ActivateFreeGift()
    {
        freeGift.gameObject.SetActive(true);
        freeGift.Activate();
        freeGift.Animate(true);
        gameObject.SetActive(false);
        GameOverPage.activeLabels.Add(freeGift.gameObject);
    }
}
