/*
 * Runs the tutorial menu page through three states. State 0 shows the intro panel, 1 the lose
 * panel and 2 the win panel, and Show picks the panel. OnPlay starts "TutorialLevel" with two
 * callbacks that set the state and reopen this page, and OnContinue starts the main endless level.
 * Skin changes swap the star animator.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPage : AbstractMenuPage {


    [SerializeField]
    private Text currentScore;
    [SerializeField]
    private Text uiCoins;

    [SerializeField]
    private GameObject firstPage;
    [SerializeField]
    private GameObject losePage;
    [SerializeField]
    private GameObject winPage;

    [SerializeField]
    private Animator starAnimator;

    /// <summary>
    /// Set only by the level callbacks in OnPlay and read by Show; stays 0 until a tutorial run
    /// reports back.
    /// </summary>
    private int TutorialState;

    [SerializeField]
    private GameOverPage gameOver;

    protected override void Awake() {
        firstTimeInPage = true;
        base.Awake();
        TutorialState = 0;
        EventManager.Instance.onChangeSkin += OnChangeSkin;
    }

    private void OnChangeSkin(PlayerSkin _skin) {
        // Skins without a star controller keep the current animator.
        if(_skin.environment.starUIController != null) {
            starAnimator.runtimeAnimatorController = _skin.environment.starUIController;
        }
    }


    public void OnPlay() {
        GameManager.Instance.fromTutorial = true;
        LevelInfo _levelInfo = new LevelInfo(
            World.Normal, 
            GameManager.Instance.playerManager.currentPlayerType, 
            PlayerVisuals.OneBall, 
            "TutorialLevel",
            false,
            false,
            false,
            0,
            0,
            0,
            true,
            new LevelInfo.OnLevelAction(()=> {
                // This callback selects the win panel the next time the page is shown.
                TutorialState = 2;
                UIManager.Instance.ChangePage((int)MenuPages.TUTORIAL);
            }),
            new LevelInfo.OnEndLevelAction((int _score) => {
                // The score argument is ignored; this callback only selects the lose panel.
                TutorialState = 1;
                UIManager.Instance.ChangePage((int)MenuPages.TUTORIAL);
            })
        );
        // The start event is sent before switching to the gameplay page, with fromTutorial already
        // set.
        EventManager.Instance.SendOnStartGameEvent(_levelInfo, false);

        UIManager.Instance.ChangePage((int)MenuPages.GAMEPLAY); 
    }

    bool firstTimeInPage = true;

    public override void Show() {
        base.Show();

        if(TutorialState == 0) {
            OnFirstPage();
        }else if(TutorialState == 1) {
            OnLosePage();
        }else if(TutorialState == 2) {
            OnFinishPage();
        }
    }

    private void OnFirstPage() {

        // Tutorial mode is entered only on the first showing of the intro panel in this page's
        // lifetime.
        if(firstTimeInPage) {
            GameManager.Instance.playerManager.EnterTutorialMode();

            firstTimeInPage = false;
        }

        firstPage.SetActive(true);
        losePage.SetActive(false);
        winPage.SetActive(false);
    }

    private void OnFinishPage() {
        firstPage.SetActive(false);
        losePage.SetActive(false);
        winPage.SetActive(true);
        gameOver.ResetLabels();
    }

    private void OnLosePage() {
        firstPage.SetActive(false);
        losePage.SetActive(true);
        winPage.SetActive(false);
        // The lose panel shows the score and coin totals held by GameManager.
        currentScore.text = GameManager.Instance.ActualScore.ToString();
        uiCoins.text = GameManager.Instance.TotalCoins.ToString();
    }

    public void OnContinue() {
        var _level = GameManager.Instance.MainEndlessLevel;
        EventManager.Instance.SendOnStartGameEvent(_level, false);
        UIManager.Instance.ChangePage((int)MenuPages.GAMEPLAY);
    }

}
