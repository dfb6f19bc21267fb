/*
 * On a successful video callback, grants gift coins through AddFreeStars, animates the gift page's
 * coin counter, shows the earned and until-next-character labels and raises the gift page's
 * onDoubleGift event. OnButton only locks its button for four seconds. The reward runs through
 * viewsuccess and OnVideoEnd, and CheckInternetAndShowAd calls OnButton after a network ping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GODoubleGiftLabel : GameOverLabel
{
    [SerializeField]
    private GiftPage giftPage;

    [SerializeField]
    private GOUntilNextLabel untilNext;

    [SerializeField]
    private GOEarnedLabel earnedLabel;

    [SerializeField]
    private Button btnRef;

    /// <summary>
    /// Chooses the bonus amount in OnVideoEnd; stays true until Init(bool) sets it.
    /// </summary>
    private bool firstGiftOpened = true;

    public override void OnButton()
    {
        StartCoroutine("DisableButton");
    }

    public  void viewsuccess()
    {
        OnVideoEnd(true);
    }

    public override void Activate()
    {
        base.Activate();
        this.btnRef.interactable = true;
    }

    public void CheckInternetAndShowAd()
    {
        GameManager.Instance.network.PingService(delegate
        {
            this.OnButton();
        }, null);
    }

    public void Init(bool _firstGiftOpened)
    {
        this.firstGiftOpened = _firstGiftOpened;
    }

    private void OnVideoEnd(bool _success)
    {
        if (_success)
        {
            base.OnButton();
            // Example: TotalCoins 100 and GiftCoins 50 animate 100 to 150 and add 50; when
            // firstGiftOpened is false, FirstGiftCoins is used instead. The target total is
            // computed before AddFreeStars.
            int newTotalCoins = GameManager.Instance.TotalCoins + GameManager.Instance.GiftCoins;
            if (!this.firstGiftOpened)
            {
                newTotalCoins = GameManager.Instance.TotalCoins + GameManager.Instance.FirstGiftCoins;
                this.giftPage.scoreAnim.IncreaseScore(GameManager.Instance.TotalCoins, newTotalCoins);
                GameManager.Instance.AddFreeStars(GameManager.Instance.FirstGiftCoins);
            }
            else
            {
                this.giftPage.scoreAnim.IncreaseScore(GameManager.Instance.TotalCoins, newTotalCoins);
                GameManager.Instance.AddFreeStars(GameManager.Instance.GiftCoins);
            }
            // Read after AddFreeStars; the until-next label appears only while a positive gap
            // remains.
            int coinsToNextCharacter = GameManager.Instance.CoinsToBuyCharacter - GameManager.Instance.TotalCoins;
            if (coinsToNextCharacter > 0)
            {
                this.untilNext.Activate();
                this.untilNext.Init(coinsToNextCharacter);
                this.untilNext.Animate(true);
            }
            // Label text such as "2x50".
            this.earnedLabel.Init("2x" + ((!this.firstGiftOpened) ? GameManager.Instance.FirstGiftCoins : GameManager.Instance.GiftCoins));
            if (this.giftPage.onDoubleGift != null)
            {
                this.giftPage.onDoubleGift();
            }
        }
    }

    private IEnumerator DisableButton()
    {
        // Blocks repeated taps for four seconds.
        this.btnRef.interactable = false;
        yield return new WaitForSeconds(4f);
        this.btnRef.interactable = true;
    }
}
