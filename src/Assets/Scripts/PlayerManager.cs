/*
 * Keeps one active player and one visual for the current level. On each start-game event it
 * chooses the gameplay object and visual the level asks for, reusing earlier ones from two pools
 * or instantiating prefabs by enum value, then places, skins and activates them. ReverseWorld has
 * to run before anything is placed, because it sets the start position and checkpoint offset that
 * SetPlayerType, ResetPlayer and ResetPlayerFromCheckpoint read. Swapped-out objects are parked
 * under poolContainer, deactivated and unsubscribed from events. Death, perfect-shot and finish
 * events update the static dead flag, the coin multiplier, the camera shake and the visual.
 */
using System.Collections.Generic;
using Thinksquirrel.CShake;
using UnityEngine;
using UnityEngine.Analytics;

public class PlayerManager : MonoBehaviour {
	/// <summary>
	/// Subtracted from the death layer's top edge to place the player on a checkpoint continue in
	/// the normal world; the reverse pair below takes the place of this offset and the start
	/// position while the world is Reverse.
	/// </summary>
	[SerializeField]
	private Vector3 checkpointOffset = new Vector3(0,4f,0);
	[SerializeField]
	private Vector3 reverseStartPosition = new Vector3(0,-4,0);
	[SerializeField]
	private Vector3 reverseCheckpointOffset = new Vector3(0,-4,0);
	/// <summary>
	/// Prefabs indexed by the integer value of PlayerType, so their order must follow that enum;
	/// playerVisuals is indexed the same way by PlayerVisuals.
	/// </summary>
	[SerializeField]
    private List<BasePlayer> playerTypes;
    [SerializeField]
    private Vector3 startPositon;
	[SerializeField]
    private Vector3 flappyStartPos;
    [SerializeField]
    private GameObject poolContainer;
    [SerializeField]
    private CameraShake cameraShake;
        
    [SerializeField]
    private List<BaseVisualPlayer> playerVisuals;
    
    public int onFlameStart = 3;
	public PlayerSkins VipCharacterID = PlayerSkins.Ch2;
    public List<PlayerSkin> playerSkins;

    /// <summary>
    /// Static, so every instance shares it; set true in Start, on death and on the main page, and
    /// false when play starts, resumes from a checkpoint or leaves tutorial mode.
    /// </summary>
    public static bool isPlayerDead;

    public PlayerType currentPlayerType { get; private set; }

    private PlayerVisuals currentVisual;

    public int currentSkin;
	public BasePlayer currentPlayer;
    private BaseVisualPlayer currentPlayerVisual;

	public CameraFollow2D cameraFollow;
    public Vector3 cameraStartPosition;

	/// <summary>
	/// Both pools are built in Start, so OnStartGame and the setup methods need Start to have run.
	/// An entry is added when an object is swapped out and stays when the object is taken back, and
	/// the pool is checked before any prefab is instantiated.
	/// </summary>
	private Dictionary<PlayerType, BasePlayer> playersPool;
    private Dictionary<PlayerVisuals, BaseVisualPlayer> visualsPool;

	/// <summary>
	/// Stays None until the first ReverseWorld call, so that first call sets offsets without
	/// mirroring the camera borders.
	/// </summary>
	private World previousWorld = World.None;

    private bool firstTimeStarted;

    private Vector3 currentStartPosition;
    private Vector3 currentCheckpointOffset;

    /// <summary>
    /// Set by EnterTutorialMode; the next OnStartGame clears it and returns without doing anything
    /// else.
    /// </summary>
    private bool tutorialMode;

	[HideInInspector]
	public int coinMultiplier = 1;

	public int GetCurrentTries {
		get {
			// The try count exists only on LimitPlayer; every other gameplay reports 0.
			if (currentPlayerType == PlayerType.LimitPlayer) {
				return ((LimitPlayer)currentPlayer).currentTries;
			} else {
				return 0;
			}
		}
	}

    private void Awake() {
        EventManager.Instance.onStartGame += OnStartGame;
        EventManager.Instance.onPlayerDeath += OnPlayerDeath;
        EventManager.Instance.onFinishLevel += OnFinishLevel;
        EventManager.Instance.onPlayerPerfect += OnPlayerPerfect;
    }

    private void Start() {
        if (GameManager.Instance != null) {
            currentSkin = GameManager.Instance.userData.CurrentCharacter;
            // Index 0 is replaced outright by the current mode's skin; every other skin keeps its
            // own ball sprite and colours but takes the mode's explosion textures, environment and
            // background colour.
            for (int i = 0; i < playerSkins.Count; i++) {
                if (i != 0) {
                    playerSkins[i].rimExplosionTexture = GameManager.Instance.GetCurrentModePlayerSkin().rimExplosionTexture;
                    playerSkins[i].blueExplosionTexture = GameManager.Instance.GetCurrentModePlayerSkin().blueExplosionTexture;
                    playerSkins[i].environment = GameManager.Instance.GetCurrentModePlayerSkin().environment;
                    playerSkins[i].currentSkinBgColor = GameManager.Instance.GetCurrentModePlayerSkin().currentSkinBgColor;
                } else {
                    playerSkins[i] = GameManager.Instance.GetCurrentModePlayerSkin();
                }
            }
        } else {
            // Without a GameManager the first skin is used and no skin is patched.
            currentSkin = 0;
        }
		playersPool = new Dictionary<PlayerType, BasePlayer>();
        visualsPool = new Dictionary<PlayerVisuals, BaseVisualPlayer>();
		cameraFollow = Camera.main.gameObject.GetComponent<CameraFollow2D>();
        firstTimeStarted = true;
        isPlayerDead = true;
        // A background colour with zero alpha counts as unset and falls back to white.
        if (playerSkins[currentSkin].currentSkinBgColor.a != 0) {
            Camera.main.backgroundColor = playerSkins[currentSkin].currentSkinBgColor;
        } else {
            Camera.main.backgroundColor = Color.white;
        }
        EventManager.Instance.SendPlayerCreatedEvent(this);
        EventManager.Instance.SendChangeSkin(playerSkins[currentSkin]);
        // Only the saved value is stored here; no player object exists yet, and the first
        // OnStartGame builds one whatever this holds.
        if (GameManager.Instance != null) currentPlayerType = GameManager.Instance.userData.CurrentPlayerType;
    }

    public PlayerSkin GetPlayerSkin(int _skinId) {
        return playerSkins[_skinId];
    }

    public int GetSkinIdByStoreId(string _storeId) {
        for (int i = 0; i < playerSkins.Count; i ++) {
            if (playerSkins[i].storeId == _storeId) {
                return i;
            }
        }
        // Falls back to 0 when no skin has the store id, so a miss looks the same as a match on
        // the first skin.
        return 0;
    }

    public void OnStartGame(LevelInfo _level, bool _main) {
        if (tutorialMode) {
            tutorialMode = false;
            return;
        }
        isPlayerDead = false;
        // Has to come first, because SetPlayerType and ResetPlayer place the player at the start
        // position this sets.
        ReverseWorld(_level.world, _level.currentGameplay);
        bool hasGameplayChanged = currentPlayerType != _level.currentGameplay;
		bool hasVisualChanged = currentVisual != _level.visual;
        // The first start builds and attaches both parts whatever the comparisons gave.
        if (firstTimeStarted) {
            SetPlayerType(_level.currentGameplay);
            SetVisual(_level.visual);
            AttachVisualToPlayer();
            firstTimeStarted = false;
            currentPlayer.OnTap();
            return;
        }
        // Same gameplay and visual off the main page only needs the player moved back and
        // reactivated.
        if (!hasGameplayChanged && !hasVisualChanged && !_main) {
            ResetPlayer();
            currentPlayer.OnTap();
            tutorialMode = false;
            return;
        }
        // Gameplay changed only: the visual is pooled and unhooked but stays currentPlayerVisual,
        // and ResetPlayer below hooks it to the new player.
        if (hasGameplayChanged && !hasVisualChanged) {
            DetachVisualFromPlayer();
			SetPlayerType(_level.currentGameplay);
        } else if (!hasGameplayChanged && hasVisualChanged) {
			SetVisual(_level.visual);
		} else if (!_main){
			SetPlayerType(_level.currentGameplay);
			SetVisual(_level.visual);
		}
        currentPlayer.OnTap();
        currentPlayerVisual.ChangeSkin(playerSkins[currentSkin].ballSkin, playerSkins[currentSkin].dieParticleTexture, playerSkins[currentSkin].trailColor);
        EventManager.Instance.SendChangeSkin(playerSkins[currentSkin]);
        ResetPlayer();
    }

    private void ReverseWorld(World _world, PlayerType _currentGameplay) {
        // Offsets and camera borders change only when the world differs from the previous call's.
        if (_world == World.Reverse && _world != previousWorld) {
            currentCheckpointOffset = reverseCheckpointOffset;
            currentStartPosition = reverseStartPosition;
            // Border swap example: lower y -5 and upper y 3 become lower y -3 and upper y 5,
            // mirroring the follow band about zero. It is skipped for the first world, which keeps
            // the scene's borders.
            if (previousWorld != World.None) {
                Vector3 camLowBorder = new Vector3(cameraFollow.lowwerBorder.transform.localPosition.x, -cameraFollow.lowwerBorder.transform.localPosition.y, cameraFollow.lowwerBorder.transform.localPosition.z);
                Vector3 camUpperBorder = new Vector3(cameraFollow.upperBorder.transform.localPosition.x, -cameraFollow.upperBorder.transform.localPosition.y, cameraFollow.upperBorder.transform.localPosition.z);
                cameraFollow.lowwerBorder.transform.localPosition = camUpperBorder;
                cameraFollow.upperBorder.transform.localPosition = camLowBorder;
                Debug.Log(cameraFollow.lowwerBorder.transform.localPosition);
                Debug.Log(cameraFollow.upperBorder.transform.localPosition);
            }
        } else if (_world == World.Normal && _world != previousWorld) {
            currentCheckpointOffset = checkpointOffset;
            currentStartPosition = _currentGameplay == PlayerType.FlappyPlayer ? flappyStartPos : startPositon;
            if (previousWorld != World.None) {
                Vector3 camLowBorder = new Vector3(cameraFollow.lowwerBorder.transform.localPosition.x, -cameraFollow.lowwerBorder.transform.localPosition.y, cameraFollow.lowwerBorder.transform.localPosition.z);
                Vector3 camUpperBorder = new Vector3(cameraFollow.upperBorder.transform.localPosition.x, -cameraFollow.upperBorder.transform.localPosition.y, cameraFollow.upperBorder.transform.localPosition.z);
                cameraFollow.lowwerBorder.transform.localPosition = camUpperBorder;
                cameraFollow.upperBorder.transform.localPosition = camLowBorder;
            }
        }
        // Runs on every call outside Reverse, so a gameplay change within the same normal world
        // still moves the start between flappyStartPos and startPositon; in Reverse the start
        // stays reverseStartPosition for every gameplay.
        if (_world != World.Reverse) currentStartPosition = _currentGameplay == PlayerType.FlappyPlayer ? flappyStartPos : startPositon;
        previousWorld = _world;
    }

	private void DetachCameraFromPlayer() {
		cameraFollow.DetachTarget(cameraStartPosition);
        cameraFollow.transform.position = cameraStartPosition;
    }

    private void AttachCameraToPlayer() {
		cameraFollow.AttachTarget(currentPlayer.rb, cameraStartPosition);
    }

    private void OnPlayerDeath() {
        isPlayerDead = true;
        cameraShake.Shake();
    }

    private void OnFinishLevel() {
        currentPlayerVisual.DeactivateVisualPlayer();
    }

    private void SetPlayerType(PlayerType _gameplay) {
        // The outgoing player is pooled under its type, parked under poolContainer with its local
        // transform kept, and unsubscribed so that a parked player ignores game events.
        if (currentPlayer != null) {
            DetachCameraFromPlayer();
            if (!playersPool.ContainsKey(currentPlayerType)) {
                playersPool.Add(currentPlayerType, currentPlayer);
            }
            currentPlayer.transform.SetParent(poolContainer.transform, false);
            currentPlayer.DetachVisual();
            currentPlayer.DeactivatePlayer();
            currentPlayer.UnregisterToEvents();
        }
        if (playersPool.ContainsKey(_gameplay)) {
            currentPlayer = playersPool[_gameplay];
        } else {
            // The new player is not activated here; AttachVisualToPlayer does that.
            currentPlayer = Instantiate<BasePlayer>(playerTypes[(int)_gameplay]);
        }
        // Parented with worldPositionStays false, then moved to the world start position that
        // ReverseWorld set.
        currentPlayer.transform.SetParent(transform, false);
        currentPlayer.transform.position = currentStartPosition;
        currentPlayerType = _gameplay;
        currentPlayer.RegisterToEvents();
        EventManager.Instance.SendChangeCharacter(currentPlayer.transform);
        AttachCameraToPlayer();
    }
 
	/// <summary>
	/// Only chooses the visual; AttachVisualToPlayer, ResetPlayer or AttachVisualFromMainPage
	/// attaches it to the player later.
	/// </summary>
	private void SetVisual(PlayerVisuals _visual) {
		if (currentPlayerVisual != null) {
			DetachVisualFromPlayer();
		}
        if (visualsPool.ContainsKey(_visual)) {
            currentPlayerVisual = visualsPool[_visual];
        } else {
            currentPlayerVisual = Instantiate<BaseVisualPlayer>(playerVisuals[(int)_visual]);
        }
        currentVisual = _visual;
    }

    private void AttachVisualToPlayer() {
        currentPlayerVisual.ChangeSkin(playerSkins[currentSkin].ballSkin, playerSkins[currentSkin].dieParticleTexture, playerSkins[currentSkin].trailColor);
        currentPlayer.AttachVisual(currentPlayerVisual);
        currentPlayer.ActivatePlayer();
		EventManager.Instance.SendChangeSkin(playerSkins[currentSkin]);
    }

    /// <summary>
    /// Sets up player and visual for the main page without calling ActivatePlayer, leaving the
    /// player idle and the static dead flag true until play starts.
    /// </summary>
    public void AttachVisualFromMainPage(LevelInfo _level) {
        ReverseWorld(_level.world, _level.currentGameplay);
        // SetVisual runs before SetPlayerType and detaches through currentPlayer, so an existing
        // visual needs an existing player here.
        SetVisual(_level.visual);
        SetPlayerType(_level.currentGameplay);
        AttachCameraToPlayer();
        currentPlayerVisual.ChangeSkin(playerSkins[currentSkin].ballSkin, playerSkins[currentSkin].dieParticleTexture, playerSkins[currentSkin].trailColor);
        currentPlayer.AttachVisual(currentPlayerVisual);

        EventManager.Instance.SendChangeSkin(playerSkins[currentSkin]);
        currentPlayer.EnterIdleState();
        isPlayerDead = true;
    }

    public void DetachVisualFromPlayer() {
		currentPlayer.DetachVisual();
        currentPlayerVisual.DeactivateVisualPlayer();
        if (!visualsPool.ContainsKey(currentVisual)) {
            visualsPool.Add(currentVisual, currentPlayerVisual);
        }
        currentPlayerVisual.transform.SetParent(poolContainer.transform, false);
        // Rotation is zeroed so the pooled visual comes back upright.
        currentPlayerVisual.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
	}

    public void ResetPlayer() {
        // Does nothing before the first player exists.
        if (currentPlayer != null) {
            currentPlayer.transform.position = currentStartPosition;
            cameraFollow.transform.position = cameraStartPosition;
            AttachVisualToPlayer();
        }
    }

    public void EnterTutorialMode() {
        if (currentPlayer != null) {
            tutorialMode = true;
            currentPlayer.EnterIdleState();
        }
    }

    public void ResetPlayerFromCheckpoint() {
        if (currentPlayer != null) {
            isPlayerDead = false;
            Vector3 nextPosition = Vector3.zero;
            if (GameManager.Instance.deathLayer != null) {
                // Example: a death layer at y 10 with LayerSize 4 has its top at 12. The normal
                // offset of 4 gives y 8 and the reverse offset of -4 gives 16. Without a death
                // layer, y is 0.
                nextPosition = GameManager.Instance.deathLayer.transform.position + Vector3.up * (GameManager.Instance.deathLayer.LayerSize / 2f) - currentCheckpointOffset;
            }
            // Only y changes; player and camera keep their x and z.
            currentPlayer.transform.position = new Vector3(currentPlayer.transform.position.x, nextPosition.y, currentPlayer.transform.position.z);
            cameraFollow.transform.position = new Vector3(cameraFollow.transform.position.x, nextPosition.y, cameraFollow.transform.position.z);
            AttachVisualToPlayer();
            currentPlayer.EnterIdleState();
            Analytics.CustomEvent("norsatra.ContinueFromCheckPoint", new Dictionary<string, object>() {{"CurrentScore", GameManager.Instance.ActualScore}});
        }
    }

    public void ExitIdleState() {
        if (currentPlayer != null) {
            currentPlayer.ExitIdleState();
        }
	}
 
	/// <summary>
	/// Returns the list index of the first skin whose skinId is VipCharacterID, or 0 when none
	/// matches.
	/// </summary>
	public int GetVipCharacter() {
		int index = 0;
		foreach (PlayerSkin player in playerSkins) {
			if (player.skinId == VipCharacterID) {
				return index;
			}
			index++;
		}
		return 0;
	}

    public void ExitTutorialMode() {
        if (currentPlayer != null) {
            currentPlayer.ExitIdleState();
            isPlayerDead = false;
            currentPlayer.OnTap();
        }
    }

    /// <summary>
    /// Lists indices of skins missing from the user's owned list, leaving out the VIP skin whether
    /// owned or not; needs a GameManager.
    /// </summary>
    public List<int> GetLockedCharacters() {
        List<int> lockedCharacters = new List<int>() {};
        for (int i = 0; i < playerSkins.Count; i++) {
            if (!GameManager.Instance.userData.characters.Contains(i) && playerSkins[i].skinId != VipCharacterID) {
                lockedCharacters.Add(i);
            }
        }
        return lockedCharacters;
    }

	private void OnPlayerPerfect(bool _perfect) {
        if (_perfect) {
			// A perfect shot doubles coins until an event with false resets the multiplier to 1;
			// the flash depends on the cohort's mode settings.
			coinMultiplier = 2;
            if (GameManager.Instance != null) {
                DesignModesInfo runningModeData = GameManager.Instance.GetCohortModeById(GameManager.Instance.userData.CohortId);
                if (UIManager.Instance != null && runningModeData != null && runningModeData.useFlashOnSwish) {
                    UIManager.Instance.Flash();
                }
            }
        } else {
			coinMultiplier = 1;
		}
    }

}
