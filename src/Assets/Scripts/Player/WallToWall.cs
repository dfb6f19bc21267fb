/*
 * Drives a physics ball that jumps between walls. A new single touch calls OnTap, which replaces
 * the velocity with a fixed impulse whose horizontal sign comes from modifier, and FixedUpdate
 * caps linear and angular speed. A wall hit resets modifier from the movement since the previous
 * frame. Death and level-finish handlers stop the body. RegisterToEvents and UnregisterToEvents
 * must be called in pairs, since each += adds another handler call.
 */
using UnityEngine;

public class WallToWall : BasePlayer 
{
	public float pushForce;
	public float ingameGravityScale;
	public float gravityMaxSpeed = 20f;
    public float degree = 45f;
    [HideInInspector]
	public bool normalTap = true;
	public float angularMaxSpeed = 10f;
    public int modifier = 1;

	/// <summary>
	/// While true, OnTap is ignored; only EnterIdleState sets it.
	/// </summary>
	bool inIdleState;
    Vector2 lastPosition;
	void Start ()
	{
        lastPosition = transform.position;
	}
    void Update()
    {
        if (PlayerManager.isPlayerDead != true)
        {
            if (Input.touchCount == 1)
            {
                // Touch Phase is Begin
                if(Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    OnTap();
                }
            }
        }

        // Stored after input so OnPlayerHitWall compares against the previous frame's position.
        lastPosition = transform.position;
    }

	void FixedUpdate()
	{
		// Clamp velocity
		rb.velocity = Vector3.ClampMagnitude(rb.velocity, gravityMaxSpeed);
		// Clamp rotation
		rb.angularVelocity = Mathf.Clamp(rb.angularVelocity, -angularMaxSpeed, angularMaxSpeed);
	}

	public override void OnTap()
	{
		if (inIdleState == false) 
		{
			if (rb.constraints == RigidbodyConstraints2D.FreezeAll)
				rb.constraints = RigidbodyConstraints2D.FreezeRotation;
			
			// Zeroing first makes every jump identical whatever the fall speed; with degree 45 and
			// modifier -1 the impulse is (-45, pushForce).
			rb.velocity = Vector2.zero;
			rb.AddForce(new Vector2(degree * modifier, pushForce), ForceMode2D.Impulse);
			    EventManager.Instance.SendOnPlayerJumpEvent();
			
		}
	}
    public void OnPlayerDeath() 
    {
		rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
		inIdleState = false;
        PlayerManager.isPlayerDead  = true;
        visual.PlayDeathAnimation();
	}
	public void OnPlayerHitWall() 
    {
		// Example: last x 2.0 and current x 2.3 give 1, while a smaller current x gives -1.
		modifier = (lastPosition.x <= transform.position.x) ? 1 : -1;
        Debug.Log("Change Modfier");

	}

	void OnFinishLevel ()
	{
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
		PlayerManager.isPlayerDead = true;
	}
	public override void ActivatePlayer(){

		if(GameManager.Instance != null)
		if (!GameManager.Instance.userData.PlayedTutorial) {
			// Before the tutorial, the body stays frozen until the first OnTap relaxes it to
			// rotation-only freezing.
			rb.constraints = RigidbodyConstraints2D.FreezeAll;
		}
		
		inIdleState = false;
		rb.gravityScale = ingameGravityScale;
        PlayerManager.isPlayerDead  = false;
		gameObject.SetActive (true);
        visual.ActivateVisualPlayer();
	}


	public override void EnterIdleState()
	{
		rb.velocity = Vector2.zero;
		rb.gravityScale = 0f;
		rb.rotation = 0;
		if(UIManager.Instance.currentPageIndex != (int)MenuPages.MAIN_PAGE)
			inIdleState = true;
		gameObject.SetActive (true);
		visual.ActivateVisualPlayer();
		visual.PlayRespawnAnimation();
    }

    public override void ExitIdleState()
    {
        rb.gravityScale = ingameGravityScale;
        inIdleState = false;
        // Idle is cleared first, or this jump would be ignored.
        OnTap();
    }

    public override void DeactivatePlayer()
    {
        gameObject.SetActive(false);
        inIdleState = false;
    }

	public override void RegisterToEvents() 
	{
		EventManager.Instance.onPlayerDeath += OnPlayerDeath;
		EventManager.Instance.onFinishLevel += OnFinishLevel;
		EventManager.Instance.onPlayerHitWall += OnPlayerHitWall;
        Debug.Log("OnPlayerHit REGISTER");
	}

	public override void UnregisterToEvents()
	{
		EventManager.Instance.onPlayerDeath -= OnPlayerDeath;
		EventManager.Instance.onFinishLevel -= OnFinishLevel;
		EventManager.Instance.onPlayerHitWall -= OnPlayerHitWall;
        Debug.Log("OnPlayerHit DEREGISTER");
    }
}
