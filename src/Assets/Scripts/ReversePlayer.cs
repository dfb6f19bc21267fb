/*
 * Player gameplay with upward gravity: ActivatePlayer sets gravityScale to -1, and each tap clears
 * velocity and pushes down with pushForce. Every frame the visual spins rotateSpeed degrees per
 * second. Death, heard only while registered to events, stops and freezes the body and plays the
 * visual's death animation; both idle states do nothing.
 */
using UnityEngine;

public class ReversePlayer : BasePlayer {
    public float pushForce;
    public float rotateSpeed;

    private bool isPlayerDead;

    private void Update() {
        // Only a single touch counts, and taps are ignored after death until ActivatePlayer runs.
        if (!isPlayerDead && Input.touchCount == 1) {
            if (Input.GetTouch(0).phase == TouchPhase.Began) {
                OnTap();
            }
        }
    }

    private void LateUpdate() {
        visual.transform.Rotate(Vector3.forward, rotateSpeed * Time.deltaTime);
    }

    public override void OnTap() {
        rb.velocity = Vector2.zero;
        rb.AddForce(-Vector2.up * pushForce, ForceMode2D.Impulse);
    }

    public void OnPlayerDeath() {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        isPlayerDead = true;
        visual.PlayDeathAnimation();
        Debug.Log("OnPlayerDeath from reverse");
    }

    public override void EnterIdleState() {
    }

    public override void ExitIdleState() {
    }

    public override void ActivatePlayer() {
        rb.gravityScale = -1;
        isPlayerDead = false;
        gameObject.SetActive(true);
        visual.ActivateVisualPlayer();
    }

    public override void DeactivatePlayer() {
        gameObject.SetActive(false);
    }

    public override void RegisterToEvents() {
        EventManager.Instance.onPlayerDeath += OnPlayerDeath;
    }

    public override void UnregisterToEvents() {
        EventManager.Instance.onPlayerDeath -= OnPlayerDeath;
    }
}
