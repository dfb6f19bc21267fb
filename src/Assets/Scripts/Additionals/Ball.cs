/*
 * Ball visual that hides the sprite and plays a particle burst on death, restores the sprite on
 * reset or respawn, and reskins the sprite, the burst texture and the trail.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
	[SerializeField]
	private GameObject ball;
	[SerializeField]
	private SpriteRenderer ballRenderer;
	[SerializeField]
	private ParticleSystem dieFx;
    [SerializeField]
    private ParticleSystemRenderer dieFxRenderer;

    [SerializeField]
    private Animation anim;

    [SerializeField]
    private TrailRenderer trail;

    public void PlayDeathAnim()
    {
        ball.SetActive(false);

        dieFx.gameObject.SetActive(true);
        // false plays only this particle system, not its children.
        dieFx.Play(false);
    }

    public void ResetBall()
    {
        ball.SetActive(true);

        dieFx.gameObject.SetActive(false);
    }

    public void ChangeSkin(Sprite _newSprite, Texture _texture, Color _ballColor)
    {
        ballRenderer.sprite = _newSprite;
        dieFxRenderer.material.SetTexture("_MainTex", _texture);

        // A fully transparent color hides the trail; any other color sets both ends of it.
        if (_ballColor.a == 0)
        {
            trail.gameObject.SetActive(false);
        }
        else
        {
            trail.gameObject.SetActive(true);
            trail.startColor = _ballColor;
            trail.endColor = _ballColor;
        }
    }

    public void PlayRespawnAnimation()
    {
        if(anim != null)
		  anim.Play("RespawnBall");
        ball.SetActive(true);
    }
}
