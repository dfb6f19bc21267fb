/*
 * Popup offering a gift notification. While visible, it counts down to the saved gift time. Yes
 * registers the notification, locks both buttons and closes the popup timeToWait seconds later. No
 * records that nothing was chosen and closes at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NotificationPopup : MenuPopup
{
    public float timeToWait = 2.5f;

    [SerializeField]
    Text uiTimeLeft;
    System.TimeSpan remainingTime;




    [SerializeField]
    GameObject container;
    [SerializeField]
    Button yesBtn;
    [SerializeField]
    Button noBtn;

    float timer;
    bool clicked;

    public void Enter()
    {
        Open();
        yesBtn.interactable = true;
        noBtn.interactable = true;
    }

    void Update()
    {
        if (container.activeSelf)
        {
            remainingTime = GameManager.Instance.userData.OpenGiftTimer.Subtract(UnbiasedTime.Instance.Now());
            // A time already past leaves the last shown countdown unchanged.
            if (remainingTime.TotalSeconds >= 0)
            {
                uiTimeLeft.text = string.Format("{0:D2}:{1:D2}:{2:D2}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
            }
            // Delayed close after Yes, checked only while the container is active.
            if (clicked)
            {
                if (Time.time >= timer)
                {
                    clicked = false;
                    Close();
                }
            }
        }
            



    }

    public void OnNoButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        GameManager.Instance.userData.NotificationPopupStatus = (int)NotificationStatus.NOTHING;
        Close();
    }

    public void OnYesButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        clicked = true;
        // Stay disabled until Enter, so the notification is not registered twice.
        yesBtn.interactable = false;
        noBtn.interactable = false;
        timer = Time.time + timeToWait;
        GameManager.Instance.userData.NotificationPopupStatus = (int)NotificationStatus.WAITING;
        GameManager.Instance.RegisterGiftNotification();
    }
}
