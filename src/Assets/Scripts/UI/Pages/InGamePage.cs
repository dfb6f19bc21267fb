using UnityEngine;
using UnityEngine.UI;

// The page over the running game: the score, the time or the tries left, and when no taps are left;
// in the tutorial, the first tap starts the ball.
public class InGamePage : AbstractMenuPage
{
    [SerializeField]
    private Text uiScore;
    [SerializeField]
    private Text uiTimeOrTries;
    [SerializeField]
    private GameObject noMoreTaps;

    private bool waitingForFirstTap;

    protected override void Awake()
    {
        base.Awake();
        EventManager.Instance.onTimePlayerTime += OnTimePlayerTime;
        EventManager.Instance.onNoMoreTaps += OnNoMoreTaps;
    }

    public override void Show()
    {
        base.Show();
        PlayerType _type = GameManager.Instance.currentLevel.currentGameplay;
        uiTimeOrTries.gameObject.SetActive(_type == PlayerType.TimePlayer || _type == PlayerType.LimitPlayer);
        noMoreTaps.SetActive(false);
        waitingForFirstTap = GameManager.Instance.fromTutorial && PlayerManager.isPlayerDead;
    }

    private void Update()
    {
        if (container.activeSelf)
        {
            uiScore.text = GameManager.Instance.ActualScore.ToString();

            // The tutorial's ball waits, idle, for the player's first tap.
            if (waitingForFirstTap && Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began)
            {
                waitingForFirstTap = false;
                GameManager.Instance.playerManager.ExitTutorialMode();
            }
        }
    }

    private void OnTimePlayerTime(float _time)
    {
        if (GameManager.Instance.currentLevel == null)
        {
            return;
        }
        uiTimeOrTries.text = GameManager.Instance.currentLevel.currentGameplay == PlayerType.LimitPlayer ? ((int)_time).ToString() : _time.ToString("0.0");
        if (_time > 0)
        {
            noMoreTaps.SetActive(false);
        }
    }

    private void OnNoMoreTaps()
    {
        noMoreTaps.SetActive(true);
    }
}
