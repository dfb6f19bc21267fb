/*
 * Copies the first found SpriteRenderer's color into a public field at start.
 */
using UnityEngine;

public class MoovingBg : MonoBehaviour
{
    public Color currentColor;
    void Start()
    {
        currentColor = GetComponentInChildren<SpriteRenderer>().color;
    }


}
