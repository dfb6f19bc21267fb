/*
 * Button handlers for a menu page: one returns to the previous page through UIManager, and the
 * others open external pages with Application.OpenURL.
 */
using UnityEngine;

public class WebPage : AbstractMenuPage
{
    public void HomeButton()
    {
        UIManager.Instance.BackPage();
    }

    public void OnFacebookBtn()
    {
        Application.OpenURL("fb://page/100000000000001");
    }

    public void OnInstagramBtn()
    {
        Application.OpenURL("instagram://user?username=5aboutdotcom");
    }

    public void OnCheckOutButton()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=valviRix");
    }
}
