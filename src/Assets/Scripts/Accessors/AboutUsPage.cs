/*
 * Menu page whose buttons open external links with Application.OpenURL; the Facebook, Instagram,
 * store and home buttons first play the shared button sound, while the newsletter, games and
 * feedback links open without it.
 */
using UnityEngine;

public class AboutUsPage : AbstractMenuPage
{
    public string androidPage = "https://play.google.com/store/apps/developer?id=ExampleStudio";
    public string iosPage = "http://appstore.com/examplestudio";
    public string facebookPage = "fb://page/000000000000000";
    public string instagramPage = "instagram://user?username=examplestudio";
    public string newsletterLink;
    public string checkGamesLink;
    public string feedbackLink;

    public void OnFacebookBtn()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        // Opens a fixed web address; the facebookPage field is not read here.
        Application.OpenURL("https://www.facebook.com/ExampleStudio/");
    }

    public void OnInstagramBtn()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        Application.OpenURL(instagramPage);
    }

    public void OnCheckOutButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        // Opens androidPage on every platform; iosPage is not read in this class.
        Application.OpenURL(androidPage);
    }

    public void HomeButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        // Returns to the previous page through UIManager instead of opening a link.
        UIManager.Instance.BackPage();
    }

    public void OnNewsletterButton()
    {
        Application.OpenURL(newsletterLink);
    }

    public void OnCheckGamesButton()
    {
        Application.OpenURL(checkGamesLink);
    }

    public void OnFeedbackButton()
    {
        Application.OpenURL(feedbackLink);
    }
}
