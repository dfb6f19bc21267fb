/*
 * Forwards collisions from colliders tagged ball to the basket's rim-touch handler.
 */
using UnityEngine;

public class RimScript : MonoBehaviour {
    [SerializeField]
    private BasketScript baset;

    
    private void OnCollisionEnter2D(Collision2D _other) {
        if (_other.collider.tag == "ball") {
            baset.OnRimTouch(_other.gameObject);
        }
    }
}
