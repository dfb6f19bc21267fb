/*
 * Moves the camera only along y, and only while a target is set and active in the hierarchy, so
 * that the target's y stays between the two border objects' y values; AttachTarget and
 * DetachTarget both jump the camera to a given start position.
 */
using UnityEngine;

// Keeps the followed ball between the two borders (children of the camera) by moving the camera vertically.
public class CameraFollow2D : MonoBehaviour
{
    public GameObject lowwerBorder;
    public GameObject upperBorder;
    [SerializeField]
    private GameObject blur;

    private Rigidbody2D target;

    public void AttachTarget(Rigidbody2D _target, Vector3 _startPosition)
    {
        target = _target;
        transform.position = _startPosition;
    }

    public void DetachTarget(Vector3 _startPosition)
    {
        target = null;
        transform.position = _startPosition;
    }

    public void StartBlur()
    {
        blur.SetActive(true);
    }

    public void StopBlur()
    {
        blur.SetActive(false);
    }

    private void LateUpdate()
    {
        if (target == null || !target.gameObject.activeInHierarchy)
        {
            return;
        }

        float _y = target.transform.position.y;
        float _lower = lowwerBorder.transform.position.y;
        float _upper = upperBorder.transform.position.y;

        // The camera shifts by exactly the overshoot: with the target at y 5 and the upper border
        // at 4, the camera rises by 1.
        if (_y < _lower)
        {
            transform.position += Vector3.up * (_y - _lower);
        }
        else if (_y > _upper)
        {
            transform.position += Vector3.up * (_y - _upper);
        }
    }
}
