/*
 * Player that swings its Rigidbody2D rotation between minAngle and maxAngle: FixedUpdate turns it
 * at rotateSpeed until it reaches a limit and then stops, and each tap reverses the direction and
 * resumes turning. Activation starts it level, with rotation halted, gravity off and a downward
 * velocity of fallSpeed.
 */
using UnityEngine;

public class Egyptian : BasePlayer {
	public float minAngle;
	public float maxAngle;
	public float fallSpeed;
	public float rotateSpeed;

	private bool rotDir;
	private bool stopRot;

	void Update () {
		if (!PlayerManager.isPlayerDead) {
			if (Input.touchCount == 1) {
				if (Input.GetTouch (0).phase == TouchPhase.Began) {
					OnTap ();
				}
			}
		}
	}

	void FixedUpdate () {
		if (!stopRot) {
			rb.MoveRotation (rb.rotation + rotateSpeed * Time.fixedDeltaTime);

			if (rb.rotation <= minAngle) {
				rb.rotation = minAngle;
			}
			else if (rb.rotation >= maxAngle) {
				rb.rotation = maxAngle;
			}

			// Example: with minAngle -30, a rotation clamped to -30 becomes -29.99 and turning
			// stops until the next tap.
			if (rb.rotation == minAngle) {
				rb.rotation += 0.01f;
				stopRot = true;
			}
			else if (rb.rotation == maxAngle) {
				rb.rotation -= 0.01f;
				stopRot = true;
			}

		}
	}

	public override void OnTap () {
		stopRot = false;
		// Each tap flips the sign, so successive taps alternate the turning direction.
		rotateSpeed = -rotateSpeed;
	}

	public void OnPlayerDeath () {
		PlayerManager.isPlayerDead = true;
		visual.PlayDeathAnimation ();

		rb.velocity = Vector2.zero;
		rb.gravityScale = 0;
	}

    void OnFinishLevel() {
        rb.velocity = Vector2.zero;
        PlayerManager.isPlayerDead = true;
        rb.gravityScale = 0;
    }

	/// <summary>
	/// Idle state changes are no-ops for this player.
	/// </summary>
	public override void EnterIdleState () {
	}

	public override void ExitIdleState () {
	}

	public override void ActivatePlayer () {
        this.gameObject.SetActive (true);
        rb.gravityScale = 0;
        this.stopRot = true;
        this.rb.rotation = 0f;

		rb.velocity = new Vector2 (0f, -fallSpeed);

		PlayerManager.isPlayerDead = false;
		visual.ActivateVisualPlayer ();

        Debug.Log("Elskjghdlkfjg;sfdg");
    }

	public override void DeactivatePlayer () {
		this.gameObject.SetActive (false);
	}

    public override void RegisterToEvents() {
        EventManager.Instance.onPlayerDeath += OnPlayerDeath;
        EventManager.Instance.onFinishLevel += OnFinishLevel;
    }

    public override void UnregisterToEvents () {
		EventManager.Instance.onPlayerDeath -= OnPlayerDeath;
		EventManager.Instance.onFinishLevel -= OnFinishLevel;
	}
}
