/*
 * Timed continue prompt: OpenPopup stores ok, cancel and tap callbacks, starts a countdown of
 * timerSeconds and shows the popup content, and Update drains the progress bar until time runs
 * out, then cancels. OnOkButton halts the countdown and locks the ok button for four seconds.
 * OnVideoClosed(true) swaps to the tap text and runs the ok callback, while false marks
 * GameManager.watchContinuePopup and cancels. OnTap and CancelPopup run their callbacks before
 * closing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ContinueCheckPopup : MenuPopup {
    [SerializeField]
    private Image progressBar;

    [SerializeField]
    private GameObject popupContainer;

    [SerializeField]
    private GameObject backgroundContainer;

    [SerializeField]
    private GameObject uiTapText;

    [SerializeField]
    private Button okButton;

    [SerializeField]
    private float timerSeconds = 4f;
    private OnOk onOkContinue;
    private OnCancel onCancelContinue;
    private OnOk onTap;
    private float endTime;
    private bool timerStarted;
    /// <summary>
    /// True while the background container is active in the hierarchy, not only while the popup
    /// content shows.
    /// </summary>
    public bool isInContinue {
        get {
            return backgroundContainer.activeInHierarchy;
        }
    }

    private bool IsActive {
        get {
            return popupContainer.activeInHierarchy;
        }
    }

    public void OpenPopup(OnOk _onOk, OnCancel _onCancel, OnOk _onTap) {
        onOkContinue = _onOk;
        onCancelContinue = _onCancel;
        onTap = _onTap;

        endTime = Time.time + timerSeconds;
        timerStarted = true;
        progressBar.fillAmount = 1f;
        SwitchContent(false);
        Open();
    }
    void Update() {
        if (!timerStarted) {
            return;
        }
        if (Time.time <= endTime) {
            // Example: timerSeconds 4 with 1 s left gives a fill of 0.25.
            progressBar.fillAmount = (endTime - Time.time) / timerSeconds;
        }
        else {
            // Cancel clears timerStarted via ClosePopup, so the timeout fires once.
            CancelPopup();
            Debug.Log("Close din update");
        }
    }

    public void CancelPopup() {
        if (onCancelContinue != null)
            onCancelContinue();

        ClosePopup();
    }

    public void OnTap() {
        GameManager.Instance.audioManager.PlayButtonSound();
        if (onTap != null) {
            onTap();
        }
        ClosePopup();
    }

    public void OnOkButton() {
        timerStarted = false;

        StopCoroutine("DisableButton");
        StartCoroutine("DisableButton");
    }
    private void OnVideoClosed(bool _success) {
        if (_success) {
            SwitchContent(true);
            OnYes();
        }
        else {
            GameManager.Instance.watchContinuePopup = true;
            CancelPopup();
        }
    }

    private void OnYes() {
        if (onOkContinue != null) {
            onOkContinue();
            Debug.Log("OnOkBtnCalled");
        }
        else {
            // With no ok callback the popup just closes.
            Close();
        }
    }



    IEnumerator DisableButton() {
        okButton.interactable = false;
        yield return new WaitForSeconds(4f);
        okButton.interactable = true;
    }

    public void ClosePopup() {
        timerStarted = false;

        Close();
    }

    /// <summary>
    /// Shows either the popup content or the tap text, never both.
    /// </summary>
    private void SwitchContent(bool _showText) {
        popupContainer.SetActive(!_showText);
        uiTapText.SetActive(_showText);
    }
}
