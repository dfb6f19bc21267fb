/*
 * Runs a prize screen that gives the player a random locked character. Show resets the screen to
 * its unopened state. A click plays a spin animation and particles, and after a delay it swaps to
 * the result view. The prize is drawn from the saved character batch, after skipping characters
 * already owned and batches with nothing left. The chosen character is bought and equipped, the
 * batch counter is advanced, and onWinAPrize listeners are notified.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class WinAPrizePage : AbstractMenuPage
{
    [SerializeField]
    private Text coinsToUnlockText;

    [SerializeField]
    private GameObject firstPage;
    [SerializeField]
    private GameObject secondPage;
    [SerializeField]
    private Text headerCoin;
    [SerializeField]
    private Image leftAnimBall;
    [SerializeField]
    private Text characterName;
    [SerializeField]
    private GameObject animGo;
    [SerializeField]
    private Animator anim;
    public float animSpeed = 130;
    [SerializeField]
    private Animation openePrizeAnim;
    [SerializeField]
    private float openAnimationDelay = 0.3f;

    [SerializeField]
    private ParticleSystem[] giftParticle;

    [SerializeField]
    private GameObject winButton;

    public delegate void OnWinAPrize();

    public OnWinAPrize onWinAPrize;


    /// <summary>
    /// Copied from userData.CharacterBatch when a gift opens. GetBatch may advance both while it
    /// skips exhausted batches.
    /// </summary>
    private int currentBatch; 
    [SerializeField]
    public CharactersList[] batches;

    private List<int> CharactersUnlocked;
    private List<int> currentBatchList;

    private int currentIndex;

    public override void Show()
    {
        base.Show();

        // Restores the button and first view so the page can be opened again on every Show.
        winButton.SetActive(true);
        firstPage.SetActive(true);
        secondPage.SetActive(false);
        coinsToUnlockText.text = GameManager.Instance.CoinsToBuyCharacter.ToString();
        UpdateHeader();
        GameManager.Instance.adsManager.HideBanner();
    }

    public void Update()
    {
        if (container.activeInHierarchy)
        {
        }
    }

    void ChangeAnimSprite()
    {
        leftAnimBall.sprite = GameManager.Instance.playerManager.GetPlayerSkin(currentIndex).ballSkin;
        characterName.text = GameManager.Instance.playerManager.GetPlayerSkin(currentIndex).name;
    }

    public void OnButtonClick()
    {
        GameManager.Instance.audioManager.PlayButtonSound();

        // Hiding the button keeps a second click from starting another gift sequence during the
        // delay.
        winButton.SetActive(false);
        StartCoroutine(OpenGiftAnim());
    }

    void UpdateHeader()
    {
        headerCoin.text = GameManager.Instance.TotalCoins.ToString();
    }

    public void GoBack()
    {
        GameManager.Instance.audioManager.PlayButtonSound();

        // A finished level leads back to the win page, and any other state leads to the game-over
        // page.
        if (GameManager.Instance.currentLevel.finished)
        {
            UIManager.Instance.ChangePage((int)MenuPages.WIN);
        }
        else
        {
            print("44444444444444444");
            UIManager.Instance.ChangePage((int)MenuPages.GAMEOVER);
        }
    }

    public void OnContinue()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        if (GameManager.Instance.currentLevel.finished)
        {
            GameManager.Instance.currentLevel.OnContinue();
        }
        else
        {
            EventManager.Instance.SendOnStartGameEvent(GameManager.Instance.currentLevel, false);
            UIManager.Instance.ChangePage((int)MenuPages.GAMEPLAY);
        }
    }

    public void OnStorePage()
    {
        UIManager.Instance.ChangePage((int)MenuPages.CHARACTER_SELECT);
    }
    IEnumerator OpenGiftAnim()
    {
        anim.Play("PrizeSpinAnimation");

        for (int i = 0; i < giftParticle.Length; i++)
        {
            giftParticle[i].Play();
        }

        // OpenGift runs after openAnimationDelay seconds so the spin and particles play first.
        yield return new WaitForSeconds(openAnimationDelay);
        OpenGift();
    }

    public void OpenGift()
    {
        firstPage.SetActive(false);
        secondPage.SetActive(true);

        if (openePrizeAnim != null)
        {
            openePrizeAnim.Play();
        }
        currentBatch = GameManager.Instance.userData.CharacterBatch;
        CharactersUnlocked = GameManager.Instance.userData.characters;

        GetBatch();

        int randomIndex = Random.Range(0, currentBatchList.Count);


        // The list holds character indices, so the random pick is a skin index, not a position.
        currentIndex = currentBatchList[randomIndex];
        GameManager.Instance.BuyCharacter(currentIndex);
        GameManager.Instance.SetPlayerSkin(currentIndex);
        ChangeAnimSprite();
        characterName.text = GameManager.Instance.playerManager.GetPlayerSkin(currentIndex).name;
        // The next gift then draws from the following batch.
        GameManager.Instance.userData.CharacterBatch++;

        if (onWinAPrize != null)
            onWinAPrize();

        UpdateHeader();
    }

    void GetBatch()
    {
        if (currentBatch >= batches.Length)
        {
            currentBatchList = GameManager.Instance.playerManager.GetLockedCharacters();
            return;
        }
        // Loops over a copy because removing items from the list being iterated would shift them
        // and skip some. For example, batch [3,5,7] with 5 owned becomes [3,7]. The removal
        // changes the batch list itself.
        List<int> tempList = new List<int>(batches[currentBatch].characters);
        for (int i = 0; i < tempList.Count; i++)
        {
            if (CharactersUnlocked.Contains(tempList[i]))
            {
                batches[currentBatch].characters.Remove(tempList[i]);
            }
        }
        currentBatchList = batches[currentBatch].characters;
        // When a batch is emptied, the saved counter advances and the lookup retries. This
        // continues until a batch with an unowned character is found, or until the batches run
        // out, in which case all locked characters become the pool.
        if (batches[currentBatch].characters.Count <= 0)
        {
            currentBatch = ++GameManager.Instance.userData.CharacterBatch;
            if (currentBatch >= batches.Length)
            {
                currentBatchList = GameManager.Instance.playerManager.GetLockedCharacters();
                return;
            }
            GetBatch();
        }
    }
}
