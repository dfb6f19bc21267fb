/*
 * Game-over label shown once the stored gift timer has passed; its button opens the gift page, and
 * it listens to that page's gift events to update the game-over page.
 */
using UnityEngine;

public class GOFreeGiftLabel : GameOverLabel
{
    public GameOverPage gameOverPage;

    public GiftPage giftPage;

    public override void Init()
    {
        // The init flag keeps repeated Init calls from subscribing the handlers twice.
        if (!this.init)
        {
            if (this.giftPage != null)
            {
                this.giftPage.onOpenGift += this.OnOpenGift;
                this.giftPage.onDoubleGift += this.OnDoubleGift;
            }
            this.init = true;
        }
    }

    public override bool IsAvailable()
    {
        return GameManager.Instance.userData.OpenGiftTimer <= UnbiasedTime.Instance.Now();
    }

    public override void OnButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        base.OnButton();
        UIManager.Instance.ChangePage((int)MenuPages.GIFT);
    }

    private void OnOpenGift()
    {
        base.gameObject.SetActive(false);
        // Frees this label's slot so DisplayRemaining can show the until-next label.
        this.gameOverPage.currentLabelNumber--;
        this.gameOverPage.DisplayRemaining(false);
    }

    private void OnDoubleGift()
    {
        this.gameOverPage.DisplayRemaining(false);
    }
}
