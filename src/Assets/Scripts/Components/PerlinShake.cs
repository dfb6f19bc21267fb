/*
 * Shakes the main camera around its position with noise-driven offsets for a fixed duration, on
 * the player-death event or when the test flag is ticked. PlayShake stops any running shake, puts
 * the camera back if one was mid-way, and starts the Shake coroutine. Shake records the base
 * position, offsets it each frame and restores it at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PerlinShake : MonoBehaviour
{
    public float duration = 0.5f;
    public float speed = 1.0f;
    public float magnitude = 0.1f;

    public bool test;

    private Vector3 originalCamPos;
    private bool shaking;

    // Use this for initialization
    void Start()
    {
        EventManager.Instance.onPlayerDeath += PlayShake;
    }

    public void PlayShake()
    {
        StopAllCoroutines();
        // Without restoring first, the new shake would record an already offset position as its
        // base.
        if (shaking) Camera.main.transform.position = originalCamPos;
        StartCoroutine("Shake");
    }

    private void Update()
    {
        if (test)
        {
            test = false;
            PlayShake();
        }
    }

    IEnumerator Shake()
    {
        float elapsed = 0.0f;

        originalCamPos = Camera.main.transform.position;
        shaking = true;

        float randomStart = UnityEngine.Random.Range(-1000.0f, 1000.0f);

        while (elapsed < duration)
        {

            elapsed += Time.deltaTime;

            float percentComplete = elapsed / duration;
            // Full strength for the first half, then a linear fade: at 75% complete the damper is
            // 0.5.
            float damper = 1.0f - Mathf.Clamp(2.0f * percentComplete - 1.0f, 0.0f, 1.0f);

            // map noise to [-1, 1]
            float alpha = randomStart + speed * percentComplete;
            float x = Util.Noise.GetNoise(alpha, 0.0, 0.0) * 2.0f - 1.0f;
            float y = Util.Noise.GetNoise(0.0, alpha, 0.0) * 2.0f - 1.0f;

            x *= magnitude * damper;
            y *= magnitude * damper;

            Camera.main.transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);

            yield return null;
        }

        Camera.main.transform.position = originalCamPos;
        shaking = false;
    }
}
