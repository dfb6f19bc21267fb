/*
 * Player controlled by taps. Each new single touch in Update calls OnTap. OnTap zeroes velocity,
 * applies an impulse that points up and to one side, and uses up one try. FixedUpdate caps linear
 * and angular speed every physics step. ActivatePlayer and ExitIdleState reset the tries to
 * maxTries, and a perfect event adds more. Once the tries run out, reading canJump starts a
 * coroutine that sends the death event after automaticDeathTime seconds unless the player is
 * already dead. Handlers added in RegisterToEvents must be removed with UnregisterToEvents.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LimitPlayer : BasePlayer
{
	public float pushForce;
	public float gravityMaxSpeed = 20f;
	public float ingameGravityScale;
	public float degree = 45f;
	public bool normalTap = true;
	public float angularMaxSpeed = 10f;
	private int modifier = 1;
	public int swishTries = 6;
	public int maxTries = 5;
	public float automaticDeathTime = 5f;
	private bool inIdleState = false;
	private bool firstTap = true;

	private Vector2 lastPosition;
	
	/// <summary>
	/// The count is broadcast through SendTimePlayerTime whenever it changes.
	/// </summary>
	public int currentTries;

	private bool isTimerActivated = false;
	private float dieCounter = 0f;

	public bool canJump
	{
		get
		{
			// This getter has a side effect. When jumping is not allowed, it starts or restarts
			// the automatic death countdown.
			bool _result = !PlayerManager.isPlayerDead && (this.currentTries > 0);
            if (!_result)
                StartDieCounter();
            return _result;
		}
	}

	private void Start () {
		lastPosition = transform.position;
	}

	private void Update()
	{
		
		
		// Only a touch whose phase is Began counts, so a held finger fires once. Multi-touch is
		// ignored.
		if (!PlayerManager.isPlayerDead && Input.touchCount == 1)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Began)
			{
				OnTap();
			}
		}

		// This is updated after OnTap runs, so during OnTap lastPosition still holds the previous
		// frame's position.
		lastPosition = transform.position;
	}

	void FixedUpdate()
	{
		// Vector3.ClampMagnitude works on the Vector2 velocity through implicit conversion. It
		// shortens the velocity to gravityMaxSpeed while keeping its direction.
		this.rb.velocity = Vector3.ClampMagnitude(rb.velocity, gravityMaxSpeed);

		this.rb.angularVelocity = Mathf.Clamp(rb.angularVelocity, -this.angularMaxSpeed, this.angularMaxSpeed);
	}

	public override void OnTap()
	{
		if (!this.canJump)
		{
			EventManager.Instance.SendOnNoMoreTaps();
			return;
		}

		// Neither the first tap after activation nor a tap in idle state makes a jump. The first
		// tap only clears firstTap.
		if (!this.inIdleState && !firstTap)
		{
			// This releases the full freeze that ActivatePlayer applies for the tutorial, but X
			// position stays frozen.
			if (rb.constraints == RigidbodyConstraints2D.FreezeAll)
			{
				rb.constraints = RigidbodyConstraints2D.FreezePositionX;
			}

			// Zeroing velocity first means every jump gives the same result no matter how the
			// player was moving.
			rb.velocity = Vector2.zero;

			// In normal mode the side flips on each jump, starting from 1, so the first jump goes
			// left (-1). Otherwise the push goes left when the player has moved right or not at
			// all since the last frame.
			if (!normalTap)
				this.modifier = (lastPosition.x <= transform.position.x ? -1 : 1);
			else
				this.modifier *= -1;

			// degree is used as the horizontal impulse. With degree 45 and modifier -1 the impulse
			// is (-45, pushForce).
			rb.AddForce(new Vector2((this.degree * this.modifier), this.pushForce), ForceMode2D.Impulse);
			
			this.currentTries--;
			
			EventManager.Instance.SendTimePlayerTime(this.currentTries);
			
			EventManager.Instance.SendOnPlayerJumpEvent();
		}

		firstTap = false;
	}

	public void OnPlayerDeath()
	{
		this.rb.velocity = Vector2.zero;
		this.rb.gravityScale = 0f;
		this.inIdleState = false;
		PlayerManager.isPlayerDead = true;
		visual.PlayDeathAnimation();
	}

	private void OnFinishLevel()
	{
		this.rb.velocity = Vector2.zero;
		this.rb.gravityScale = 0f;
		PlayerManager.isPlayerDead = true;
	}
	
	public override void ActivatePlayer()
	{
		if(GameManager.Instance != null && !GameManager.Instance.userData.PlayedTutorial)
 		{
			 rb.constraints = RigidbodyConstraints2D.FreezeAll;
 		}
 		 
 		 
		this.inIdleState = false;
    		this.rb.gravityScale = this.ingameGravityScale;
		PlayerManager.isPlayerDead = false;
		this.currentTries = maxTries;
    		this.firstTap = true;
		EventManager.Instance.SendTimePlayerTime(this.currentTries);
		this.gameObject.SetActive(true);
		visual.ActivateVisualPlayer();
		// Stopping the coroutine and resetting dieCounter clears any death countdown left over
		// from the previous run.
		StopCoroutine("DieCounterCoroutine");
		this.dieCounter = 0f;
	}
	
	public override void EnterIdleState()
	{
		rb.velocity = Vector2.zero;
		rb.gravityScale = 0f;
		rb.rotation = 0f;
		// Idle state, which blocks jumps, is entered only when the main menu is not showing.
		if (UIManager.Instance.currentPageIndex != (int)MenuPages.MAIN_PAGE)
		{
			this.inIdleState = true;
		}
		this.gameObject.SetActive(true);
		visual.ActivateVisualPlayer();
		visual.PlayRespawnAnimation();
	}

	public override void ExitIdleState()
	{
		rb.gravityScale = this.ingameGravityScale;
		this.currentTries = maxTries;
		EventManager.Instance.SendTimePlayerTime(this.currentTries);
		this.inIdleState = false;
		// inIdleState is already false here, so this tap jumps unless it is the first tap after
		// activation.
		OnTap();
	}

	public override void DeactivatePlayer()
	{
		this.gameObject.SetActive(false);
		this.inIdleState = false;
	}

	public override void RegisterToEvents()
	{
		EventManager.Instance.onPlayerDeath += OnPlayerDeath;
		EventManager.Instance.onFinishLevel += OnFinishLevel;
        EventManager.Instance.onPlayerPerfect += OnPlayerPerfect;
    }

	public override void UnregisterToEvents()
	{
		EventManager.Instance.onPlayerDeath -= OnPlayerDeath;
		EventManager.Instance.onFinishLevel -= OnFinishLevel;
        EventManager.Instance.onPlayerPerfect -= OnPlayerPerfect;
    }

	private void OnPlayerPerfect(bool _isPerfect)
	{
		// A perfect result adds swishTries, and any other result adds maxTries. For example, 2
		// tries left plus swishTries 6 gives 8.
		int _swishExtraTries = _isPerfect ? this.swishTries : this.maxTries;
        currentTries += _swishExtraTries;
		EventManager.Instance.SendTimePlayerTime(this.currentTries);
	}
	
	private void StartDieCounter()
	{
		if (!this.isTimerActivated)
		{
			// Stopping before starting means repeated calls restart the coroutine instead of
			// running two copies. dieCounter is not reset here, so time already counted is kept.
			StopCoroutine("DieCounterCoroutine");
			StartCoroutine("DieCounterCoroutine");
		}
	}
	
	private IEnumerator DieCounterCoroutine()
	{
		// Counts real frame time until it passes automaticDeathTime. With 5 s this takes a little
		// over five seconds.
		while (this.dieCounter <= this.automaticDeathTime)
		{
			this.dieCounter += 1f * Time.deltaTime;
			yield return null;
		}
		this.isTimerActivated = false;
		if (!PlayerManager.isPlayerDead) EventManager.Instance.SendPlayerDeathEvent();
	}
}
