/*
 * Review prompt worth freeStars coins. GoToReview opens androidPage and records the click. When
 * the app returns from the background at least secondsToWait seconds after pausing, with the popup
 * opened and clicked, the reward is granted and the popup closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ReviewPopup : MenuPopup {
    public int secondsToWait = 4;
    public int freeStars = 200;
    public string iosPage = "itms-apps://itunes.apple.com/app/idYOUR_ID";
    public string androidPage = "market://details?id=com.norsatra.balls";

    private bool clicked;
    private DateTime currentTime;
    private bool enterPopup;

    [SerializeField]
    private WinPage winPage;
    [SerializeField]
    private Text uiAmount;

    private void Start() {
        uiAmount.text = freeStars.ToString();
    }

    public void OpenPopup() {
        clicked = false;
        enterPopup = true;
        Open();
    }

    public void GoToReview() {
        GameManager.Instance.audioManager.PlayButtonSound();
        clicked = true;
        Application.OpenURL(androidPage);
    }

    public void ClosePopup() {
        GameManager.Instance.audioManager.PlayButtonSound();
        Close();
    }

    private void OnApplicationPause(bool _bg) {
        if (_bg) {
            currentTime = DateTime.Now;
        } else {
            // Example: with secondsToWait 4, leaving at 12.0 s and returning at 15.5 s gives 3.5
            // s, so there is no reward. Clearing enterPopup blocks a second grant until OpenPopup
            // runs again.
            if (DateTime.Now.Subtract(currentTime).TotalSeconds >= secondsToWait && enterPopup && clicked) {
                enterPopup = false;
                // The win page counts up from the old total to the rewarded total before the coins
                // are added.
                winPage.scoreAnim.IncreaseScore(GameManager.Instance.TotalCoins, GameManager.Instance.TotalCoins + freeStars); 
                GameManager.Instance.AddFreeStars(freeStars);
                GameManager.Instance.userData.Reviewed = true;
                ClosePopup();
                clicked = false;
            }
        }
    }
}
