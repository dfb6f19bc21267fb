/*
 * Exposes a public method that plays the assigned legacy Animation component.
 */
using UnityEngine;

public class PlayAnimation : MonoBehaviour
{
    public Animation triggerAnimation;

    public void TriggerAnimation()
    {
        triggerAnimation.Play();
    }
}
