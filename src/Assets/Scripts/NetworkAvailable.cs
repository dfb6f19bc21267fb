/*
 * Checks internet access by requesting one site and, on error, a second one. PingService runs with
 * a five-second timer: any reply clears timeOut, and if none arrives in time, TimeOut shows a
 * popup and stops every coroutine on this component. Both failure paths show the same kind of
 * popup, whose Ok button runs the stored no-internet callback. SilentPingService uses the same
 * two-site chain without the timer or popups, reporting only through the callbacks.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using UnityEngine;

public class NetworkAvailable : MonoBehaviour
{
    public delegate void OnCheckCompelte();

    const float CheckTimer = 5;

    OnCheckCompelte onCheckComplete;
    /// <summary>
    /// True while a timed check awaits a reply; TimeOut acts only while it is set.
    /// </summary>
    bool timeOut;
    OnCheckCompelte noInternetCallback;
    Coroutine pingAppleCo;
    Coroutine silentPingAppleCo;

    public void PingService(OnCheckCompelte _onCheckComplete, OnCheckCompelte _onNoInternet = null)
    {
        timeOut = true;
        StartCoroutine(PingGOOGLE(_onCheckComplete, _onNoInternet));
        // Cancels a pending timer, so repeated calls restart the five-second window instead of
        // stacking.
        CancelInvoke("TimeOut");
        Invoke("TimeOut", CheckTimer);
        Debug.Log("TimeOut start: " + Time.realtimeSinceStartup);

        // Stored for the Ok button of either no-internet popup.
        noInternetCallback = _onNoInternet;
    }

    public void SilentPingService(OnCheckCompelte _onCheckComplete, OnCheckCompelte _onNoInternet = null)
    {
        StartCoroutine(SilentPingGOOGLE(_onCheckComplete, _onNoInternet));
    }

    System.Collections.IEnumerator SilentPingGOOGLE(OnCheckCompelte _onCheckComplete, OnCheckCompelte _onNoInternet = null)
    {
        WWW www = new WWW("https://www.google.com");
        yield return www;
        // A request counts as successful when its error is null or empty.
        if (www.error == string.Empty || www.error == null)
        {
            _onCheckComplete();
        }
        else
        {
            SilentPingApple(_onCheckComplete, _onNoInternet);
        }   
    }

    void SilentPingApple(OnCheckCompelte _onCheckComplete, OnCheckCompelte _onNoInternet)
    {
        // Stops any earlier fallback request, so only one runs at a time.
        if (silentPingAppleCo != null) StopCoroutine(silentPingAppleCo);
        silentPingAppleCo = StartCoroutine(SilentPingAppleCo(_onCheckComplete, _onNoInternet));
    }

    System.Collections.IEnumerator SilentPingAppleCo(OnCheckCompelte _onCheckComplete, OnCheckCompelte _onNoInternet)
    {
        WWW www = new WWW("https://www.apple.com");
        yield return www;

        if (www.error == string.Empty || www.error == null)
        {
            _onCheckComplete();
        }
        else
        {
            if (_onNoInternet != null)
                _onNoInternet();
        }
    }


    void TimeOut()
    {
        if (timeOut)
        {
            UIManager.Instance.OpenInformationPopup("No Internet Connection", "Please check your internet connection", "Ok", NoInternetCallbackInfoPopup);
            timeOut = false;
            // Also halts silent checks and fallback requests still waiting on this component.
            StopAllCoroutines();
        }
    }

    System.Collections.IEnumerator PingGOOGLE(OnCheckCompelte _onCheckComplete, OnCheckCompelte _onNoInternet)
    {
        WWW www = new WWW("https://www.google.com");
        yield return www;
        Debug.Log(www.error);
        if (www.error == string.Empty || www.error == null)
        {
            timeOut = false;
            if(_onCheckComplete != null)
                _onCheckComplete();

        } else
        {
            PingApple(_onCheckComplete, _onNoInternet);
        }


    }

    void PingApple(OnCheckCompelte _onCheckComplete, OnCheckCompelte _onNoInternet)
    {
        if (pingAppleCo != null) StopCoroutine(pingAppleCo);
        pingAppleCo = StartCoroutine(PingAppleCo(_onCheckComplete, _onNoInternet));
    }

    System.Collections.IEnumerator PingAppleCo(OnCheckCompelte _onCheckComplete,OnCheckCompelte _onNoInternet)
    {
        WWW www = new WWW("https://www.apple.com");
        yield return www;
        Debug.Log(www.error);
        if (www.error == string.Empty || www.error == null)
        {
            timeOut = false;
            if (_onCheckComplete != null)
                _onCheckComplete();

        }
        else
        {
            // Cleared here too, so the timer does not open a second popup over this one.
            timeOut = false;
            if (_onNoInternet != null)
                noInternetCallback = _onNoInternet;
            UIManager.Instance.OpenInformationPopup("No Internet", "Please check your internet connection", "Ok", NoInternetCallbackInfoPopup);
        }
    }

    public void CancelPing()
    {
        // Stops every pending request but leaves the timeout timer, which is an Invoke rather than
        // a coroutine.
        StopAllCoroutines();
    }

    void NoInternetCallbackInfoPopup()
    {
        if (noInternetCallback != null)
            noInternetCallback();
    }


}
