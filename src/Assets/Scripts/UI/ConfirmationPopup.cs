/*
 * Reusable two-button popup: OpenPopup fills the title, info and button labels, registers the ok
 * and cancel callbacks through MenuPopup helpers, and opens it. StartWaitAnim locks both buttons
 * and cycles the ok label through one to three dots once a second until ClosePopup stops the
 * coroutine and unlocks them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ConfirmationPopup : MenuPopup {
    [SerializeField]
    private Text title;

    [SerializeField]
    private Text info;

    [SerializeField]
    private Text okText;

    [SerializeField]
    private Text cancelText;

    [SerializeField]
    private Button okBtn;

    [SerializeField]
    private Button cancelBtn;

    private bool waitAnimStarted;
    private int dotsCounter;

    public void OpenPopup(string _title, string _info, string _okText, string _cancelText, OnOk _onOk, OnCancel _onCancel) {
        ClearDelegates();
        title.text = _title;
        info.text = _info;
        okText.text = _okText;
        cancelText.text = _cancelText;

        SetButtons(_onCancel, _onOk);
        Open();
    }

    public void ClosePopup() {
        if(waitAnimStarted){
            // Stopping by name works because the coroutine was started with the string overload.
            StopCoroutine("WaitAnim");

            waitAnimStarted = false;
            okBtn.interactable = true;
            cancelBtn.interactable = true;
        }
        Close();
    }

    public void StartWaitAnim() {
        dotsCounter = 1;
        waitAnimStarted = true;
        okBtn.interactable = false;
        cancelBtn.interactable = false;
        StartCoroutine("WaitAnim");
    }

    IEnumerator WaitAnim() {
        while(true) {
            // dotsCounter starts at 1, so the label runs one, two, then three dots and repeats.
            if(dotsCounter % 3 == 0) {
                okText.text = "Wait...";
            }
            else if(dotsCounter % 3 == 2) {
                okText.text = "Wait..";
            }
            else {
                okText.text = "Wait.";
            }

            dotsCounter++;
            yield return new WaitForSeconds(1f);
        }
    }

    public void PlaySound() {
        GameManager.Instance.audioManager.PlayButtonSound();
    }
}
