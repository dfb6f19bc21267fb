/*
 * Visual layer that forwards each BaseVisualPlayer call to every Ball in the serialized balls
 * list, in list order: activation resets each ball, and death, respawn and skin changes are passed
 * on unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class DefaultVisual : BaseVisualPlayer
{
    [SerializeField]
    protected List<Ball> balls;

    public override void ActivateVisualPlayer ()
    {
        this.gameObject.SetActive (true);
        for (int i = 0; i < balls.Count; i++)
        {
            balls[i].ResetBall ();
        }
    }

    public override void DeactivateVisualPlayer ()
    {
        // Deactivation only hides this object; the balls are not touched.
        this.gameObject.SetActive (false);
    }

    public override void PlayDeathAnimation ()
    {
        for (int i = 0; i < balls.Count; i++) {
            balls[i].PlayDeathAnim ();
        }
    }

    public override void ChangeSkin (Sprite _newSkin, Texture _newTexture, Color _newColor)
    {
        for (int i = 0; i < balls.Count; i++)
        {
            balls[i].ChangeSkin (_newSkin, _newTexture, _newColor);
        }
    }

    public override void PlayRespawnAnimation ()
    {
        for (int i = 0; i < balls.Count; i++)
        {
            balls[i].PlayRespawnAnimation();
        }
    }
}
