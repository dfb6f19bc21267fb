/*
 * Controls a player that moves upward at a constant speed while its 2D rigidbody spins. It turns
 * clockwise while a single touch is held and anticlockwise otherwise. Update reads touch input
 * only while the player is alive, and FixedUpdate applies the rotation each physics step. The
 * death and finish-level events zero the velocity, but FixedUpdate has no such check, so the spin
 * continues.
 */
using UnityEngine;

public class SpinAround : BasePlayer
{
	[SerializeField]
	private float moveSpeed;

	[SerializeField]
	private float holdSpinSpeed;

	[SerializeField]
	private float releaseSpinSpeed;

	private bool isHolding;

	private void Start()
	{
		isHolding = false;
		// Only the vertical velocity is set; ActivatePlayer applies it again on reactivation.
		rb.velocity = new Vector3(0f, moveSpeed);
	}

	public override void DeactivatePlayer()
	{
		base.gameObject.SetActive(value: false);
	}

	private void Update()
	{
		if (!PlayerManager.isPlayerDead)
		{
			CheckInputMobile();
		}
	}

	private void FixedUpdate()
	{
		if (isHolding)
		{
			ClockRotate();
		}
		else
		{
			AntiClockRotate();
		}
	}

	private void CheckInputMobile()
	{
		// Touches are read only when exactly one finger is down; with two fingers, isHolding keeps
		// its last value.
		if (Input.touchCount == 1)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Began)
			{
				OnHold();
			}
			else if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
			{
				OnRelease();
			}
		}
	}

	private void ClockRotate()
	{
		// With holdSpinSpeed 180 and fixedDeltaTime 0.02, the angle drops by 3.6 degrees each
		// step, so one full turn takes two seconds.
		rb.MoveRotation(rb.rotation - holdSpinSpeed * Time.fixedDeltaTime);
	}

	private void AntiClockRotate()
	{
		rb.MoveRotation(rb.rotation + releaseSpinSpeed * Time.fixedDeltaTime);
	}

	/// <summary>
	/// Mouse equivalent of CheckInputMobile, using button down and up in place of touch phases.
	/// </summary>
	private void CheckInputPC()
	{
		if (Input.GetMouseButtonDown(0))
		{
			OnHold();
		}
		else if (Input.GetMouseButtonUp(0))
		{
			OnRelease();
		}
	}

	private void OnHold()
	{
		if (!isHolding)
		{
			isHolding = true;
		}
	}

	private void OnRelease()
	{
		if (isHolding)
		{
			isHolding = false;
		}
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

	public override void EnterIdleState()
	{
	}

	public override void ExitIdleState()
	{
	}

	public override void ActivatePlayer()
	{
		base.gameObject.SetActive(value: true);
		rb.velocity = new Vector3(0f, moveSpeed);
		visual.ActivateVisualPlayer();
	}

	public void OnPlayerDeath()
	{
		visual.PlayDeathAnimation();
		rb.velocity = Vector2.zero;
	}

	private void OnFinishLevel()
	{
		rb.velocity = Vector2.zero;
	}
}
