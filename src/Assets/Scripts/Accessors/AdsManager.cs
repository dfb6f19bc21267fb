/*
 * Keeps one persistent ad controller that tracks play time and deaths, stores an interstitial
 * counter in PlayerPrefs and turns video-ad outcomes into a callback. Awake keeps a single
 * instance and applies the saved RemoveAds choice to the banner, and Start subscribes to game
 * start and end events. Update adds time only while a game runs, and it acts on flags set by the
 * ad handlers, calling onVideoClosed once with whether a reward was earned.
 */
using System;

using UnityEngine;

public class AdsManager : MonoBehaviour
{
	#region DEBUG

	private float deltaTime = 0.0f;
	private static string outputMessage = string.Empty;

	#endregion

	#region ADMOB

	[Header("Android")]
	[SerializeField]
	private string androidAppId;
	[SerializeField]
	private string androidBannerId;
	[SerializeField]
	private string androidInterstitialId;
	[SerializeField]
	private string androidRewardedId;


	[Header("Ios")]
	[SerializeField]
	private string iosAppId;
	[SerializeField]
	private string iosBannerId;
	[SerializeField]
	private string iosInterstitialId;
	[SerializeField]
	private string iosRewardedId;


    /// <summary>
    /// InterstitialConditions uses the FS pair when GameManager reports no saved games, and the
    /// other pair otherwise.
    /// </summary>
    [SerializeField]
    private float showInterstitialTimeFS;
    [SerializeField]
    private int showInterstitialDeathFS;

    [SerializeField]
    private float showInterstitialTime;
    [SerializeField]
    private int showInterstitialDeath;


    private bool isInGame;

    private float currentInterstitialTime;
    private int currentDeaths;

	private bool videoClosed;
	private bool videoReward;
	private bool videoNoFill;

	private Action<bool> onVideoClosed;

	#endregion
     protected AdsManager() { }

    #region Unity

    private static AdsManager _instance = null;

    public static AdsManager Instance
    {
        get
        {
            return _instance;
        }
    }
	 public static string OutputMessage
    {
        set { outputMessage = value; }
    }

	public string UnityID_Android;
	public string UnityID_IOS;
	public string UnityZoneID;

    private void Awake()
    {
        // FindObjectsOfType counts this instance too, so a second copy destroys itself and returns
        // before taking over _instance.
        if (FindObjectsOfType(typeof(AdsManager)).Length > 1)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;

        
		MakeNewInterstial();
        RequestBanner();
        
        // GetInt returns 0 for a missing key, so the banner is shown until RemoveAds is stored as
        // nonzero.
        if (PlayerPrefs.GetInt("RemoveAds") == 0)
            ShowBanner();
        else
            HideBanner();

        DontDestroyOnLoad(gameObject);
    }

	public void Start()
	{

		videoNoFill = false;

        EventManager.Instance.onGameStarted += OnStartGame;
		EventManager.Instance.onGameEnded += OnEndGame;

        currentInterstitialTime = 0;
        currentDeaths = 0;

		videoClosed = false;
		videoReward = false;
	}

	public void Update()
	{
		// Moves the average a tenth of the way toward the latest frame time: from 0.02 with a 0.03
		// frame it becomes 0.021.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;

        if (isInGame)
        {
            currentInterstitialTime += Time.deltaTime;
        }

		#region ADS FAIL

		if (videoNoFill)
		{
			// Cleared first so that one failure schedules a single call, by name, 20 seconds
			// later.
			videoNoFill = false;

			Invoke("RequestRewardBasedVideo", 20);
		}
			

		#endregion

		#region ADS EVENTS

		// The two blocks pass false or true depending on videoReward, then reset both flags and
		// drop the callback so it runs once per closed video.
		if (videoClosed && !videoReward)
		{
			onVideoClosed(false);

			videoClosed = false;
			videoReward = false;
			onVideoClosed = null;
		}

		if (videoClosed && videoReward)
		{
			onVideoClosed(true);

			videoClosed = false;
			videoReward = false;
			onVideoClosed = null;
		}

		#endregion
	}

	#endregion

	#region GETTERS / SETTERS

	#endregion

	#region PUBLIC METHODS

	#region ADS

	public void ShowBanner()
	{

	}

	public void HideBanner()
	{

	}

    void RequestBanner()
    {

    }

	

    public void ShowRewardBasedVideo(Action<bool> onVideoPlayed)
    {
    }



    public void ShowInterstitial()
    {
        
            // The stored counter cycles: with showInterstitialDeath 3 it goes 0, 1, 2, 3 and back
            // to 0, and it persists across restarts.
            int counter = PlayerPrefs.GetInt("AdsCounter");
            if (counter < showInterstitialDeath)
            {
                counter++;
            }
            else
            {
                counter = 0;
            }

            PlayerPrefs.SetInt("AdsCounter", counter);
        
    }

    #endregion

    #endregion

    #region PRIVATE METHODS

    

    #endregion

    #region ADS CONDITIONS

    private bool InterstitialConditions()
    {
        // Either threshold is enough: with showInterstitialTime 60 and showInterstitialDeath 3,
        // two deaths after 70 seconds return true.
        if (GameManager.Instance.hasSavedGames)
            return currentInterstitialTime >= showInterstitialTime || currentDeaths >= showInterstitialDeath;
        else
            return currentInterstitialTime >= showInterstitialTimeFS || currentDeaths >= showInterstitialDeathFS;
    }

    #endregion

    #region ADS EVENTS

	void OnStartGame()
	{
		isInGame = true;
	}

    void OnEndGame()
    {
        isInGame = false;

        // Each ended game counts as one death here.
        currentDeaths += 1;
    }

    public void HandleRewardBasedVideoFailedToLoad(string _errorCode)
    {
        MonoBehaviour.print("HandleRewardBasedVideoFailedToLoad event received with message: " + _errorCode);

		videoNoFill = true;
    }

    public void HandleRewardBasedVideoOpened()
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");

		videoClosed = false;
		videoReward = false;
    }

	public void HandleInterstialAdClosed(object sender, EventArgs args)
	{
		MakeNewInterstial();
	}

	void MakeNewInterstial()
	{

	}

    public void HandleRewardBasedVideoRewarded()
    {
        

    }

	public void HandleAdLoaded()
	{
	}

    #endregion

    public void OnApplicationPause(bool pause)
    {
        if (pause == false)
        {
            // Resuming the app resets both the time count and the death count.
            currentDeaths = 0;
            currentInterstitialTime = 0;
        }
    }
}
