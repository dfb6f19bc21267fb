/*
 * Builds every layer of a normal level at once through the shared LevelLoader, with no streaming.
 * It resets only layerCount and bottomPosition and does not clear old layers; LevelGenerator calls
 * Clear before calling in.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelLoaderPreview : MonoBehaviour
{
	public LevelLoader levelLoader;

	public void LoadLevel(string _level, bool _topToBottom = true)
    {
		LoadLevel(levelLoader.GetLevelDataFromString(_level), _topToBottom);
    }

	/// <summary>
	/// This function loads a level
	/// </summary>
	/// <param name="_level"></param>
	public void LoadLevel(LevelData _leveldata, bool _topToBottom = true)
	{
        levelLoader.layerCount = 0;
		levelLoader.bottomPosition = 0;
		List<int> _levels = _leveldata.layers;
        levelLoader.ChangeDirection(_topToBottom);
		
		// After ChangeDirection(_topToBottom), directionSetter can no longer be positive when
		// _topToBottom is true, so this multiplies by 1.
		levelLoader.directionSetter *= (_topToBottom && levelLoader.directionSetter > 0) ? -1 : 1;

		for (int i = 0; i < _levels.Count; ++i)
		{
			// Layer numbers in the data start at 1 and prefab indices at 0. A stored 1 builds
			// Layers[0], and a stored 4 needs at least four prefabs.
			if(levelLoader.Layers.Count > _levels[i] - 1)
			{
				levelLoader.CreateLayer(_levels[i] - 1);
				levelLoader.layerCount ++;
			}
		}
	}
}
