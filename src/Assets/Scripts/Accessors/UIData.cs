/*
 * Persistent bridge to the Android activity. Awake keeps one instance and fetches the current
 * activity once into the static s_jo. The public methods then call static Java methods on that
 * activity's class for ads, purchases, start and quit. SwitchPay, buysuccess and viewsuccess take
 * string or no input, then update Switch or forward results to UI pages found by hierarchy path.
 * The class also offers a once-per-day check stored in PlayerPrefs and a percentage roll.
 */
using System;
using UnityEngine;
using UnityEngine.Analytics;

public class UIData : MonoBehaviour
{
    public static UIData _Instance;
    public int Switch;
    public static AndroidJavaObject s_jo;
    void Awake()
    {
        if (_Instance == null)
        {
            DontDestroyOnLoad(gameObject);
            _Instance = this;
        }
        else if (_Instance != this)
        {
            Destroy(gameObject);
        }
        // Runs for a duplicate too, but s_jo is static, so the activity is fetched only while it
        // is still null.
        AndroidSingle();
        print("awake");
    }

    public void AndroidSingle()
    {
        if (s_jo == null)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            s_jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            if (s_jo == null)
            {
                Debug.LogError("get static object fail***");
                return;
            }
            Debug.Log("jni init finish");
        }
    }
    public void ShowAd(string a)
    {
        Debug.Log("开始调用安卓");
        s_jo.CallStatic("showAdInGame", a);
        Debug.Log("显示广告0");
    }
    public void ShowAdXX() //通知安卓播放视频
    {
        Debug.Log("开始调用安卓");
        s_jo.CallStatic("showVideoInGame");
        Debug.Log("显示广告1");
    }
    public void ShowAdZS()
    {
        Debug.Log("开始调用安卓");
        s_jo.CallStatic("exitGame", "2");
        Debug.Log("显示广告2");
    }
    public void ShowAdBN()
    {
        Debug.Log("开始调用安卓");
        // The banner calls are skipped when no activity object was obtained.
        if (s_jo != null)
        {
            s_jo.CallStatic("showBannerInGame");
        }
        Debug.Log("显示广告3");
    }
    public void hideAdBN()
    {
        Debug.Log("开始调用安卓");
        if (s_jo != null)
        {
            s_jo.CallStatic("hideBannerInGame");
        }
        Debug.Log("显示广告4");
    }
    public void SwitchPay(string b)
    {
        // int.Parse throws on text that is not an integer, leaving Switch unchanged.
        Switch = int.Parse(b);
        Debug.Log("==========java调用Unity+++++++++==call set ad switchUnity" + b);
    }

    public void UnityStar()
    {
        s_jo.CallStatic("JavaStar");
        Debug.Log("==========调用java+++++++++==JavaStar");
    }

    public void buyshow(string pid)
    {
        s_jo.CallStatic("startbuy",pid);
    }

    public static bool isNewDay()
    {
        // Each new local date is appended to AllDay after a slash. The first call on a day
        // therefore returns true, and later calls that day find the date and return false.
        string todaystring = DateTime.Now.ToLongDateString();
        string beforestring = PlayerPrefs.GetString("AllDay");
        if (beforestring.Contains(todaystring))
        {
            return false;
        }
        else
        {
            string oldstring = PlayerPrefs.GetString("AllDay");
            PlayerPrefs.SetString("AllDay", oldstring + "/" + todaystring);
            return true;
        }
    }


    public void QuitGame() //退出游戏
    {
        Debug.Log("开始调用安卓");
        s_jo.CallStatic("QuitGame");
        Debug.Log("退出游戏");
    }
    // Update is called once per frame
    void Update()
    {

    }


    public bool Probability(int percent)
    {   
        // Range with ints excludes the upper bound, so the roll is 1 to 100: percent 30 wins on 30
        // of 100 values, 0 never wins and 100 always wins.
        if(UnityEngine.Random.Range(1,101) <= percent)
        {
            return true;
        }
        return false;
    }

    
    public void buysuccess(string pid)
    {
        print("支付成功" );
        // GameObject.Find returns only active objects, so the page for the given id must be active
        // in the hierarchy; an unknown id does nothing.
        var uiplay = GameObject.Find("UIManager/CharacterSelectPage");
        var levels = GameObject.Find("UIManager/LevelSelectorPage");
        var main = GameObject.Find("UIManager/MainPage");
        if (pid == "unlockcharacter")
        {
            uiplay.GetComponent<CharacterSelectPage>().buysuccess();
        }
        else if ( pid == "unlocklevel")
        {
            levels.GetComponent<LevelSelectorPage>().buysuccess();
        }
        else if (pid == "removeads")
        {
            main.GetComponent<MainPage>().buysuccess();
        }
    }

    public void viewsuccess()
    {
        var doubleGift = GameObject.Find("UIManager/GiftPage/Container/Labeled/SecondPage/FinishLabels/DoubleGift");
        doubleGift.GetComponent<GODoubleGiftLabel>().viewsuccess();
    }
}
