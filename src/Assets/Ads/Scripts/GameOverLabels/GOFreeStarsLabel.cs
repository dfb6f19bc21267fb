/*
 * Decides when a game-over label offering free stars may show, and grants stars after a successful
 * video. Until the first session ends, it counts every death, and IsAvailable turns true once that
 * count reaches a random threshold. After that, deaths are split by score into two counters, and
 * either counter reaching its own display target makes the label available. Activate counts views;
 * after ViewTimesToReset views, or after a successful video, all counters clear and the
 * first-session phase ends. Init subscribes OnGameEnd to player death only once, guarded by the
 * base init flag.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GOFreeStarsLabel : GameOverLabel
{
    public GameOverPage gameOverPage;

    [SerializeField]
    private Button btnRef;

    private bool firstSession = true;             

    public int GamesFromFirstSessionMin = 3;
    public int GamesFromFirstSessionMax = 4;
    public int ViewTimesToReset = 3;

    public int GamesToDisplay1 = 9;
    public int MinScore1 = 3;
    public int GamesToDisplay2 = 5;
    public int MinScore2 = 10;

    private int viewTimesCounter;
    private int gamesCounter1;
    private int gamesCounter2;
    private int currentSessionCount;
    private int gamesToPassFirstSession = 4;

    public int WinStars = 25;

    public override void Init()
    {
        if (!init)
        {
            viewTimesCounter = 0;
            gamesCounter1 = 0;
            gamesCounter2 = 0;
            firstSession = true;

            // Random.Range with int arguments excludes the upper bound, so adding 1 makes the
            // maximum reachable; with the defaults 3 and 4 the threshold is 3 or 4.
            gamesToPassFirstSession = UnityEngine.Random.Range(GamesFromFirstSessionMin, GamesFromFirstSessionMax + 1);

            EventManager.Instance.onPlayerDeath += OnGameEnd;
            init = true;
        }
    }

    public void OnGameEnd()
    {
        if (firstSession)
        {
            currentSessionCount++;
            return;
        }

        // A high score advances only the second counter. With the defaults, a score of 12 adds to
        // gamesCounter2, a 5 adds to gamesCounter1, and a 2 counts nowhere.
        if (GameManager.Instance.ActualScore >= MinScore2)
        {
            gamesCounter2++;
            return;
        }

        if (GameManager.Instance.ActualScore >= MinScore1)
        {
            gamesCounter1++;            
        }
    }

    public override bool IsAvailable()
    {
        return (firstSession && currentSessionCount >= gamesToPassFirstSession) || ((gamesCounter1 >= GamesToDisplay1 || gamesCounter2 >= GamesToDisplay2));
    }

    public override void OnButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        // StartCoroutine by name needs the string to match DisableButton exactly; the coroutine
        // blocks repeated taps for four seconds.
        StartCoroutine("DisableButton");        
    }

    public override void Activate()
    {
        viewTimesCounter++;
        btnRef.interactable = true;

        // Reaching the view limit ends the first-session phase without any reward, so later
        // availability depends only on the score counters.
        if (viewTimesCounter >= ViewTimesToReset)
        {
            viewTimesCounter = 0;
            gamesCounter1 = 0;
            gamesCounter2 = 0;
            currentSessionCount = 0;
            firstSession = false;
        }
    }

    private void OnVideoEnd(bool _success)
    {
        if (_success)
        {
            viewTimesCounter = 0;
            gamesCounter1 = 0;
            gamesCounter2 = 0;
            currentSessionCount = 0;
            firstSession = false;

            gameOverPage.DisplayEarned(WinStars);
            GameManager.Instance.AddFreeStars(WinStars);
            gameOverPage.currentLabelNumber--;
            gameOverPage.DisplayRemaining(true);
            base.OnButton();
        }
    }

    public override void Reset()
    {
        viewTimesCounter = 0;
        gamesCounter1 = 0;
        gamesCounter2 = 0;
        currentSessionCount = 0;
        firstSession = true;
        // Unlike Activate, Reset draws a fresh first-session threshold and returns the label to
        // the first-session phase.
        gamesToPassFirstSession = UnityEngine.Random.Range(GamesFromFirstSessionMin, GamesFromFirstSessionMax + 1);
    }

    private IEnumerator DisableButton()
    {
        btnRef.interactable = false;
        yield return new WaitForSeconds(4f);
        btnRef.interactable = true;
    }
}
