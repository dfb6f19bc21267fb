/*
 * Shows a rate-us label after every NumberOfPlayerToDisplay-th loss until user data marks the
 * player as rated. Tapping plays a sound, sets clicked and opens the address in androidPage. When
 * the app comes back from the background at least secondsToWaitInBackground seconds after pausing,
 * with clicked still set, the player is marked rated and the base button action runs. Activate
 * clears clicked so that a tap from an earlier showing does not count.
 */
using UnityEngine;
using System;

public class GORateUsLabel : GameOverLabel
{
    public int NumberOfPlayerToDisplay = 10;
    public int secondsToWaitInBackground = 4; 
    public string iosPage = "itms-apps://itunes.apple.com/app/idYOUR_ID";
    public string androidPage = "market://details?id=com.norsatra.balls";
    private DateTime currentTime;
    bool clicked;

    public override void Init()
    {
        if (!init)
        {
            clicked = false;
            init = true;
        }
    }

    public override bool IsAvailable()
    {
        return GameManager.Instance.PlaysLost % NumberOfPlayerToDisplay == 0 && !GameManager.Instance.userData.Rated;
    }

    public override void OnButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        clicked = true;
        Application.OpenURL(androidPage);
    }

    public override void Activate()
    {
        clicked = false;
    }

    private void OnApplicationPause(bool _bg)
    {
        if (_bg)
        {
            currentTime = DateTime.Now;
        }
        else
        {
            // With the default 4, returning after 3 seconds leaves clicked set and does nothing;
            // returning after 5 seconds marks the player rated. A short trip keeps the flag, so a
            // later longer one still counts.
            if (secondsToWaitInBackground <= DateTime.Now.Subtract(currentTime).TotalSeconds && clicked == true)
            {
                clicked = false;
                GameManager.Instance.userData.Rated = true;
                base.OnButton();
            }
        }
    }
}
