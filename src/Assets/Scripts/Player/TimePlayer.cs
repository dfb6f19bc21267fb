/*
 * Drives a tap-controlled physics player on a countdown. Each tap clears the velocity and applies
 * an upward impulse with a sideways component. While not idle, currentTime drains every frame and
 * is reported through EventManager while the player is alive. When it reaches zero,
 * DieCounterCoroutine waits automaticDeathTime seconds and then sends the death event. A perfect
 * event refills the countdown, and every lifecycle method resets the counter flags and stops that
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimePlayer : BasePlayer {
    public float pushForce;
    public float gravityMaxSpeed = 20;
    public float degree = 45;
    public bool normalTap = true;
    public float angularMaxSpeed = 10;
    /// <summary>
    /// Sign of the sideways impulse; normal taps flip it from 1, so the first tap pushes left (-1)
    /// and the next pushes right.
    /// </summary>
    private int modifier = 1;

    public float ingameGravityScale;

    public float startTime = 5;
    public float dunkAddTime = 2;
    public float perfectAddTime = 4;
    public float automaticDeathTime = 5;

    private bool inIdleState;
    /// <summary>
    /// Reading this property has a side effect: when it is false (dead or out of time) it starts
    /// the die counter, and isTimerActivated keeps repeated reads from restarting it.
    /// </summary>
    public bool canJump {
        get {
            bool _ret = !PlayerManager.isPlayerDead && currentTime > 0;
            if (!_ret) {
                StartDieCounter();
            }
            return _ret;
        }
    }

    private Vector2 lastPosition;

    public float currentMaxTime;
    private float currentTime;

    private bool startDieConterStarted;
    private bool isTimerActivated;

    private void Start() {
        lastPosition = transform.position;
    }
    private float dieCounter;
    private void Update() {
        if (!PlayerManager.isPlayerDead) {
            if (Input.touchCount == 1) {
                if (Input.GetTouch(0).phase == TouchPhase.Began) {
                    OnTap();
                }
            }
        }

        // Written after OnTap runs, so during a tap lastPosition still holds the previous frame's
        // position, which non-normal taps compare against.
        lastPosition = transform.position;

        if (!inIdleState) {
            currentTime -= Time.deltaTime;
            // Clamped so the reported time never goes negative.
            currentTime = Mathf.Max(0, currentTime);

            // startDieConterStarted latches so the counter is started once per countdown; the
            // lifecycle methods and OnPlayerPerfect clear it.
            if (currentTime <= 0 && !startDieConterStarted) {
                startDieConterStarted = true;
                Debug.Log("Start Die Counter");
                isTimerActivated = false;
                StartDieCounter();
            }
        }

        if (!PlayerManager.isPlayerDead) {
            EventManager.Instance.SendTimePlayerTime(currentTime);
        }
    }

    private IEnumerator DieCounterCoroutine() {
        // Adds frame time until the total passes automaticDeathTime, so with the default of 5 the
        // death event fires just after 5 seconds.
        while (dieCounter <= automaticDeathTime) {
            dieCounter += Time.deltaTime;

            yield return null;
        }
        isTimerActivated = false;
        // Skipped if something else already killed the player during the wait, so death is not
        // sent twice.
        if (!PlayerManager.isPlayerDead) {
            EventManager.Instance.SendPlayerDeathEvent();
            // Only fills deathLayer when no layer has been chosen yet.
            if (GameManager.Instance.deathLayer == null) {
                GameManager.Instance.deathLayer = GameManager.Instance.levelLoader.GetNextLayerByThePlayer();
            }
        }
    }

    private void FixedUpdate() {
        // Runs every physics step, so even the tap impulse is capped to gravityMaxSpeed and the
        // spin to ±angularMaxSpeed.
        rb.velocity = Vector3.ClampMagnitude(rb.velocity, gravityMaxSpeed);
        rb.angularVelocity = Mathf.Clamp(rb.angularVelocity, -angularMaxSpeed, angularMaxSpeed);
    }

    public override void OnTap() {
        if (!canJump) {
            EventManager.Instance.SendOnNoMoreTaps();
            return;
        }

        if (!inIdleState) {
            // A full freeze set for players who have not done the tutorial is replaced on the
            // first tap by an X-position lock only.
            if (rb.constraints == RigidbodyConstraints2D.FreezeAll) {
                rb.constraints = RigidbodyConstraints2D.FreezePositionX;
            }
            // Cleared first so every jump is the same impulse whatever the fall speed.
            rb.velocity = Vector2.zero;

            if (normalTap) {
                modifier *= -1;
            } else {
                // Pushes against the horizontal drift: if x went from 1.0 to 1.2 since the last
                // frame, the modifier is -1 and the push goes left.
                modifier = lastPosition.x <= transform.position.x ? -1 : 1;
            }

            // For example, degree 45 with modifier -1 gives an impulse of (-45, pushForce).
            rb.AddForce(new Vector2(degree * modifier, pushForce), ForceMode2D.Impulse);
            EventManager.Instance.SendOnPlayerJumpEvent();
        }
    }

    public void OnPlayerDeath() {
        rb.velocity = Vector2.zero;
        // Zero gravity with zero velocity holds the body where it died while the death animation
        // plays.
        rb.gravityScale = 0;
        inIdleState = false;
        PlayerManager.isPlayerDead = true;
        visual.PlayDeathAnimation();
        isTimerActivated = false;
        StopCoroutine("DieCounterCoroutine");
    }

    private void OnFinishLevel() {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        // Marking the player dead stops tap handling and time reporting in Update.
        PlayerManager.isPlayerDead = true;
    }

    /// <summary>
    /// Full reset for a new run: the countdown restarts at startTime and any pending die counter is
    /// cancelled.
    /// </summary>
    public override void ActivatePlayer() {
        if (GameManager.Instance != null) {
            if (!GameManager.Instance.userData.PlayedTutorial) {
                rb.constraints = RigidbodyConstraints2D.FreezeAll;
            }
        }
        
        inIdleState = false;
        rb.gravityScale = ingameGravityScale;
        PlayerManager.isPlayerDead = false;
        currentTime = startTime;
        gameObject.SetActive(true);
        visual.ActivateVisualPlayer();
        currentMaxTime = startTime;
        startDieConterStarted = false;
        dieCounter = 0;
        isTimerActivated = false;
        StopCoroutine("DieCounterCoroutine");
    }

    public override void EnterIdleState() {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        rb.rotation = 0;
        // Idle is only entered when the current page is not the main page; otherwise inIdleState
        // keeps its value.
        if (UIManager.Instance.currentPageIndex != (int)MenuPages.MAIN_PAGE) {
            inIdleState = true;
        }
        dieCounter = 0;
        gameObject.SetActive(true);
        visual.ActivateVisualPlayer();
        visual.PlayRespawnAnimation();
        startDieConterStarted = false;
        isTimerActivated = false;

        StopCoroutine("DieCounterCoroutine");
    }

    public override void ExitIdleState() {
        rb.gravityScale = ingameGravityScale;
        inIdleState = false;
        startDieConterStarted = false;
        // Leaving idle starts with a jump. The flag reset and StopCoroutine that follow cancel any
        // die counter the tap's canJump check may have started.
        OnTap();
        isTimerActivated = false;

        StopCoroutine("DieCounterCoroutine");
    }

    public override void DeactivatePlayer() {
        gameObject.SetActive(false);
        inIdleState = false;
        startDieConterStarted = false;
        isTimerActivated = false;

        StopCoroutine("DieCounterCoroutine");
    }


    public override void RegisterToEvents() {
        EventManager.Instance.onPlayerDeath += OnPlayerDeath;
        EventManager.Instance.onFinishLevel += OnFinishLevel;
        EventManager.Instance.onPlayerPerfect += OnPlayerPerfect;
    }

    public override void UnregisterToEvents() {
        EventManager.Instance.onPlayerDeath -= OnPlayerDeath;
        EventManager.Instance.onFinishLevel -= OnFinishLevel;
        EventManager.Instance.onPlayerPerfect -= OnPlayerPerfect;
    }

    /// <summary>
    /// Restores the full startTime rather than adding to the remaining time, and cancels a running
    /// die counter.
    /// </summary>
    private void OnPlayerPerfect(bool _isPerfect) {
        Debug.Log("Pass");
        currentTime = startTime;
        dieCounter = 0;
        currentMaxTime = currentTime;
        isTimerActivated = false;
        startDieConterStarted = false;
        StopCoroutine("DieCounterCoroutine");
    }

    private void StartDieCounter() {
        if (!isTimerActivated) {
            isTimerActivated = true;
            dieCounter = 0;
            // Started and stopped by name so the string-based StopCoroutine calls in this class
            // can match it.
            StopCoroutine("DieCounterCoroutine");
            StartCoroutine("DieCounterCoroutine");
        }
    }
}
