/*
 * Moves this object by a fraction of its target's displacement since Init, each LateUpdate.
 */
using UnityEngine;

public class PercentageMovement : InGameEnvironmentBase
{
    public float percentage;
    public Transform target;
    Vector3 delay;
    Vector3 startPosition;

    void LateUpdate () {
        // Equals start + percentage × target's displacement, so 0.5 and a 10-unit target move give
        // 5.
        transform.position = (target.position - delay - startPosition) * percentage + startPosition; 
	}

    public override void Init(Sprite _sprite, int _layerId = 2)
    {
        base.Init(_sprite,2);
        startPosition = transform.position; 
        delay = target.position - startPosition;
    }
}
