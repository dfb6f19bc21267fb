/*
 * Event hub shared through a lazily created singleton: each event is a public delegate field that
 * listeners join with +=, and each Send method invokes its delegate only when at least one handler
 * is attached, so sending with no listeners does nothing. Handlers run synchronously on the
 * sender's thread in the order they were added. As a plain class rather than a MonoBehaviour, it
 * is not attached to any GameObject and is not destroyed with a scene.
 */
using System;
using UnityEngine;

public class EventManager
{
	public delegate void OnPlayerCreated(PlayerManager _playerManager);

	public delegate void OnPlayerDeath();

	public delegate void OnPlayerDeathA(string _layerName);

	public delegate void OnFinishLevel();

	public delegate void OnPlayerCoin(int _point);

	public delegate void OnPlayerJump();

	public delegate void OnGameObjectDel(Transform _object);

	public delegate void OnChangeSkin(PlayerSkin _skin);

	public delegate void OnStarGame(LevelInfo _info, bool _main);

	public delegate void OnPlayerVisualChanged(PlayerVisuals _currentVisual);

	public delegate void OnAdsRewarded();

	public delegate void OnKiipCurrencyReward(int quantity);

	public delegate void OnRestoreComplete(string _prodId);

	public delegate void OnPlayerPerfect(bool _perfect);

	public delegate void OnTimePlayerTime(float _time);

	public delegate void OnThreePointLimit(bool _isInside);

	public delegate void OnPlayerHitWall();

	public delegate void OnThreePointLimitCantJump();

	public delegate void OnRimExplode(Vector3 _explodePosition, Texture _dieTex);

	public delegate void OnUnderpass();

	public delegate void OnChainHit();

	public delegate void OnNoMoreTaps();

	public delegate void OnBuyComplete();

	public delegate void OnRestoreSuccessfull();

	/// <summary>
	/// Created on the first read of Instance; the private constructor stops other code from
	/// creating another instance.
	/// </summary>
	private static EventManager instance;

	/// <summary>
	/// These are plain delegate fields, not events, so any code can also invoke them directly or
	/// assign them with =, which discards every handler already added.
	/// </summary>
	public Action onGameStarted;

	public Action onGameEnded;

	public OnPlayerCreated onPlayerCreated;

	public OnPlayerDeath onPlayerDeath;

	public OnPlayerDeathA onPlayerDeathA;

	public OnFinishLevel onFinishLevel;

	public OnPlayerCoin onPlayerCoin;

	public OnPlayerJump onPlayerJump;

	/// <summary>
	/// Uses the OnGameObjectDel signature and carries the Transform passed to SendChangeCharacter.
	/// </summary>
	public OnGameObjectDel onChangeCharacter;

	public OnChangeSkin onChangeSkin;

	public OnStarGame onStartGame;

	public OnPlayerVisualChanged onPlayerVisualChanged;

	public OnAdsRewarded onAdsRewarded;

	public OnKiipCurrencyReward onKiipCurrencyReward;

	public OnRestoreComplete onRestoreComplete;

	public OnPlayerPerfect onPlayerPerfect;

	public OnTimePlayerTime onTimePlayerTime;

	public OnThreePointLimit onThreePointLimit;

	public OnPlayerHitWall onPlayerHitWall;

	public OnThreePointLimitCantJump onThreePointLimitCantJump;

	public OnRimExplode onRimExplode;

	public OnUnderpass onUnderpass;

	public OnChainHit onChainHit;

	public OnNoMoreTaps onNoMoreTaps;

	public OnBuyComplete onBuyComplete;

	public OnRestoreSuccessfull onRestoreSuccessfull;

	public static EventManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new EventManager();
			}
			return instance;
		}
	}

	private EventManager()
	{
	}

	public void SendOnBuyComplete()
	{
		// Every Send method follows this pattern: invoking a null delegate would throw
		// NullReferenceException, so the check skips the call when nobody listens. If one handler
		// throws, the handlers after it in the list are not called.
		if (onBuyComplete != null)
		{
			onBuyComplete();
		}
	}

	public void SendOnNoMoreTaps()
	{
		if (onNoMoreTaps != null)
		{
			onNoMoreTaps();
		}
	}

	public void SendOnChainHit()
	{
		if (onChainHit != null)
		{
			onChainHit();
		}
	}

	public void SendUnderpassEvent()
	{
		if (onUnderpass != null)
		{
			onUnderpass();
		}
	}

	public void SendOnRimExplode(Vector3 _explodePosition, Texture _dieTex)
	{
		if (onRimExplode != null)
		{
			onRimExplode(_explodePosition, _dieTex);
		}
	}

	public void SendCantJump()
	{
		if (onThreePointLimitCantJump != null)
		{
			onThreePointLimitCantJump();
		}
	}

	public void SendOnThreePointLimit(bool _isInside)
	{
		if (onThreePointLimit != null)
		{
			onThreePointLimit(_isInside);
		}
	}

	public void SendTimePlayerTime(float _time)
	{
		if (onTimePlayerTime != null)
		{
			onTimePlayerTime(_time);
		}
	}

	public void SendPlayerPerfect(bool _perfect)
	{
		if (onPlayerPerfect != null)
		{
			onPlayerPerfect(_perfect);
		}
	}

	public void SendOnRestoreComplete(string _prodId)
	{
		if (onRestoreComplete != null)
		{
			onRestoreComplete(_prodId);
		}
	}

	public void SendOnRestoreSuccessfull()
	{
		if (onRestoreSuccessfull != null)
		{
			onRestoreSuccessfull();
		}
	}

	public void SendOnAdsRewarded()
	{
		if (onAdsRewarded != null)
		{
			// Logged only when a listener exists.
			Debug.Log("Video Ad event sent");
			onAdsRewarded();
		}
	}

	public void SendPlayerDeathEvent()
	{
		if (onPlayerDeath != null)
		{
			onPlayerDeath();
		}
	}

	/// <summary>
	/// Callers that omit the layer name send an empty string.
	/// </summary>
	public void SendPlayerDeathEventA(string _layerName = "")
	{
		if (onPlayerDeathA != null)
		{
			onPlayerDeathA(_layerName);
		}
	}

	public void SendPlayerCoinEvent(int _points)
	{
		if (onPlayerCoin != null)
		{
			onPlayerCoin(_points);
		}
	}

	public void SendPlayerCreatedEvent(PlayerManager _playerManager)
	{
		if (onPlayerCreated != null)
		{
			onPlayerCreated(_playerManager);
		}
	}

	public void SendOnStartGameEvent(LevelInfo _levelInfo, bool _main)
	{
		if (onStartGame != null)
		{
			onStartGame(_levelInfo, _main);
		}
	}

	public void SendOnPlayerVisualEvent(PlayerVisuals _playerVisual)
	{
		if (onPlayerVisualChanged != null)
		{
			onPlayerVisualChanged(_playerVisual);
		}
	}

	public void SendOnFinishLevelEvent()
	{
		if (onFinishLevel != null)
		{
			onFinishLevel();
		}
	}

	public void SendChangeCharacter(Transform _transform)
	{
		if (onChangeCharacter != null)
		{
			onChangeCharacter(_transform);
		}
	}

	public void SendOnPlayerJumpEvent()
	{
		if (onPlayerJump != null)
		{
			onPlayerJump();
		}
	}

	public void SendChangeSkin(PlayerSkin _skin)
	{
		if (onChangeSkin != null)
		{
			onChangeSkin(_skin);
		}
	}

	public void SendOnKiipCurrencyReward(int quantity)
	{
		// Stars are added through GameManager before the listener check, so they are granted even
		// with no listener; only the log and the notification depend on one.
		GameManager.Instance.AddFreeStars(quantity);
		if (onKiipCurrencyReward != null)
		{
			Debug.Log("Coins added" + quantity);
			onKiipCurrencyReward(quantity);
		}
	}

	public void SendOnPlayerHitWall()
	{
		if (onPlayerHitWall != null)
		{
			onPlayerHitWall();
		}
	}
}
