/*
 * Popup for unlocking a level. Opening clears old delegates and chains ClosePopup after the
 * caller's OK handler. The ads button locks okButton for four seconds, and a network ping triggers
 * that button handler.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UnlockLevelPopup : MenuPopup {
    [SerializeField]
    private Button okButton;

    public void OpenPopup(OnOk _onOk) {
        ClearDelegates();
        // Appended after the caller's handler so OK runs it and then closes the popup.
        _onOk += ClosePopup;

        SetButtons(_onOk);

        Open();
    }

    public void ClosePopup() {
        GameManager.Instance.audioManager.PlayButtonSound();
        Close();
    }

    public void OnAdsOkBtn() {
        GameManager.Instance.audioManager.PlayButtonSound();
        StartCoroutine("DisableButton");
    }

    private void OnAdsTest(bool _success) {
        if(_success) {
            OnOkBtn();
        }
    }

    public void CheckInternetAndShowAd() {
        // OnAdsOkBtn is passed as the ping callback, with null for the second callback.
        GameManager.Instance.network.PingService(OnAdsOkBtn, null);
    }

    IEnumerator DisableButton() {
        okButton.interactable = false;
        yield return new WaitForSeconds(4);
        okButton.interactable = true;
    }
}
