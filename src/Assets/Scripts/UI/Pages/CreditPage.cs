/*
 * Credits page whose Show hides the ad banner; its button handlers play the click sound, then
 * either return to the previous page through UIManager or open a social page or store listing by
 * URL.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditPage : AbstractMenuPage {

    public override void Show() {
        base.Show();

        GameManager.Instance.adsManager.HideBanner();
    }

    public void HomeButton() {
        GameManager.Instance.audioManager.PlayButtonSound();
        UIManager.Instance.BackPage();
    }

    public void OnFacebookBtn() {
        GameManager.Instance.audioManager.PlayButtonSound();
        Application.OpenURL("fb://page/100000000000000");
    }

    public void OnInstagramBtn() {
        GameManager.Instance.audioManager.PlayButtonSound();
        Application.OpenURL("instagram://user?username=examplestudiogames");
    }

    public void OnCheckOutButton() {
        GameManager.Instance.audioManager.PlayButtonSound();
        Application.OpenURL("https://play.google.com/store/apps/developer?id=ExampleStudio");
    }
}
