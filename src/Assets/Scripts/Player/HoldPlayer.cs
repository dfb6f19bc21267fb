/*
 * Drives a 2D physics player whose jump grows stronger the longer a single touch is held. Update
 * accumulates hold time while one touch is stationary or moving, and fires OnTap when that touch
 * ends or is cancelled. OnTap zeroes velocity and applies an impulse. The sideways direction of
 * that impulse either flips on each tap or opposes the last frame's movement, and its upward part
 * is hold time times pushForce, capped. Death and level-finish handlers, registered through
 * RegisterToEvents, stop motion and set the shared PlayerManager.isPlayerDead flag; while idle,
 * taps are ignored until ExitIdleState.
 */
using UnityEngine;

public class HoldPlayer : BasePlayer
{
    public float gravityMaxSpeed = 20f;
    public float pushForce;
    public float maxMupltiplier;
    public float degree = 45;
    public float ingameGravityScale;
    public bool normalTap = true;
    public float angularMaxSpeed = 10;

    private bool inIdleState;
    private Vector2 lastPosition;
    private int modifier = 1;
    private float currentHoldTime;
    public bool canScore;

    void Start()
    {
        lastPosition = transform.position;
    }

    void Update()
    {
        if (!PlayerManager.isPlayerDead)
        {
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Stationary || Input.GetTouch(0).phase == TouchPhase.Moved)
                    currentHoldTime += Time.deltaTime;
                else if (Input.GetTouch(0).phase == TouchPhase.Canceled || Input.GetTouch(0).phase == TouchPhase.Ended)
                    OnTap();
            }
        }
        // This runs after any OnTap in the same frame, so OnTap always compares against the
        // previous frame's position.
        lastPosition = transform.position;
    }

    void FixedUpdate()
    {
        // ClampMagnitude caps speed while keeping direction; with the default 20, a velocity of
        // (0, -30) becomes (0, -20).
        rb.velocity = Vector3.ClampMagnitude(rb.velocity, gravityMaxSpeed);
        rb.angularVelocity = Mathf.Clamp(rb.angularVelocity, -angularMaxSpeed, angularMaxSpeed);
    }

    public override void OnTap()
    {
        if (!inIdleState)
        {
            // ActivatePlayer freezes the body fully before the tutorial has been played; the first
            // tap releases it, leaving only X position frozen.
            if (rb.constraints == RigidbodyConstraints2D.FreezeAll)
            {
                rb.constraints = RigidbodyConstraints2D.FreezePositionX;
            }
            rb.velocity = Vector2.zero;

            if(!normalTap)
            {
                // A player that moved right or stood still since last frame gets -1, so the push
                // goes toward negative x.
                modifier = lastPosition.x <= transform.position.x ? -1 : 1;
            }
            else
            {
                // modifier starts at 1, so the first tap in this mode pushes toward negative x and
                // later taps alternate sides.
                modifier *= -1;
            }

            // The upward force is hold time times pushForce, capped at pushForce times
            // maxMupltiplier. With pushForce 10 and a multiplier of 2, a half-second hold gives 5
            // and a three-second hold is capped at 20. The sideways force is degree times
            // modifier, so ±45 by default.
            rb.AddForce(new Vector2(degree * modifier, Mathf.Min(pushForce *  currentHoldTime, pushForce * maxMupltiplier)), ForceMode2D.Impulse);
            EventManager.Instance.SendOnPlayerJumpEvent();
            currentHoldTime = 0f;
        }
    }

    public void OnPlayerDeath()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0f;
        inIdleState = false;
        PlayerManager.isPlayerDead = true;
        visual.PlayDeathAnimation();
    }

    void OnFinishLevel()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0f;
        PlayerManager.isPlayerDead = true;      
    }

    public override void ActivatePlayer()
    {
        // The null check lets activation run when no GameManager exists; in that case the body is
        // not frozen.
        if (GameManager.Instance != null && !GameManager.Instance.userData.PlayedTutorial)
        {
            rb.constraints = RigidbodyConstraints2D.FreezeAll;
        }
        currentHoldTime = 0f;
        inIdleState = false;
        rb.gravityScale = ingameGravityScale;
        PlayerManager.isPlayerDead = false;
        gameObject.SetActive(true);
        visual.ActivateVisualPlayer();
    }

    public override void EnterIdleState()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0f;
        rb.rotation = 0f;
        // On the main page the idle flag is left unchanged rather than set, so taps stay possible
        // there.
        if(UIManager.Instance.currentPageIndex != (int)MenuPages.MAIN_PAGE)
        {
            inIdleState = true;
        }
        gameObject.SetActive(true);
        visual.ActivateVisualPlayer();
        visual.PlayRespawnAnimation();
    }

    public override void ExitIdleState()
    {
        rb.gravityScale = ingameGravityScale;
        inIdleState = false;
        // OnTap is called directly so the first jump happens as soon as idle ends, using whatever
        // hold time has built up.
        OnTap();
    }

    public override void DeactivatePlayer()
    {
        gameObject.SetActive(false);
        inIdleState = false;
        currentHoldTime = 0f;
    }

    public override void RegisterToEvents()
    {
        EventManager.Instance.onPlayerDeath += OnPlayerDeath;
        EventManager.Instance.onFinishLevel += OnFinishLevel;
    }

    public override void UnregisterToEvents()
    {
        EventManager.Instance.onPlayerDeath -= OnPlayerDeath;
        EventManager.Instance.onFinishLevel -= OnFinishLevel;
    }
}
