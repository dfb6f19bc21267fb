/*
 * Contract for a player's look: activation, death and respawn animations, and a skin made of a
 * sprite, a texture and a color.
 */
using UnityEngine;

public abstract class BaseVisualPlayer : MonoBehaviour
{
	public abstract void ActivateVisualPlayer();
	public abstract void DeactivateVisualPlayer();
	public abstract void PlayDeathAnimation();
	public abstract void ChangeSkin(Sprite _newSkin, Texture _newTexture, Color _newColor);
	public abstract void PlayRespawnAnimation();
}
