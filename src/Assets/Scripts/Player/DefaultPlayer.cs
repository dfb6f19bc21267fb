/*
 * Tap-controlled player: each new single touch zeroes the Rigidbody2D velocity and applies an
 * impulse whose horizontal sign either alternates or follows recent movement, while FixedUpdate
 * caps linear and angular speed. Manager calls switch it between active, idle and inactive by
 * setting gravity scale, inIdleState and the shared PlayerManager.isPlayerDead flag. In
 * ThreePointLimit gameplay an extra event toggles canJump, which decides whether a jump sets
 * canScore.
 */
using UnityEngine;

public class DefaultPlayer : BasePlayer { 

    public float gravityMaxSpeed = 20f;
    public float degree = 45f;
    public bool normalTap = true;
    public float angularMaxSpeed = 10f;
    public float pushForce;
    public float ingameGravityScale;
    /// <summary>
    /// Sign of the horizontal impulse; with normalTap it flips on every jump, so the first jump
    /// goes left (1 * -1 = -1, giving x = -degree).
    /// </summary>
    private int modifier = 1;

    private bool inIdleState;

    private bool canJump = true;

    /// <summary>
    /// Holds the previous frame's position when OnTap runs from Update, because it is refreshed
    /// only after the tap check.
    /// </summary>
    private Vector2 lastPosition;
    public bool canScore;

    void Start() {
        lastPosition = this.transform.position;
    }

    void Update() {
        if (!PlayerManager.isPlayerDead) {
            if (Input.touchCount == 1) {
                if (Input.GetTouch(0).phase == TouchPhase.Began) {
                    OnTap();
                }
            }
        }

        lastPosition = this.transform.position;
    }

    void FixedUpdate() {
        // Vector3.ClampMagnitude on the 2D velocity caps only x and y, since z is zero.
        rb.velocity = Vector3.ClampMagnitude(rb.velocity, gravityMaxSpeed);
		rb.angularVelocity = Mathf.Clamp(rb.angularVelocity, -angularMaxSpeed, angularMaxSpeed);
	}

    public override void OnTap() {

        if (!inIdleState) {
            if (canJump) {
                canScore = true;
            }
            else {
                canScore = false;
            }

            // Releasing the FreezeAll set by ActivatePlayer while userData.PlayedTutorial is false
            // lets the first tap start motion, with only X position frozen.
            if (rb.constraints == RigidbodyConstraints2D.FreezeAll) {
                rb.constraints = RigidbodyConstraints2D.FreezePositionX;
            }

            // Clearing velocity first gives every jump the same launch velocity.
            rb.velocity = Vector2.zero;

            if (!normalTap) {
                // Without normalTap, having moved left since last frame (lastPosition.x greater)
                // gives +1, otherwise -1.
                if (lastPosition.x > this.transform.position.x) modifier = 1;
                else modifier = -1;
            }
            else {
                modifier *= -1;
            }

            rb.AddForce(new Vector2(degree * modifier, pushForce), ForceMode2D.Impulse);


            EventManager.Instance.SendOnPlayerJumpEvent();
        }

        // Runs even in idle state; a blocked tap in ThreePointLimit gameplay raises SendCantJump.
        if (!this.canJump && GameManager.Instance.currentLevel.currentGameplay == PlayerType.ThreePointLimit) {
            EventManager.Instance.SendCantJump();
        }
    }

    public void OnPlayerDeath() {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        this.inIdleState = false;
        PlayerManager.isPlayerDead = true;
        visual.PlayDeathAnimation();
    }

    void OnFinishLevel() {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        PlayerManager.isPlayerDead = true;
    }

    public override void ActivatePlayer() {
        if (GameManager.Instance != null) {
            if (!GameManager.Instance.userData.PlayedTutorial) {
                rb.constraints = RigidbodyConstraints2D.FreezeAll;
            }
        }

        this.inIdleState = false;

        rb.gravityScale = ingameGravityScale;
        this.canJump = true;
        PlayerManager.isPlayerDead = false;

        this.gameObject.SetActive(true);
        visual.ActivateVisualPlayer();
    }

    public override void EnterIdleState() {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0f;
		rb.rotation = 0f;

        // On the main page inIdleState keeps its previous value, so taps there can still jump
        // despite zero gravity.
        if(UIManager.Instance.currentPageIndex != (int)MenuPages.MAIN_PAGE) {
			this.inIdleState = true;
        }

        this.gameObject.SetActive(true);
        visual.ActivateVisualPlayer();
        visual.PlayRespawnAnimation();
    }

    public override void ExitIdleState() {
        rb.gravityScale = ingameGravityScale;
        this.inIdleState = false;
        // Leaving idle immediately performs a jump, since inIdleState was just cleared.
        OnTap();
    }

    public override void DeactivatePlayer() {
        this.gameObject.SetActive(false);
        this.inIdleState = false;
    }

    public override void RegisterToEvents() {
        EventManager.Instance.onPlayerDeath += OnPlayerDeath;
        EventManager.Instance.onFinishLevel += OnFinishLevel;

        // Scene build index 0 reads gameplay from GameManager's player manager; other scenes read
        // LevelLoaderManager.currentLevel.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 0) {
            if (GameManager.Instance.playerManager.currentPlayerType == PlayerType.ThreePointLimit) {
                EventManager.Instance.onThreePointLimit += SetCanJump;
            }
        }
        else {
            if (LevelLoaderManager.currentLevel.currentGameplay == PlayerType.ThreePointLimit) {
                EventManager.Instance.onThreePointLimit += SetCanJump;
            }
        }
    }

    public override void UnregisterToEvents() {
        EventManager.Instance.onPlayerDeath -= OnPlayerDeath;
        EventManager.Instance.onFinishLevel -= OnFinishLevel;
        if (GameManager.Instance.playerManager.currentPlayerType == PlayerType.ThreePointLimit) {
            EventManager.Instance.onThreePointLimit -= SetCanJump;
        }
    }

    void SetCanJump(bool _isInside) {
        this.canJump = !_isInside;
        Debug.Log(this.canJump);
    }
}
