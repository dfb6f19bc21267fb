/*
 * Routes the ball's 2D trigger and collision contacts, keyed by the other collider's tag, to game
 * events, UI hints, animations and impact sounds. Trigger enter, stay and exit work together on
 * two timers. One timer counts how long the ball stays in a DoubleTap zone before a hint is shown.
 * The other counts time spent inside a ThreePointLimit zone and ends in a death event once
 * GameManager's deathTime is reached. Wall contacts are debounced through a shared timestamp, so
 * close repeated hits raise the wall event only once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CollisionTrigger : MonoBehaviour
{
	public AudioClip wallSound;

	public AudioClip rimSound;

	public AudioClip platformSound;

	public AudioClip trampoulineSound;

	public AudioSource audioSource;

	/// <summary>
	/// Counts the hints shown since launch or since the last resume from pause; the hint is only
	/// shown while this is below timesCurrentSession.
	/// </summary>
	private int timerCurrentSessioncounter;

	/// <summary>
	/// Seconds the ball must stay in a DoubleTap zone before the hint appears; timerFirstTimeBound
	/// is used instead while the user's first-time flag is set.
	/// </summary>
	private int timerBound = 6;

	private int timerFirstTimeBound = 1;

	/// <summary>
	/// The hint is suppressed once the stored DoubleTapTimesViewed count reaches this value.
	/// </summary>
	private int timesToHide = 4;

	private int timesCurrentSession = 2;

	private float doubleTapTimer;

	/// <summary>
	/// Realtime of the last wall event that was raised; 0 means none has been raised yet.
	/// </summary>
	private float timeLastHitWall;

	private int currentTimerBound;

	/// <summary>
	/// Seconds accumulated inside a ThreePointLimit zone; reset on entering and on leaving it.
	/// </summary>
	private float currenTime;

	private void Awake()
	{
		timerCurrentSessioncounter = 0;
	}

	private void OnTriggerEnter2D(Collider2D _other)
	{
		// Tags are tested in order, and each handled tag up to DoubleTap returns, so the
		// ThreePointLimit checks below never run for those colliders.
		if (_other.tag == "Finish")
		{
			if (GameManager.Instance != null && GameManager.Instance.UseSwishAnim)
			{
				iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);
			}
			EventManager.Instance.SendOnFinishLevelEvent();
			return;
		}
		if (_other.tag == "Button")
		{
			_other.GetComponent<LevelButton>().OnBallEnter();
			return;
		}
		if (_other.tag == "WakeUp")
		{
			_other.GetComponent<AnimationWakeUp>().OnWakeUp();
			return;
		}
		if (_other.tag == "WakeUpWithPause")
		{
			_other.GetComponent<AnimationWakeUp>().StartAnim();
			return;
		}
		if (_other.tag == "LoopAnimation")
		{
			_other.GetComponent<AnimationLoop>().StartAnim();
			return;
		}
		if (_other.tag == "DoubleTap")
		{
			// Sets the bound used by OnTriggerStay2D and restarts the timer on every entry, so
			// time does not carry over between visits.
			if (GameManager.Instance.userData.FisrtTimeInDoubleTap)
			{
				currentTimerBound = timerFirstTimeBound;
			}
			else
			{
				currentTimerBound = timerBound;
			}
			doubleTapTimer = 0f;
			return;
		}
		// In build index 0 the level comes from GameManager; in other scenes it comes from
		// LevelLoaderManager.
		if (SceneManager.GetActiveScene().buildIndex == 0 && _other.tag == "ThreePointLimit" && GameManager.Instance.currentLevel.currentGameplay == PlayerType.ThreePointLimit)
		{
			EventManager.Instance.SendOnThreePointLimit(true);
			currenTime = 0f;
		}
		if (SceneManager.GetActiveScene().buildIndex != 0 && _other.tag == "ThreePointLimit" && LevelLoaderManager.currentLevel.currentGameplay == PlayerType.ThreePointLimit)
		{
			EventManager.Instance.SendOnThreePointLimit(true);
			currenTime = 0f;
		}
		if (SceneManager.GetActiveScene().buildIndex == 0 && _other.tag == "ThreePointLimit" && GameManager.Instance.currentLevel.currentGameplay == PlayerType.FlappyPlayer)
		{
			(GameManager.Instance.playerManager.currentPlayer as FlappyPlayer).isInsideCircle = true;
		}
	}

	private void OnCollisionEnter2D(Collision2D _other)
	{
		// Impact sounds, and the Chain hit event, only happen while a GameManager exists and the
		// user has not muted sound.
		if (GameManager.Instance && !GameManager.Instance.audioManager.IsSoundStopedByUser)
		{
			if (_other.collider.tag == "Rim")
			{
				audioSource.clip = rimSound;
				audioSource.Play();
			}
			else if (_other.collider.tag == "Wall")
			{
				audioSource.clip = platformSound;
				audioSource.Play();
				Debug.Log("Collision with wall");
			}
			else if (_other.collider.tag == "Platform")
			{
				// A platform contact does not interrupt a clip that is already playing, so rapid
				// contacts do not keep restarting the sound.
				if (!audioSource.isPlaying)
				{
					audioSource.clip = platformSound;
					audioSource.Play();
				}
				Debug.Log("Collision with Platform");
			}
			else if (_other.collider.tag == "Tramp")
			{
				audioSource.clip = trampoulineSound;
				audioSource.Play();
			}
			else if (_other.collider.tag == "Chain")
			{
				EventManager.Instance.SendOnChainHit();
			}
		}
		if (GameManager.Instance && _other.collider.tag == "Wall")
		{
			float realtimeSinceStartup = Time.realtimeSinceStartup;
			// For example, hits at 10.00 s and 10.03 s raise one event, because the gap is not
			// above 0.05 s; a hit at 10.06 s raises another.
			if (timeLastHitWall == 0f || realtimeSinceStartup - timeLastHitWall > 0.05)
			{
				timeLastHitWall = realtimeSinceStartup;
				EventManager.Instance.SendOnPlayerHitWall();
			}
		}
		// isPlayerDead keeps further obstacle contacts from sending repeated death events.
		if (_other.collider.tag == "obstacle" && !PlayerManager.isPlayerDead)
		{
			EventManager.Instance.SendPlayerDeathEvent();
			if (GameManager.Instance)
			{
				GameManager.Instance.deathLayer = _other.collider.gameObject.GetComponentInParent<LayerPrefab>();
			}
			// The layer name comes from GameManager.deathLayer, which is the LayerPrefab found
			// above the obstacle.
			EventManager.Instance.SendPlayerDeathEventA(GameManager.Instance.deathLayer.name);
		}
		if (SceneManager.GetActiveScene().buildIndex != 0 && _other.collider.tag == "Wall")
		{
			audioSource.clip = platformSound;
			audioSource.Play();
			// When a GameManager exists, the earlier wall block has just stamped timeLastHitWall,
			// so this check fails; only without a GameManager does the event fire here.
			float realtimeSinceStartup = Time.realtimeSinceStartup;
			if (timeLastHitWall == 0f || realtimeSinceStartup - timeLastHitWall > 0.05)
			{
				timeLastHitWall = realtimeSinceStartup;
				EventManager.Instance.SendOnPlayerHitWall();
			}
			Debug.Log("Collision with wall");
		}
	}

	private void OnTriggerStay2D(Collider2D _other)
	{
		// The hint needs all of these: a DoubleTap zone, fewer lifetime views than timesToHide,
		// and fewer shows this session than timesCurrentSession.
		if (_other.tag == "DoubleTap" && GameManager.Instance.userData.DoubleTapTimesViewed < timesToHide && timerCurrentSessioncounter < timesCurrentSession)
		{
			doubleTapTimer += Time.deltaTime;
			// With bound 6, at about 60 fps the hint fires after roughly 360 frames inside the
			// zone; with the first-time bound of 1, after about 60 frames.
			if (doubleTapTimer >= currentTimerBound)
			{
				if (GameManager.Instance.userData.FisrtTimeInDoubleTap)
				{
					GameManager.Instance.userData.FisrtTimeInDoubleTap = false;
				}
				timerCurrentSessioncounter++;
				UIManager.Instance.DisplayHint();
				// Destroying the trigger object ends the stay, so each DoubleTap zone shows its
				// hint at most once.
				Object.Destroy(_other.gameObject);
			}
		}
		if (_other.tag == "ThreePointLimit" && GameManager.Instance.currentLevel.currentGameplay == PlayerType.ThreePointLimit)
		{
			// Uses fixedDeltaTime because OnTriggerStay2D runs once per physics step.
			currenTime += Time.fixedDeltaTime;
			if (!PlayerManager.isPlayerDead) CheckForDeath();
		}
	}

	private void OnTriggerExit2D(Collider2D _other)
	{
		if (_other.tag == "WakeUpWithPause")
		{
			_other.GetComponent<AnimationWakeUp>().StopAnim();
			return;
		}
		if (SceneManager.GetActiveScene().buildIndex == 0 && _other.tag == "ThreePointLimit" && GameManager.Instance.currentLevel.currentGameplay == PlayerType.ThreePointLimit)
		{
			EventManager.Instance.SendOnThreePointLimit(false);
			currenTime = 0f;
		}
		if (SceneManager.GetActiveScene().buildIndex != 0 && _other.tag == "ThreePointLimit" && LevelLoaderManager.currentLevel.currentGameplay == PlayerType.ThreePointLimit)
		{
			EventManager.Instance.SendOnThreePointLimit(false);
			currenTime = 0f;
		}
		if (SceneManager.GetActiveScene().buildIndex == 0 && _other.tag == "ThreePointLimit" && GameManager.Instance.currentLevel.currentGameplay == PlayerType.FlappyPlayer)
		{
			(GameManager.Instance.playerManager.currentPlayer as FlappyPlayer).isInsideCircle = false;
		}
	}

	private void OnApplicationPause(bool _status)
	{
		// Returning from pause (status false) resets the per-session hint count.
		if (!_status)
		{
			timerCurrentSessioncounter = 0;
		}
	}

	private void CheckForDeath()
	{
		// Fires the death event once the time inside the zone reaches deathTime seconds.
		if (currenTime >= GameManager.Instance.deathTime)
		{
			EventManager.Instance.SendPlayerDeathEvent();
		}
	}
}
