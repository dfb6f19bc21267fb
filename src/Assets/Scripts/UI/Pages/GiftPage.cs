/*
 * Runs the free-gift screen: a tap plays the opening animation and particles, then grants
 * first-gift or regular gift coins, shows the earned label, schedules the next gift time and
 * raises onOpenGift. After opening, Update counts down to that time. Show caches FirstGiftOpened,
 * so GetNextValue sees the value from before this opening; it is stored as true only at the end of
 * OnGiftOpened. onDoubleGift is raised by GODoubleGiftLabel, and GOFreeGiftLabel subscribes to
 * both events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GiftPage : AbstractMenuPage
{
    public delegate void OnOpenGiftDel();

    [SerializeField]
    private GameObject firstPage;

    [SerializeField]
    private GameObject secondPage;

    [SerializeField]
    private Text headerCoins;

    [SerializeField]
    private GOEarnedLabel earnedLabel;

    [SerializeField]
    private GOUntilNextLabel untilNext;

    [SerializeField]
    private Text untilNextTime;

    [SerializeField]
    private Animation anim;

    [SerializeField]
    private float openAnimationDelay = 0.3f;

    [SerializeField]
    private Animation openedAnimation;

    [SerializeField]
    private ParticleSystem[] giftParticle;

    public ScoreAnimation scoreAnim;

    public GiftPage.OnOpenGiftDel onOpenGift;

    public GiftPage.OnOpenGiftDel onDoubleGift;

    [SerializeField]
    private GameObject spinButton;

    private TimeSpan remainingTime;

    private bool giftOpened;

    private bool firstGiftOpened;

    /// <summary>
    /// Minutes until the next gift, stepped through one entry per opening; needs at least one entry
    /// unless the login threshold is reached.
    /// </summary>
    public List<int> timesForFreeGift = new List<int>();

    /// <summary>
    /// From this many logins on, every gift waits minutesAfterTotalLogins instead.
    /// </summary>
    public int totalLogins = 10;

    public int minutesAfterTotalLogins = 120;

    /// <summary>
    /// Position in timesForFreeGift of the last used interval; GetNextValue advances it.
    /// </summary>
    private int currentIndex;

    public override void Show()
    {
        base.Show();
        anim.Play("WinGiftIdle");
        giftOpened = false;
        firstPage.SetActive(true);
        secondPage.SetActive(false);
        spinButton.SetActive(true);
        untilNext.gameObject.SetActive(false);
        UpdateHeader();
        firstGiftOpened = GameManager.Instance.userData.FirstGiftOpened;
        GameManager.Instance.adsManager.HideBanner();
    }

    public void OpenGiftButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        // Hidden so the gift cannot be opened twice during the animation.
        spinButton.SetActive(false);
        StartCoroutine(OpenGiftAnim());
    }

    private IEnumerator OpenGiftAnim()
    {
        anim.Play("OpenGiftAnimation");
        // Polls each frame until the open animation stops before playing particles.
        while (anim.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }
        for (int i = 0; i < giftParticle.Length; i++)
        {
            giftParticle[i].Play();
        }
        yield return new WaitForSeconds(openAnimationDelay);
        OnGiftOpened();
    }

    private void OnGiftOpened()
    {
        int lastTimeFreeGift = GameManager.Instance.userData.LastTimeFreeGift;
        // A stored interval no longer in the list restarts at index 0.
        if (!timesForFreeGift.Contains(lastTimeFreeGift))
        {
            currentIndex = 0;
        }
        else
        {
            currentIndex = timesForFreeGift.IndexOf(lastTimeFreeGift);
        }
        firstPage.SetActive(false);
        secondPage.SetActive(true);
        earnedLabel.Activate();
        if (!firstGiftOpened)
        {
            scoreAnim.IncreaseScore(GameManager.Instance.TotalCoins, GameManager.Instance.TotalCoins + GameManager.Instance.FirstGiftCoins);
            GameManager.Instance.AddFreeStars(GameManager.Instance.FirstGiftCoins);
            earnedLabel.Init(GameManager.Instance.FirstGiftCoins.ToString());
        }
        else
        {
            // Registers the gift notification only when the popup status is GiftOpened.
            if (GameManager.Instance.userData.NotificationPopupStatus != (int)NotificationStatus.Done && GameManager.Instance.userData.NotificationPopupStatus == (int)NotificationStatus.GiftOpened)
            {
                GameManager.Instance.RegisterGiftNotification();
            }
            scoreAnim.IncreaseScore(GameManager.Instance.TotalCoins, GameManager.Instance.TotalCoins + GameManager.Instance.GiftCoins);
            GameManager.Instance.AddFreeStars(GameManager.Instance.GiftCoins);
            earnedLabel.Init(GameManager.Instance.GiftCoins.ToString());
        }
        earnedLabel.Animate(true);
        // Next gift time is now plus GetNextValue minutes, using unbiased time like
        // GOFreeGiftLabel's availability check.
        GameManager.Instance.userData.OpenGiftTimer = UnbiasedTime.Instance.Now().AddMinutes(GetNextValue());
        giftOpened = true;
        if (onOpenGift != null)
        {
            onOpenGift();
        }
        GameManager.Instance.userData.FirstGiftOpened = true;
    }

    private void Update()
    {
        if (giftOpened)
        {
            remainingTime = GameManager.Instance.userData.OpenGiftTimer.Subtract(UnbiasedTime.Instance.Now());
            // Negative remainders leave the last text; Hours is the 0–23 component, so whole days
            // are not shown.
            if (remainingTime.TotalSeconds >= 0)
            {
                untilNextTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
            }
        }
    }

    private int GetNextValue()
    {
        // Past the login threshold the fixed interval is returned and LastTimeFreeGift is not
        // updated.
        if (GameManager.Instance.userData.TotalLogin >= totalLogins)
        {
            return minutesAfterTotalLogins;
        }
        // Example with [5, 15, 30]: first gift gives 5; after 15 the index moves to 2 and gives
        // 30; after 30 it stays at 30; a stored 7 starts at index 0 and gives 15.
        if (!firstGiftOpened)
        {
            currentIndex = 0;
        }
        else if (timesForFreeGift.Count > currentIndex + 1)
        {
            currentIndex++;
        }
        GameManager.Instance.userData.LastTimeFreeGift = timesForFreeGift[currentIndex];
        return timesForFreeGift[currentIndex];
    }

    public void OnBackButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        print("11111111111111111");
        UIManager.Instance.ChangePage((int)MenuPages.GAMEOVER);
    }

    public void UpdateHeader()
    {
        headerCoins.text = GameManager.Instance.TotalCoins.ToString();
    }

    public void OnStoreButton()
    {
        UIManager.Instance.ChangePage((int)MenuPages.CHARACTER_SELECT);
    }
}
