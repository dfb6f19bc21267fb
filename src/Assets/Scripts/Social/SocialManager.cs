/*
 * Connects the game to a platform social service for leaderboards and also applies restored
 * purchases. Start creates an Android handler and pings the network, with Initialize as the
 * success callback and StartInternetConnection as the other. Initialize logs in and sets
 * isInitialized, which gates both posting and showing leaderboards. After a failed first ping, a
 * coroutine retries every five seconds while the main menu page is open, and resuming the app
 * retries once under the same condition. Scores go to a leaderboard id chosen by mapping the game
 * mode to an LdbIds value and then to an Android id field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SocialManager : MonoBehaviour
{
	[Header("IOS leaderboards ids")]
	[SerializeField]
	private string iosMain;

	[SerializeField]
	private string iosLongShot;

	[SerializeField]
	private string iosWallToWall;

	[SerializeField]
	private string iosTimeLimit;

	[SerializeField]
	private string iosBoomerang;

	[SerializeField]
	private string iosEgyptian;

	[SerializeField]
	private string iosCenterPivot;

	[SerializeField]
	private string iosDefaultFourBall;

	[SerializeField]
	[Header("Android leaderboars ids")]
	private string androidMain;

	[SerializeField]
	private string androidLongShot;

	[SerializeField]
	private string androidWallToWall;

	[SerializeField]
	private string androidTimeLimit;

	[SerializeField]
	private string androidBoomerang;

	[SerializeField]
	private string androidEgyptian;

	[SerializeField]
	private string androidDoublePairs;

	[SerializeField]
	private string androidCenterPivot;

	[SerializeField]
	private string androidDefaultFourBall;

	[SerializeField]
	private string androidReverseMain;

	/// <summary>
	/// Always a SocialAndroid instance, created in Start, so only the Android id fields are
	/// resolved by GetLdbId.
	/// </summary>
	private SocialBase socialHandler;

	/// <summary>
	/// Set only by Initialize and never cleared here; until it is true, posted scores are dropped
	/// and ShowLeaderboard shows a popup instead.
	/// </summary>
	private bool isInitialized;

	private void Start()
	{
		socialHandler = new SocialAndroid();
		GameManager.Instance.network.SilentPingService(Initialize, StartInternetConnection);
	}

	public void CheckInit()
	{
		if (!isInitialized)
		{
			// Lets other code retry after Start's attempt failed; it does nothing once
			// initialization has succeeded.
			GameManager.Instance.network.SilentPingService(Initialize, StartInternetConnection);
		}
	}

	private void Initialize()
	{
		socialHandler.InitializeSocial();
		socialHandler.LoginSocial();
		isInitialized = true;
	}

	private void StartInternetConnection()
	{
		StartCoroutine(CheckInternetConnection());
	}

	private IEnumerator CheckInternetConnection()
	{
		// Passing null as the second callback means a failed ping inside the loop starts no
		// further coroutines; leaving the main page ends the loop for good.
		while (!isInitialized && UIManager.Instance.currentPageIndex == (int)MenuPages.MAIN_PAGE)
		{
			GameManager.Instance.network.SilentPingService(Initialize, null);
			yield return new WaitForSeconds(5f);
		}
	}

	private void OnApplicationPause(bool _status)
	{
		// A false _status means the app is resuming from pause.
		if (!_status && !isInitialized && UIManager.Instance.currentPageIndex == (int)MenuPages.MAIN_PAGE)
		{
			GameManager.Instance.network.SilentPingService(Initialize, null);
		}
	}

	public void PostToLeaderboard(int _bestScore, PlayerType _gameMode, World _world)
	{
		if (isInitialized)
		{
			socialHandler.PostScoreToLeaderboard(_bestScore, GetLdbIdsFrom(_gameMode, _world), string.Empty);
		}
	}

	public void ShowLeaderboard()
	{
		if (isInitialized)
		{
			socialHandler.ShowLeaderboard();
		}
		else
		{
			UIManager.Instance.OpenInformationPopup("No Internet", "Connect to the internet to access leaderboards", "OK", null);
		}
	}

	private string GetLdbIdsFrom(PlayerType _gameMode, World _world)
	{
		// Default01 to Default03 and unlisted modes all use Main. For example, ThreePointLimit
		// maps to LongShot and so to androidLongShot.
		switch (_gameMode)
		{
		case PlayerType.Default01:
		case PlayerType.Default02:
		case PlayerType.Default03:
			return GetLdbId(LdbIds.Main);
		case PlayerType.TimePlayer:
			return GetLdbId(LdbIds.TimeLimit);
		case PlayerType.ThreePointLimit:
			return GetLdbId(LdbIds.LongShot);
		case PlayerType.WallToWall:
			return GetLdbId(LdbIds.WallToWall);
		default:
			return GetLdbId(LdbIds.Main);
		}
	}

	public void RestorePurchase(string _prodId)
	{
		// The two known product ids each return early; any other id, null included, falls through
		// to unlocking a skin and removing ads.
		if (_prodId != null)
		{
			if (_prodId == "dunkLevels")
			{
				GameManager.Instance.userData.UnlockAllLevels();
				UIManager.Instance.levelSelector.SetupData();
				return;
			}
			if (_prodId == "dunkVIP")
			{
				GameManager.Instance.userData.UnlockAllLevels();
				GameManager.Instance.RemoveAds();
				// VIP also sets the coin modifier to 3 and unlocks the VIP character.
				GameManager.Instance.SetCoinModifier(3);
				GameManager.Instance.userData.UnlockCharacter(GameManager.Instance.playerManager.GetVipCharacter());
				UIManager.Instance.levelSelector.SetupData();
				return;
			}
		}
		GameManager.Instance.UnlockCharacter(GameManager.Instance.playerManager.GetSkinIdByStoreId(_prodId));
		GameManager.Instance.RemoveAds();
	}

	private string GetLdbId(LdbIds _ldbId)
	{
		switch (_ldbId)
		{
		case LdbIds.Main:
			return androidMain;
		case LdbIds.LongShot:
			return androidLongShot;
		case LdbIds.WallToWall:
			return androidWallToWall;
		case LdbIds.TimeLimit:
			return androidTimeLimit;
		default:
			return androidMain;
		}
	}
}
