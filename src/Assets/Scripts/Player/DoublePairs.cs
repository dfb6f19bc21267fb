/*
 * Player that rises by a fixed upward impulse on each new single touch, with velocity capped in
 * FixedUpdate, while its DoublePairVisual spins its two parts every frame at the configured
 * speeds. Activation sets gravity and caches the visual cast; death and level finish freeze it by
 * zeroing velocity and gravity and setting PlayerManager.isPlayerDead.
 */
using UnityEngine;

public class DoublePairs : BasePlayer {

    public float gravityMaxSpeed = 20f;
    public float pushForce;
    public float leftRotateSpeed;
    public float rightRotateSpeed;
    public float ingameGravityScale;

    /// <summary>
    /// Set in ActivatePlayer by casting visual; Update uses it, so Update relies on ActivatePlayer
    /// having run with a DoublePairVisual.
    /// </summary>
    private DoublePairVisual pairVisual;


    void Update () {
	    if (!PlayerManager.isPlayerDead) {
            if (Input.touchCount == 1) {
                if (Input.GetTouch (0).phase == TouchPhase.Began) {
                    OnTap ();
                }
            }
        }

        pairVisual.Rotate (leftRotateSpeed, rightRotateSpeed);
	}

    void FixedUpdate () {
        rb.velocity = Vector3.ClampMagnitude (rb.velocity, gravityMaxSpeed);
    }

    public override void OnTap () {
        // Zeroing velocity first gives every tap the same launch speed, pushForce divided by the
        // body's mass.
        rb.velocity = Vector2.zero;
        rb.AddForce (Vector2.up * pushForce, ForceMode2D.Impulse);

		EventManager.Instance.SendOnPlayerJumpEvent ();
    }

    public void OnPlayerDeath () {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0f;
        PlayerManager.isPlayerDead = true;

        visual.PlayDeathAnimation ();
    }

    void OnFinishLevel()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        PlayerManager.isPlayerDead = true;
    }

    public override void ActivatePlayer () {
        rb.gravityScale = ingameGravityScale;
        PlayerManager.isPlayerDead = false;

        this.gameObject.SetActive (true);
        visual.ActivateVisualPlayer ();

        pairVisual = visual as DoublePairVisual;
    }

    public override void EnterIdleState () {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0f;

        this.gameObject.SetActive (true);
        visual.ActivateVisualPlayer ();
        visual.PlayRespawnAnimation ();
    }

    public override void ExitIdleState () {
        // Only restores gravity; unlike DefaultPlayer it does not jump on exit.
        rb.gravityScale = ingameGravityScale;
    }

    public override void DeactivatePlayer () {
        this.gameObject.SetActive (false);
    }


    public override void RegisterToEvents () {
        EventManager.Instance.onPlayerDeath += OnPlayerDeath;
        EventManager.Instance.onFinishLevel += OnFinishLevel;
    }

    public override void UnregisterToEvents () {
		EventManager.Instance.onPlayerDeath -= OnPlayerDeath;
		EventManager.Instance.onFinishLevel -= OnFinishLevel;
    }
}
