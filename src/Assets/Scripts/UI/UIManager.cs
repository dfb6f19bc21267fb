/*
 * Singleton that owns menu navigation and the popups. ChangePage hides the current page, then
 * shows the next one, while keeping a last-page index for BackPage. The remaining public methods
 * forward to popup components, some after delays run as coroutines. The double-tap hint is shown,
 * counted in user data and hidden on a timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class UIManager : MonoBehaviour {

    public static UIManager Instance { get; private set; }

    public List<AbstractMenuPage> menuPages;
    public AbstractMenuPage currentPage;
    public int lastPageIndex;
    public int currentPageIndex;

    [SerializeField]
    private InformationPopup informationPopup;
    [SerializeField]
    private ConfirmationPopup confPopup;
    [SerializeField]
    private UnlockLevelPopup unlockLevelPopup;
    [SerializeField]
    private SoundPopup soundPopup;
    [SerializeField]
    private ReviewPopup reviewPopup;
    [SerializeField]
    private InvitePopup invitePopup;
    [SerializeField]
    private VipPopup vipPopup;
    [SerializeField]
    private GameObject doubleTapHint;
    [SerializeField]
    private NotificationPopup notificationPopup;
    [SerializeField]
    public LevelSelectorPage levelSelector;
    [SerializeField]
    private FetchPopup fetchPopup;
    [SerializeField]
    public InformationPopup buyCharInfoPopup;
    [SerializeField]
    public NextStarPopup nextStarPopup;
    [SerializeField]
    private CameraFlash cameraFlash;
    [SerializeField]
    private PrivacyPopup privacyPopup;

    #region UNITY_CALLBACKS

    /// <summary>
    /// The first instance wins; later copies destroy their own GameObject.
    /// </summary>
    private void Awake() {
        if(Instance == null) {
            Instance = this;
        } else {
            Destroy(gameObject);
        }
    }

    #endregion

    #region PUBLIC_METHODS

    public void OnPurchaseComplete(Product _prod) {
        Debug.Log("OnFakeIapComplete:" + _prod.definition.id);
    }

    /// <summary>
    /// Each call counts a view in userData and starts its own coroutine that hides the hint after
    /// secondsToDisplayDoubleTapHint seconds.
    /// </summary>
    public void DisplayHint() {
        doubleTapHint.SetActive(true);
        GameManager.Instance.userData.DoubleTapTimesViewed++;
        StartCoroutine(HideDoubleTap());
    }

    public void OnHideHint() {
        doubleTapHint.SetActive(false);
    }
    public void ChangePage(int _page) {
        // Requests made while the current page is animating are dropped, not queued.
        if(currentPage != null && currentPage.inAnimation) { return; }
        doubleTapHint.SetActive(false);
        // Leaving the game over page records the main page as last, so BackPage never returns to
        // game over.
        if (currentPageIndex != (int)MenuPages.GAMEOVER) {
            lastPageIndex = currentPageIndex;
        } else {
            lastPageIndex = (int)MenuPages.MAIN_PAGE;
        }

        // When switching pages, currentPage and currentPageIndex change only inside the Hide
        // callback, after the old page finishes hiding. Requesting the same page shows it again at
        // once.
        if (currentPage != null && currentPage != menuPages[_page]) {
            currentPage.Hide(()=> {
                currentPage = menuPages[_page];
                currentPageIndex = _page;
                currentPage.Show();
            });
        } else {
            currentPage = menuPages[_page];
            currentPage.Show();
            currentPageIndex = _page;
        }
    }

    public void BackPage() {
        // Setting the index to the main page first makes ChangePage record the main page as the
        // new last page.
        currentPageIndex = (int)MenuPages.MAIN_PAGE;
        // The level selector is never a back target; it is replaced by the main page.
        if (lastPageIndex == (int)MenuPages.LEVEL_SELECTOR) {
            lastPageIndex = (int)MenuPages.MAIN_PAGE;
        }
        ChangePage(lastPageIndex);
    }

    public void StartInformationPopupAnimation() {
        informationPopup.StartWaitAnim();
    }

    public void StartConfirmationPopupAnimation() {
        confPopup.StartWaitAnim();
    }

    public void CloseConfirmationPopup() {
        confPopup.ClosePopup();
    }

    public void CloseInformationPopup() {
        informationPopup.ClosePopup();
    }

    public void ChangeInformationButtonText(string _okText, string _infoText) {
        informationPopup.ChangeText(_okText, _infoText);
    }

    public void OpenInformationPopup(string _title, string _info, string _okText, MenuPopup.OnOk _onOk) {
        informationPopup.OpenPopup(_title, _info, _okText, _onOk);
    }


    public void OpenConfirmationPopup(string _title, string _info, string _okText, string _cancelText, MenuPopup.OnOk _onOk, MenuPopup.OnCancel _onCancel) {
        confPopup.OpenPopup(_title, _info, _okText, _cancelText, _onOk, _onCancel);
    }

    public void OpenFetchPopup(string _title, string _info, string _okText, string _cancelText, MenuPopup.OnOk _onOk, MenuPopup.OnCancel _onCancel) {
        fetchPopup.OpenPopup(_title, _info, _okText, _cancelText, _onOk, _onCancel);
    }

    public void CloseFetchPopup() {
        fetchPopup.ClosePopup();
    }

    public void StartFetchPopupAnim() {
        fetchPopup.StartIdleAnim();
    }

    public void OpenUnlockLevelPopup(MenuPopup.OnOk _onOk) {
        unlockLevelPopup.OpenPopup(_onOk);
    }

    public void OpenSoundPopup() {
        soundPopup.OpenPopup();
    }

    public void OpenRatePopup() {
        // Started by name; the popup opens after a 1.5 second delay.
        StartCoroutine("OpenRatePopupDel");
    }

    public void OpenInvitePopup() {
        invitePopup.Open();
    }

    public void OpenVIPPopup() {
        vipPopup.Enter();
    }

    public void OpenNotificationPopup() {
        StartCoroutine("OpenNotificationPopupDel");
    }

    public void Flash() {
        cameraFlash.Flash();
    }

    public void OpenPrivacyPopup() {
        privacyPopup.Open();
    }
    #endregion

    #region CORUTINES

    IEnumerator OpenNotificationPopupDel() {
        yield return new WaitForSeconds(1.5f);
        notificationPopup.Enter();
    }

    IEnumerator OpenRatePopupDel() {
        yield return new WaitForSeconds(1.5f);
        reviewPopup.OpenPopup();
    }

    /// <summary>
    /// Public so the hint duration can be tuned without code changes; default 5 seconds.
    /// </summary>
    public float secondsToDisplayDoubleTapHint = 5;
    IEnumerator HideDoubleTap() {
        yield return new WaitForSeconds(secondsToDisplayDoubleTapHint);
        OnHideHint();
    }

    #endregion


}
