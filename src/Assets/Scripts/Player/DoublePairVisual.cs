/*
 * Adds two serialized transforms that Rotate spins about Z by each speed in degrees per second,
 * scaled by Time.deltaTime.
 */
using UnityEngine;

public class DoublePairVisual : DefaultVisual
{
    [SerializeField]
    private Transform leftTr;
    [SerializeField]
    private Transform rightRt;

    public void Rotate(float _leftSpeed, float _rightSpeed)
    {
        leftTr.Rotate(0f, 0f, _leftSpeed * Time.deltaTime);
        rightRt.Rotate(0f, 0f, _rightSpeed * Time.deltaTime);
    }
}
