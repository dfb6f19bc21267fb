/*
 * Main menu page. Start unlocks every character skin, requests an ad and shows the debug button
 * only when debugging is enabled. Show refreshes social login, the attention animations and the
 * player visual for the main endless level, and shows the best score. Each button handler plays
 * the click sound and changes page or opens a popup, and most of them also send an analytics event
 * with the button's name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class MainPage : AbstractMenuPage
{
	public string currentLevel = "endless1";

	[SerializeField]
	private Animation levelSelectorAnim = null;
	[SerializeField]
	private Animation levelSelectorModeAnim = null;

	[SerializeField]
	private Animation storeBtnAnim = null;

	[SerializeField]
	private GameObject shareButton = null;
	[SerializeField]
	private int shareButtonStartShow = 5;

	public int GamesToDisplay = 15;
	public int MaxBestScoreToDisplay = 2;

	[SerializeField]
	private Text bestScoreUI;

	#region Debug
	[Header("Dalmevan Debug")]
	[SerializeField]
	private bool activateDebug = false;
	[SerializeField]
	private GameObject debugButton = null;
	[SerializeField]
	private GameObject debugPanel = null;
	[SerializeField]
	private InputField r = null;
	[SerializeField]
	private InputField g = null;
	[SerializeField]
	private InputField b = null;

	private void Start()
	{
		// Unlocks every skin index from 0 to playerSkins.Count - 1 each time the page starts.
		for (int i = 0; i < GameManager.Instance.playerManager.playerSkins.Count; i++)
		{
			GameManager.Instance.UnlockCharacter(i);
		}

		UIData._Instance.ShowAd("show");

        if (activateDebug)
        {
            debugButton.SetActive(true);
        }
        else
        {
            debugButton.SetActive(false);
        }
    }

	public void OnDebugButton()
	{
		debugPanel.SetActive(!debugPanel.activeInHierarchy);
	}

	public void OnFieldChanged()
	{
		GameManager.Instance.DebugChangeEnvironmentColor(r.text, g.text, b.text);
	}

	public void OnDebugUnlockAllLevels()
	{
		GameManager.Instance.userData.UnlockAllLevels();
		// The loop starts at index 1, and index 1 is then unlocked again. Afterwards the level
		// selector is rebuilt so its lock states match the new data.
		for (int i = 1; i < GameManager.Instance.playerManager.playerSkins.Count; i++)
        {
            GameManager.Instance.userData.UnlockCharacter(i);
        }
        GameManager.Instance.userData.UnlockCharacter(1);
        UIManager.Instance.levelSelector.SetupData();
	}
	#endregion

	public void OnStartGame()
	{
		print("点击开始");
		Debug.Log("开始");
		GameManager.Instance.audioManager.PlayButtonSound();
		// Players who have not done the tutorial are sent there. Everyone else starts the main
		// endless level before the page switches to gameplay.
		if (!GameManager.Instance.userData.PlayedTutorial)
		{
			print("111");
			// Tutorial 
			UIManager.Instance.ChangePage((int)MenuPages.TUTORIAL);
		}
		else {
			print("222");
			EventManager.Instance.SendOnStartGameEvent(GameManager.Instance.MainEndlessLevel, true);

			UIManager.Instance.ChangePage((int)MenuPages.GAMEPLAY);
		}
	}

	public void OnChangeSoundButton()
	{
        UIData._Instance.ShowAd("show");
        GameManager.Instance.audioManager.PlayButtonSound();
		UIManager.Instance.OpenSoundPopup();
		Analytics.CustomEvent("about5.ButtonPressed", new Dictionary<string, object>{{"ButtonName", "Sound"}});
	}

	public override void Show()
	{
		base.Show();
		
		GameManager.Instance.social.CheckInit();
		// Example: TotalLogin 4 (even), 20 games played (at least 15) and best score 1 (below 2)
		// start the level-selector hint animations. Otherwise any running hint animation is
		// stopped.
		SetButtonsAnimations(GameManager.Instance.userData.TotalLogin % 2 == 0 && GameManager.Instance.userData.TotalGamesPlayed >= GamesToDisplay && GameManager.Instance.BestScore < MaxBestScoreToDisplay);
		SetStoreBtnAnimation(GameManager.Instance.PlayBtnAnim);

		GameManager.Instance.playerManager.AttachVisualFromMainPage(GameManager.Instance.MainEndlessLevel);
		GameManager.Instance.LoadDefault();

		CheckShowShareButton();

		bestScoreUI.text = "Best Score: " + GameManager.Instance.BestScore;

        Debug.Log("Playing " + GameManager.Instance.MainEndlessLevel.level);
	}

	public void OnShareButton()
	{
		UIManager.Instance.OpenInvitePopup();
	}

	private void CheckShowShareButton()
	{
		Debug.Log("User Total Login: " + GameManager.Instance.userData.TotalLogin);
	}

	private void SetStoreBtnAnimation(bool _value)
	{
		if (_value)
		{
			Debug.Log("Play anim btn");
			storeBtnAnim.Play();
		}
		else
		{
			if (storeBtnAnim.isPlaying)
			{
				storeBtnAnim.Stop();
			}
		}
	}

	private void SetButtonsAnimations(bool _value)
	{
		// The hint animation is not restarted if it is already playing, so showing the page again
		// does not start it over.
		if (_value && !levelSelectorAnim.isPlaying)
		{
			levelSelectorAnim.Play();
			StartCoroutine(DisplayLevelSelectorAnim());
		}
		else
		{
			if (levelSelectorAnim.isPlaying)
			{
				levelSelectorAnim.Stop();
				levelSelectorModeAnim.Stop();
			}
		}
	}

	private IEnumerator DisplayLevelSelectorAnim()
	{
		// The mode button animation starts 0.1 s after the level-selector animation.
		yield return new WaitForSeconds(0.1f);
		levelSelectorModeAnim.Play();
	}

	public void OnAboutUsButton()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
        UIManager.Instance.ChangePage((int)MenuPages.ABOUT_US);
		Analytics.CustomEvent("about5.ButtonPressed", new Dictionary<string, object>{{"ButtonName", "AboutUs"}});
    }

	public void OnStoreButton()
	{
        UIData._Instance.ShowAd("show");
        GameManager.Instance.audioManager.PlayButtonSound();
		UIManager.Instance.ChangePage((int)MenuPages.CHARACTER_SELECT);
		Analytics.CustomEvent("about5.ButtonPressed", new Dictionary<string, object>{{"ButtonName", "Store"}});
	}

	public void OnLeaderboardsBtn()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
        GameManager.Instance.social.ShowLeaderboard();
		Analytics.CustomEvent("about5.ButtonPressed", new Dictionary<string, object>{{"ButtonName", "Leaderboards"}});
    }

	public void OnLevelSelectorPage()
	{
        UIData._Instance.ShowAd("show");
        GameManager.Instance.audioManager.PlayButtonSound();
		Analytics.CustomEvent("about5.ButtonPressed", new Dictionary<string, object>{{"ButtonName", "Levels"}});
        UIManager.Instance.ChangePage((int)MenuPages.LEVEL_SELECTOR);
    }

	public void OnModLevelPlage()
	{
        UIData._Instance.ShowAd("show");
        GameManager.Instance.audioManager.PlayButtonSound();
		Analytics.CustomEvent("about5.ButtonPressed", new Dictionary<string, object>{{"ButtonName", "Modes"}});
		UIManager.Instance.ChangePage((int)MenuPages.GAMEMODS);
	}

	public void TestPopup()
	{
		UIManager.Instance.OpenInformationPopup("TestTitle", "teste info", "blabla", null);
	}

	public void TestAudio(int x)
	{
		GameManager.Instance.audioManager.ChangeBackgroundMusic(x);
	}
    public void buyads()
    {
    }

	public void buysuccess()
	{
		// Saves the purchase as the PlayerPrefs key "ads" set to 1.
		PlayerPrefs.SetInt("ads", 1);
	}
}
