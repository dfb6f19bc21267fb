using UnityEngine;

// Each tap flaps the ball up; inside the circle zone it can't flap.
public class FlappyPlayer : BasePlayer
{
    public float pushForce;
    public float ingameGravityScale;
    public float gravityMaxSpeed = 20f;

    [HideInInspector]
    public bool isInsideCircle;

    private bool inIdleState;

    void Update()
    {
        if (!PlayerManager.isPlayerDead && Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began)
        {
            OnTap();
        }
    }

    void FixedUpdate()
    {
        rb.velocity = Vector3.ClampMagnitude(rb.velocity, gravityMaxSpeed);
    }

    public override void OnTap()
    {
        if (inIdleState || isInsideCircle)
        {
            return;
        }

        rb.velocity = Vector2.zero;
        rb.AddForce(Vector2.up * pushForce, ForceMode2D.Impulse);
        EventManager.Instance.SendOnPlayerJumpEvent();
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
        inIdleState = false;
        isInsideCircle = false;
        rb.gravityScale = ingameGravityScale;
        PlayerManager.isPlayerDead = false;
        gameObject.SetActive(true);
        visual.ActivateVisualPlayer();
    }

    public override void EnterIdleState()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0f;
        if (UIManager.Instance.currentPageIndex != 0)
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
    }

    public override void UnregisterToEvents()
    {
        EventManager.Instance.onPlayerDeath -= OnPlayerDeath;
        EventManager.Instance.onFinishLevel -= OnFinishLevel;
    }
}
