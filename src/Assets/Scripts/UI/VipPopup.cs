/*
 * Popup that, when a purchase callback reports success, grants the VIP package: all levels
 * unlocked, ads removed, coin multiplier set from coinMultpl, VIP character unlocked and the level
 * selector refreshed. The purchase button is re-enabled on entry and on failure, and locked for
 * four seconds after success.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class VipPopup : MenuPopup
{
    public LevelSelectorPage levelSelector;
    public int coinMultpl = 3;

    [SerializeField] private Button iapBtn;


    public void Enter()
    {
        Open();
        iapBtn.interactable = true;
    }

    public void OnGetButton(Product _prod)
    {
        OnAcceptPayment();
    }

    private void OnAcceptPayment()
    {
    }

    public void OnIapBtnPressed(Product _prod)
    {
        iapBtn.interactable = true;
        GameManager.Instance.userData.UnlockAllLevels();
        GameManager.Instance.RemoveAds();
        GameManager.Instance.SetCoinModifier(coinMultpl);
        GameManager.Instance.userData.UnlockCharacter(GameManager.Instance.playerManager.GetVipCharacter());
        levelSelector.SetupData();
        Close();
        // Started by method name, so renaming DisableButton would break this call without a
        // compile error.
        StartCoroutine("DisableButton");
    }

    public void OnIapBtnFailed(Product _prod, PurchaseFailureReason _reason)
    {
        iapBtn.interactable = true;
    }

    private IEnumerator DisableButton()
    {
        iapBtn.interactable = false;
        yield return new WaitForSeconds(4f);
        iapBtn.interactable = true;
    }

    public void CloseVipPopup()
    {
        Close();
    }
}
