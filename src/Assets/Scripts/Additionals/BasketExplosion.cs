/*
 * Listens for rim explosions and plays a particle burst at the given position, using the supplied
 * texture or the default one when none is given.
 */
using UnityEngine;

public class BasketExplosion : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem explodeParticle;
	[SerializeField]
	private ParticleSystemRenderer particleRender;

    [SerializeField]
    private Texture defaultExplosionTex;

	void Start()
	{
		EventManager.Instance.onRimExplode += OnRimExplode;
	}

	void OnRimExplode(Vector3 _explodePos, Texture _tex)
	{
        if(_tex != null)
            particleRender.material.SetTexture("_MainTex", _tex);
        else
            particleRender.material.SetTexture("_MainTex", defaultExplosionTex);

        // Moved before activation so the burst appears at the new spot.
        explodeParticle.transform.position = _explodePos;
        explodeParticle.gameObject.SetActive(true);
		explodeParticle.Play();
	}
}
