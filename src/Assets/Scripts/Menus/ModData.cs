/*
 * Drives one mode card in the menu. On enable it reads the saved progress for its player type and
 * world, fills the level counter, progress bar and star icons, and sets the score needed for the
 * next endless star. The play buttons open either the level selector or an endless run. The
 * endless run reports back through OnLoseEndless, which saves a new best, updates stars and, one
 * second later, may show the next-star popup. nextStarTreshold is shared between Init and that
 * popup, so each star milestone is announced once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ModData : MonoBehaviour
{
    /// <summary>
    /// Defaults to true until Init copies the saved value, and it is passed into endless runs.
    /// </summary>
    bool topToBottom = true;
    public PlayerType playerType;
    public World world;
    public PlayerVisuals playerVisual;

    [SerializeField]
    Text uiLevelCurrent;
    [SerializeField]
    Text uiLevelMax;
    [SerializeField]
    Text uiEndlessCurrent;
    [SerializeField]
    Text uiEndlessNext;
    [SerializeField]
    Image progressBar;
    [SerializeField]
    GameObject modeFinished;
    [SerializeField]
    GameObject endlessModeFinished;
    /// <summary>
    /// Endless best-score thresholds for one, two and three stars; the star logic expects them in
    /// ascending order.
    /// </summary>
    [SerializeField]
    int firstStarLimit;
    [SerializeField]
    int secondStarLimit;
    [SerializeField]
    int thirdStarLimit;
    [SerializeField]
    GameObject uiZeroStar;
    [SerializeField]
    GameObject uiFirstStar;
    [SerializeField]
    GameObject uiSecondStar;
    [SerializeField]
    GameObject uiThirdStar;

    public string endlessLevel;
    public string[] levels;

    /// <summary>
    /// Score at which the next-star popup may show; it is raised after each popup and set to
    /// Int32.MaxValue once all three stars are reached.
    /// </summary>
    int nextStarTreshold = 0;

    private void OnEnable()
    {
        Init(GameManager.Instance.userData.GetModInfo(playerType, world));
    }

    void OnPlayerDeath()
    {
        // Only reacts when the running level is endless and uses this card's player type.
        if(GameManager.Instance.currentLevel.isendless && GameManager.Instance.currentLevel.currentGameplay == this.playerType)
        {
            // ShowNextStarPopup runs one second later, after OnLoseEndless has already switched to
            // the game-over page.
            Invoke("ShowNextStarPopup", 1f);
        }
    }
    void ShowNextStarPopup()
    {
        LevelInformation levelInfo = GameManager.Instance.userData.GetModInfo(playerType, world);
        // Picks the band the saved best falls in and shows the popup only if that best reached the
        // pending threshold. For example, with limits 10/20/30, threshold 20 and a new best of 22,
        // the popup opens with 30 as the next goal and the threshold rises to 30.
        if(levelInfo.endlessMaxScore >= firstStarLimit && levelInfo.endlessMaxScore < secondStarLimit)
        {
            if(levelInfo.endlessMaxScore >= nextStarTreshold)
            {
                    nextStarTreshold = secondStarLimit;
                    UIManager.Instance.nextStarPopup.OpenPopup(levelInfo.currentStars, levelInfo.endlessMaxScore, secondStarLimit);
            }
        } else if(levelInfo.endlessMaxScore >= secondStarLimit && levelInfo.endlessMaxScore < thirdStarLimit)
        {
            if(levelInfo.endlessMaxScore >= nextStarTreshold)
            {
                    nextStarTreshold = thirdStarLimit;
                    UIManager.Instance.nextStarPopup.OpenPopup(levelInfo.currentStars, levelInfo.endlessMaxScore, thirdStarLimit);
            }
        } else if (levelInfo.endlessMaxScore >= thirdStarLimit)
        {
            if (levelInfo.endlessMaxScore >= nextStarTreshold)
            {
                nextStarTreshold = System.Int32.MaxValue;
                UIManager.Instance.nextStarPopup.OpenPopup(levelInfo.currentStars, levelInfo.endlessMaxScore, System.Int32.MaxValue);
            }
            
        }
    }
    

    /// <summary>
    /// Does nothing when no saved info exists, leaving the UI as it was.
    /// </summary>
    void Init(LevelInformation _levelinfo)
    {
        if(_levelinfo != null)
        {

            uiLevelCurrent.text = _levelinfo.finishedLevels.Count.ToString();
            uiLevelMax.text = " / " + levels.Length;
            modeFinished.SetActive(_levelinfo.finishedLevels.Count == levels.Length);
            // Fraction of finished levels, so 3 of 12 fills a quarter of the bar.
            progressBar.fillAmount = (float)_levelinfo.finishedLevels.Count / (float)levels.Length;
            this.topToBottom = _levelinfo.topToBottom;

            // The star count chooses which icon is shown and which limit is the next goal; any
            // value other than 1–3 is treated as zero stars.
            switch (_levelinfo.currentStars)
            {
                case 1: uiZeroStar.SetActive(false);
                    uiFirstStar.SetActive(true);
                    uiSecondStar.SetActive(false);
                    uiThirdStar.SetActive(false);
                    endlessModeFinished.SetActive(false);
                    uiEndlessCurrent.text = _levelinfo.endlessMaxScore.ToString();
                    uiEndlessNext.text = " | " + secondStarLimit;
                    nextStarTreshold = secondStarLimit;
                    break;
                case 2: uiZeroStar.SetActive(false);
                    uiFirstStar.SetActive(false);
                    uiSecondStar.SetActive(true);
                    uiThirdStar.SetActive(false);
                    endlessModeFinished.SetActive(false);
                    uiEndlessCurrent.text = _levelinfo.endlessMaxScore.ToString();
                    uiEndlessNext.text = " | " + thirdStarLimit;
                    nextStarTreshold = thirdStarLimit;
                    break;
                case 3: uiZeroStar.SetActive(false);
                    uiFirstStar.SetActive(false);
                    uiSecondStar.SetActive(false);
                    uiThirdStar.SetActive(true);
                    endlessModeFinished.SetActive(true);
                    uiEndlessCurrent.text = _levelinfo.endlessMaxScore.ToString();
                    uiEndlessNext.text = string.Empty;
                    nextStarTreshold = System.Int32.MaxValue;
                    break;
                default: uiZeroStar.SetActive(true);
                    uiFirstStar.SetActive(false);
                    uiSecondStar.SetActive(false);
                    uiThirdStar.SetActive(false);
                    endlessModeFinished.SetActive(false);
                    uiEndlessCurrent.text = _levelinfo.endlessMaxScore.ToString();
                    uiEndlessNext.text = " | " + firstStarLimit;
                    nextStarTreshold = firstStarLimit;
                    break;
            }

        }
    }

    public void OnPlayNormalMode()
    {
        UIData._Instance.ShowAd("show");
        GameManager.Instance.audioManager.PlayButtonSound();
        Debug.Log("Top to bottom: " + topToBottom);
        // A new LevelParameters object is made each time, and the level selector page compares it
        // with its last one to decide whether to rebuild.
        GameManager.Instance.currentPageLevel = new LevelParameters(levels, GameManager.Instance.userData.GetModInfo(playerType, world), playerVisual, playerType,world);

        UIManager.Instance.ChangePage((int)MenuPages.MOD_LEVEL_SELECTOR);
    }

    public void OnPlayEndlessMode()
    {
        UIData._Instance.ShowAd("show");
        GameManager.Instance.audioManager.PlayButtonSound();
        // OnLoseEndless, the stored endless best and the direction flag are handed to the run, so
        // the loss result comes back to this card.
        LevelInfo levelInfo = new LevelInfo(world,playerType,playerVisual,endlessLevel,true,false,true,0,0,GameManager.Instance.userData.GetModeEndless(playerType,world),topToBottom,null,OnLoseEndless,null,null);
        EventManager.Instance.SendOnStartGameEvent(levelInfo, false);
        UIManager.Instance.ChangePage((int)MenuPages.GAMEPLAY);
        GameManager.Instance.playerManager.currentPlayer.OnTap();
    }

    public void OnLoseEndless(int _score)
    {
        UIData._Instance.ShowAd("show");
        // Integer division strips the coin multiplier and truncates, so 57 with a multiplier of 5
        // becomes 11.
        int scoreBase = _score / GameManager.Instance.CoinMultiplier;
        // Only a strictly higher base than the saved best posts, saves and may trigger the popup;
        // a tie changes nothing.
        if (scoreBase > GameManager.Instance.userData.GetModeEndless(playerType, world))
        {
            GameManager.Instance.social.PostToLeaderboard(scoreBase, playerType, world);
            GameManager.Instance.userData.SetModEndless(playerType, world, scoreBase);
            GameManager.Instance.userData.SetModCurrentStars(playerType, world, StarsNb(scoreBase));
            OnPlayerDeath();
        }
        print("3333333333333");
        UIManager.Instance.ChangePage((int)MenuPages.GAMEOVER);
    }

    /// <summary>
    /// Maps a score to 0–3 stars by the limits, then returns the larger of that and the saved
    /// stars, so stars never drop. A score below firstStarLimit gives 0.
    /// </summary>
    int StarsNb(int _score)
    {
        int star = 0;
        if(_score >= firstStarLimit && _score < secondStarLimit)
        {
            star = 1;
        } else if(_score>=secondStarLimit && _score < thirdStarLimit)
        {
            star = 2;
        } else if(_score >= thirdStarLimit)
        {
            star = 3;
        }
        int recordStar = GameManager.Instance.userData.GetModInfo(playerType, world).currentStars;
        if (star >= recordStar)
            return star;
        else return recordStar;      
    }

}
