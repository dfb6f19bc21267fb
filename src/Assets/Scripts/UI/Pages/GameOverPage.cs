/*
 * Builds the game-over screen after each game: score and best score, coin total, camera blur, up
 * to two promotional labels and an until-next-character hint, plus buttons for replay, home,
 * store, character page and vibration. Awake sorts both label lists by PriorityLevel and
 * initializes them. Show picks the level or endless list when FromGame is set, and Hide tears the
 * labels down again. currentLabelNumber counts the shown labels and is shared with labels such as
 * GOFreeGiftLabel, which decrement it and call DisplayRemaining. untilNext.deathCounter counts
 * game overs between hints and is reset when the hint is shown or the app pauses.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class GameOverPage : AbstractMenuPage
{
    [SerializeField]
    private Text uiCoins;

    [SerializeField]
    private Text currentScore;

    [SerializeField]
    private Text bestScore;

    [SerializeField]
    private Animation labeledScoreAnimation;

    [SerializeField]
    private GOEarnedLabel earnedLabel;

    [SerializeField]
    private GOUntilNextLabel untilNext;

    [SerializeField]
    private ScoreAnimation scoreAnim;

    [SerializeField]
    private Animator starAnimator;

    [SerializeField]
    private NativeShare nativeShare;

    [SerializeField]
    private Button shareButton;

    [SerializeField]
    private GameObject chTutorial;

    [SerializeField]
    private Sprite vibrationOnSprite;

    [SerializeField]
    private Sprite vibrationOffSprite;

    [SerializeField]
    private string vibrationOnText;

    [SerializeField]
    private string vibrationOffText;

    [SerializeField]
    private Text vibrationText;

    [SerializeField]
    private Animation vibrationAnim;

    [SerializeField]
    private Image vibrationImg;

    /// <summary>
    /// GameObjects of labels activated by the current Show; deactivated and emptied by Hide and
    /// ClearLabels.
    /// </summary>
    public List<GameObject> activeLabels = new List<GameObject>();

    public List<GameOverLabel> labels;

    public List<GameOverLabel> levelLabels;

    /// <summary>
    /// Copies of labels and levelLabels in ascending PriorityLevel, filled in Awake; all label
    /// iteration goes through these.
    /// </summary>
    private List<GameOverLabel> sortedLabels = new List<GameOverLabel>();

    private List<GameOverLabel> sortedLevelLabels = new List<GameOverLabel>();

    /// <summary>
    /// Labels shown in this game-over, capped at two; DisplayRemaining and the Animate choices
    /// depend on it.
    /// </summary>
    public int currentLabelNumber;

    private void OnChangeSkin(PlayerSkin _skin)
    {
        if (_skin.environment.starUIController != null)
        {
            this.starAnimator.runtimeAnimatorController = _skin.environment.starUIController;
        }
        // Exact-type check: any environment whose runtime type is a subclass of EnvironmentSkin,
        // rather than EnvironmentSkin itself, shows the tutorial until it is completed.
        if (_skin.environment.GetType() != typeof(EnvironmentSkin) && !GameManager.Instance.userData.CompletedChTutorial)
        {
            this.chTutorial.SetActive(true);
        }
        else
        {
            this.chTutorial.SetActive(false);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        EventManager.Instance.onChangeSkin += this.OnChangeSkin;
        EventManager.Instance.onKiipCurrencyReward += this.onKiipCurrencyReward;
        // OrderBy is stable, so labels with equal PriorityLevel keep their inspector order; lower
        // values come first.
        this.sortedLabels = (from o in this.labels
                             orderby o.PriorityLevel
                             select o).ToList();
        this.sortedLevelLabels = (from o in this.levelLabels
                                  orderby o.PriorityLevel
                                  select o).ToList();
        this.SetupLabels();
    }

    private void SetupLabels()
    {
        foreach (GameOverLabel label in this.sortedLabels)
        {
            label.Init();
        }
        foreach (GameOverLabel label in this.sortedLevelLabels)
        {
            label.Init();
        }
    }

    public void ResetLabels()
    {
        foreach (GameOverLabel label in this.sortedLabels)
        {
            label.Reset();
        }
        foreach (GameOverLabel label in this.sortedLevelLabels)
        {
            label.Reset();
        }
    }

    public override void Show()
    {
        base.Show();
        if (GameManager.Instance.userData.IsVibrationOn)
        {
            this.vibrationImg.sprite = this.vibrationOnSprite;
        }
        else
        {
            this.vibrationImg.sprite = this.vibrationOffSprite;
        }
        this.labeledScoreAnimation.gameObject.SetActive(false);
        this.uiCoins.text = GameManager.Instance.TotalCoins.ToString();
        GameManager.Instance.playerManager.cameraFollow.StartBlur();
        // Labels and scores are rebuilt only when arriving from a game; FromGame is cleared below,
        // so later Shows only refresh the coin, vibration and blur state.
        if (GameManager.Instance.FromGame)
        {
            this.currentScore.text = GameManager.Instance.ActualScore.ToString();
            if (GameManager.Instance.currentLevel.isendless)
            {
                // CheckBestScore may overwrite this text with its own prefix when this game sets a
                // new best.
                this.bestScore.text = "最高分 " + GameManager.Instance.currentLevel.BestScore;
                this.bestScore.gameObject.SetActive(true);
            }
            else
            {
                this.bestScore.gameObject.SetActive(false);
            }
            // Level games use levelLabels without a best-score check; endless games use labels and
            // then CheckBestScore.
            if (!GameManager.Instance.currentLevel.isendless)
            {
                this.SetUpLevelLables();
            }
            else
            {
                this.SetUpLabels();
            }
            GameManager.Instance.FromGame = false;
        }
    }

    private void OnBannerShow(float _bannerHeight)
    {
    }

    public override void Hide(AbstractMenuPage.OnHideAnimationEnd _hide)
    {
        if (this.earnedLabel.gameObject.activeSelf)
        {
            this.earnedLabel.gameObject.SetActive(false);
        }
        GameManager.Instance.playerManager.cameraFollow.StopBlur();
        this.untilNext.gameObject.SetActive(false);
        // Unlike ClearLabels, Hide leaves currentLabelNumber as is; ClearLabels zeroes it when
        // labels are next built.
        if (this.activeLabels.Count > 0)
        {
            foreach (GameObject labelObject in this.activeLabels)
            {
                labelObject.SetActive(false);
            }
            this.activeLabels.Clear();
        }
        this.vibrationAnim.gameObject.SetActive(false);
        base.Hide(_hide);
    }

    private void ClearLabels()
    {
        if (this.activeLabels.Count > 0)
        {
            foreach (GameObject labelObject in this.activeLabels)
            {
                labelObject.SetActive(false);
            }
            this.activeLabels.Clear();
        }
        this.earnedLabel.gameObject.SetActive(false);
        this.untilNext.gameObject.SetActive(false);
        this.currentLabelNumber = 0;
    }

    /// <summary>
    /// Same selection as SetUpLabels over sortedLevelLabels, without the best-score check.
    /// </summary>
    private void SetUpLevelLables()
    {
        this.ClearLabels();
        foreach (GameOverLabel label in this.sortedLevelLabels)
        {
            if (label.IsAvailable())
            {
                this.currentLabelNumber++;
                label.gameObject.SetActive(true);
                label.Activate();
                // Only the second label gets Animate(true); e.g. with A and C available among A,
                // B, C, A animates with false, C with true, and the loop stops.
                label.Animate(this.currentLabelNumber == 2);
                this.activeLabels.Add(label.gameObject);
                if (this.currentLabelNumber == 2)
                {
                    break;
                }
            }
        }
        // Counts every game over; the until-next hint shows once the count reaches deathsToDisplay
        // and fewer than two labels are up, and DisplayRemaining then zeroes it.
        this.untilNext.deathCounter++;
        if (this.currentLabelNumber < 2 && untilNext.deathCounter >= untilNext.deathsToDisplay)
        {
            this.DisplayRemaining(true);
        }
    }

    private void SetUpLabels()
    {
        this.ClearLabels();
        foreach (GameOverLabel label in this.sortedLabels)
        {
            if (label.IsAvailable())
            {
                label.gameObject.SetActive(true);
                this.currentLabelNumber++;
                label.Activate();
                label.Animate(this.currentLabelNumber == 2);
                this.activeLabels.Add(label.gameObject);
                if (this.currentLabelNumber == 2)
                {
                    break;
                }
            }
        }
        // With deathsToDisplay 3, the counter reaches 3 on the third game over; if the hint is
        // then shown the counter restarts at 0, otherwise it keeps rising and the check passes on
        // later game overs.
        this.untilNext.deathCounter++;
        if (this.currentLabelNumber < 2 && untilNext.deathCounter >= untilNext.deathsToDisplay)
        {
            this.DisplayRemaining(true);
        }
        // Runs after the labels, so the best-score text set in Show is updated only if this game
        // beat it.
        this.CheckBestScore();
    }

    public void OnRefreshButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        EventManager.Instance.SendOnStartGameEvent(GameManager.Instance.currentLevel, false);
        UIManager.Instance.ChangePage((int)MenuPages.GAMEPLAY);
    }

    public void OnHomeButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        string eventName = "about5.HomeButtonPressed";
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        // "g" formats the PlayerType enum as its member name.
        dictionary.Add("GameMode", GameManager.Instance.currentLevel.currentGameplay.ToString("g"));
        // Autoscroller games report level 0 instead of levelIndex.
        if (GameManager.Instance.currentLevel.currentGameplay == PlayerType.AUTOSCROLLER)
        {
            dictionary.Add("Level", 0);
        }
        else
        {
            dictionary.Add("Level", GameManager.Instance.currentLevel.levelIndex);
        }
        dictionary.Add("IsEndless", GameManager.Instance.currentLevel.isendless);
        Analytics.CustomEvent(eventName, dictionary);
        GameManager.Instance.adsManager.HideBanner();
        UIManager.Instance.ChangePage((int)MenuPages.MAIN_PAGE);
    }

    private void CheckBestScore()
    {
        Debug.Log("Show Game over Best Score");
        // Cleared first so the flag reflects only this game.
        GameManager.Instance.newBestScore = false;
        // Only endless games track a best score; the score must strictly exceed it, so ties do not
        // count.
        if (GameManager.Instance.currentLevel.isendless && GameManager.Instance.ActualScore > GameManager.Instance.currentLevel.BestScore)
        {
            GameManager.Instance.newBestScore = true;
            this.bestScore.gameObject.SetActive(true);
            GameManager.Instance.currentLevel.BestScore = GameManager.Instance.ActualScore;
            this.bestScore.text = "Best " + GameManager.Instance.currentLevel.BestScore;
            this.labeledScoreAnimation.gameObject.SetActive(true);
            this.labeledScoreAnimation.Play();
        }
        else if (!GameManager.Instance.currentLevel.isendless)
        {
            this.bestScore.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only animates the counter from TotalCoins to TotalCoins plus _number and shows the amount;
    /// nothing here adds to TotalCoins.
    /// </summary>
    public void DisplayEarned(int _number)
    {
        this.scoreAnim.IncreaseScore(GameManager.Instance.TotalCoins, GameManager.Instance.TotalCoins + _number);
        this.earnedLabel.Init(_number.ToString());
        this.earnedLabel.gameObject.SetActive(true);
    }

    public void DisplayRemaining(bool _animation = false)
    {
        // Example: CoinsToBuyCharacter 500 gives a threshold of 250. TotalCoins 300 shows 200
        // remaining, TotalCoins 250 or less leaves the label as it is, and 500 or more hides it.
        // The hint needs a free slot, so two shown labels block it.
        if (this.currentLabelNumber < 2 && GameManager.Instance.TotalCoins > (int)(GameManager.Instance.CoinsToBuyCharacter / 2f))
        {
            int coinsToNextCharacter = GameManager.Instance.CoinsToBuyCharacter - GameManager.Instance.TotalCoins;
            if (coinsToNextCharacter > 0)
            {
                this.untilNext.deathCounter = 0;
                this.untilNext.Init(coinsToNextCharacter);
                this.untilNext.gameObject.SetActive(true);
                Debug.Log("animation " + _animation.ToString());
                if (_animation)
                {
                    // Animates as the second item when one label is already shown.
                    this.untilNext.Animate(this.currentLabelNumber == 1);
                }
                this.uiCoins.text = GameManager.Instance.TotalCoins.ToString();
                return;
            }
            this.untilNext.gameObject.SetActive(false);
        }
    }

    public void OnStoreButton()
    {
        GameManager.Instance.adsManager.HideBanner();
        UIManager.Instance.ChangePage((int)MenuPages.CHARACTER_SELECT);
    }

    /// <summary>
    /// A pause restarts the per-session label counters and the hint's game-over count.
    /// </summary>
    private void OnApplicationPause(bool _status)
    {
        if (_status)
        {
            this.ResetLabels();
            this.untilNext.deathCounter = 0;
        }
    }

    public void OnShareScoreButton()
    {
    }

    public void OnCharacterPage()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        UIManager.Instance.ChangePage((int)MenuPages.CHARACTER_SELECT);
    }

    /// <summary>
    /// Locks the share button for three seconds.
    /// </summary>
    private IEnumerator DisableShareButton()
    {
        shareButton.interactable = false;
        yield return new WaitForSeconds(3f);
        shareButton.interactable = true;
    }

    /// <summary>
    /// Ignores quantity and reads the current TotalCoins.
    /// </summary>
    public void onKiipCurrencyReward(int quantity)
    {
        uiCoins.text = GameManager.Instance.TotalCoins.ToString();
    }

    public void OnVibrationButton()
    {
        vibrationAnim.gameObject.SetActive(true);
        // Toggles the stored vibration setting and matches the icon, text and feedback animation;
        // Hide deactivates the animation object.
        if (GameManager.Instance.userData.IsVibrationOn)
        {

            GameManager.Instance.userData.IsVibrationOn = false;
            vibrationImg.sprite = vibrationOffSprite;
            vibrationText.text = vibrationOffText;
            vibrationAnim.Play();
        }

        else
        {
            GameManager.Instance.userData.IsVibrationOn = true;
            vibrationImg.sprite = vibrationOnSprite;
            vibrationText.text = vibrationOnText;
            vibrationAnim.Play();
        }
    }
}
