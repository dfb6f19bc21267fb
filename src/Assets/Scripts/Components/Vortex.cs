/*
 * Destroys any object tagged obstacle that collides with this object's 2D collider.
 */
using UnityEngine;

public class Vortex : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "obstacle")
        {
            Destroy(collision.gameObject);
        }
    }
}
