/*
 * Offers the win-a-prize page when the player's coins cover a character price and locked
 * characters remain. Init subscribes to the page's onWinAPrize only once. After each prize, the
 * label hides itself if the remaining coins no longer cover the price.
 */
using UnityEngine;

public class GOWinAPrizeLabel : GameOverLabel
{
    public WinAPrizePage winAPrizePage;

    public override void Init()
    {
        if (!init)
        {
            winAPrizePage.onWinAPrize += OnwinAPrize;
            init = true;
        }
    }

    public override bool IsAvailable()
    {
        // Both terms must hold: enough coins alone does not show the label once every character is
        // unlocked.
        return GameManager.Instance.TotalCoins >= GameManager.Instance.CoinsToBuyCharacter && GameManager.Instance.playerManager.GetLockedCharacters().Count > 0;
    }

    public override void OnButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        base.OnButton();
        UIManager.Instance.ChangePage((int)MenuPages.WIN_A_PRIZE);
    }

    private void OnwinAPrize()
    {
        if (GameManager.Instance.TotalCoins < GameManager.Instance.CoinsToBuyCharacter)
        {
            gameObject.SetActive(false);
        }
    }
}
