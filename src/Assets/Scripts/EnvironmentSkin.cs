/*
 * Holds one skin's environment sprites, flags and animator controllers, which EnvironmentManager
 * reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnvironmentSkin : MonoBehaviour
{
	public Sprite[] WallsSkin;

	public Sprite[] ForegroundSkin;

	public Sprite[] MovableBgSkin;

	public Sprite BackgroundSkin;

	public bool AvailableVigniete;

	public bool WallsInFront = true;

	public Color iPadLeteralColor;

	public RuntimeAnimatorController starController;

	public RuntimeAnimatorController starUIController;

	public List<Sprite> sprites;

	/// <summary>
	/// Linear search by name; returns the first match, or null.
	/// </summary>
	public Sprite GetSprite(string _name)
	{
		foreach (Sprite sprite in sprites)
		{
			if (sprite.name == _name)
			{
				return sprite;
			}
		}
		return null;
	}
}
