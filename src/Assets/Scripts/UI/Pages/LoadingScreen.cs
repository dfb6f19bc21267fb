/*
 * Loading countdown page. Show chooses a wait time, longer on the first login, and sets an
 * absolute deadline. Update shows the seconds left, rounded, and when the deadline passes it
 * switches to the main page and initialises audio once.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreen : AbstractMenuPage
{
    public Text uiCounter = null;
    public int timeToWaitFirstTimeForIos4s = 10;
    public int timeToWaitForIos4s = 6;
    public int timeToWaitFirstTimeForIos5 = 10;
    public int timeToWaitForIos5 = 6;
    public int timeToWaitFirstTimeForAbove = 8;
    public int timeToWaitForAbove = 4;
    private int TimeToWait;

    private float timer;
    private bool start;

    public override void Show()
    {
        base.Show();
        if(GameManager.Instance.userData.TotalLogin == 1)
        {
            TimeToWait = timeToWaitFirstTimeForAbove;
        }
        else
        {
            TimeToWait = timeToWaitForAbove;
        }
        start = true;
        // The deadline is absolute game time. For example, a 4 s wait shown at Time.time 10 gives
        // 14.
        timer = TimeToWait + Time.time;
    }

    private void Update()
    {
        if (start && Time.time >= timer)
        {
            UIManager.Instance.ChangePage((int)MenuPages.MAIN_PAGE);
            GameManager.Instance.audioManager.InitAudioManager();
            // Clearing the flag keeps the page switch and audio setup from running more than once
            // per Show.
            start = false;
        }
        else
        {
            uiCounter.text = Mathf.Round(timer - Time.time).ToString();
        }
    }
}
