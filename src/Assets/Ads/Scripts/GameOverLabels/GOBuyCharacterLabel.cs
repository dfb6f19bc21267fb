/*
 * Offers a random not-yet-owned character on the game-over screen, either unlocked directly
 * through OnButton or bought through an IAPButton, then reveals a play button that starts a game
 * with that skin. IsAvailable gates the offer and prunes owned ids from charactersIds. Activate
 * picks the character and counts a display for this session. Reset, or a failed purchase, zeroes
 * that count. Activate must only follow a true IsAvailable, since it indexes the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class GOBuyCharacterLabel : GameOverLabel
{
    [SerializeField]
    private Image characterImage;

    [SerializeField]
    private IAPButton iapBtn;

    [SerializeField]
    private Button playBtn;

    /// <summary>
    /// Displays shown since the last Reset; compared against displayPerSession.
    /// </summary>
    private int currentSessionCounter;

    public List<int> charactersIds;

    public int displayPerSession = 2;

    [SerializeField]
    private int NumberOfPlaysToDisplay = 11;

    public int minLoginsToDisplay = 10;

    public int minGamesToDisplayEver = 20;

    private int charId;

    public override void Init()
    {
        if (!this.init)
        {
            this.CheckCharacters();
            this.currentSessionCounter = 0;
            this.init = true;
        }
    }

    public override bool IsAvailable()
    {
        // Shown only on every NumberOfPlaysToDisplay-th lost play (with 11: at 0, 11, 22 losses),
        // once the login and games-played minimums are met and fewer than displayPerSession
        // displays happened this session.
        if (GameManager.Instance.PlaysLost % NumberOfPlaysToDisplay == 0 &&GameManager.Instance.userData.TotalLogin >= this.minLoginsToDisplay && GameManager.Instance.userData.TotalGamesPlayed >= this.minGamesToDisplayEver && this.currentSessionCounter < this.displayPerSession)
        {
            this.CheckCharacters();
            return this.charactersIds.Count > 0;
        }

        return false;

    }

    public override void OnButton()
    {
        GameManager.Instance.UnlockCharacter(this.charId);
        this.playBtn.gameObject.SetActive(true);
    }

    public void OnPlayButton()
    {
        GameManager.Instance.SetPlayerSkin(this.charId);
        EventManager.Instance.SendOnStartGameEvent(GameManager.Instance.currentLevel, false);
        UIManager.Instance.ChangePage((int)MenuPages.GAMEPLAY);
    }

    public void OnIapBtnPressed()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        // OnBuyCompleted removes itself, so this subscription fires once per completed purchase.
        EventManager.Instance.onBuyComplete += this.OnBuyCompleted;
        StartCoroutine("DisableButton");
    }

    public void OnBuyCompleted()
    {
        this.playBtn.gameObject.SetActive(true);
        EventManager.Instance.onBuyComplete -= this.OnBuyCompleted;
    }

    public override void Activate()
    {
        // Random.Range with ints excludes the upper bound, so the index runs from 0 to Count-1.
        this.charId = this.charactersIds[UnityEngine.Random.Range(0, this.charactersIds.Count)];
        this.characterImage.sprite = GameManager.Instance.playerManager.GetPlayerSkin(this.charId).ballSkin;
        this.iapBtn.productId = GameManager.Instance.playerManager.GetPlayerSkin(this.charId).storeId;
        this.currentSessionCounter++;
        this.playBtn.gameObject.SetActive(false);
    }

    public void OnIapButtonSuccess(Product _prod)
    {
        // Unlocks the skin mapped from the purchased product's store id rather than charId.
        GameManager.Instance.UnlockCharacter(GameManager.Instance.playerManager.GetSkinIdByStoreId(_prod.definition.id));
        this.playBtn.gameObject.SetActive(true);
    }

    public void OnIapBtnFailed(Product _prod, PurchaseFailureReason _reason)
    {
        this.Reset();
    }

    private void CheckCharacters()
    {
        foreach (int current in GameManager.Instance.userData.characters)
        {
            if (this.charactersIds.Contains(current))
            {
                this.charactersIds.Remove(current);
            }
        }
    }

    public override void Reset()
    {
        this.currentSessionCounter = 0;
        this.CheckCharacters();
    }

    private IEnumerator DisableButton()
    {
        yield return new WaitForSeconds(4f);
    }
}
