using System;
using System.Collections.Generic;
using UnityEngine;

// LevelSearch's result for one layer: the level files and the endless files that use it.
[Serializable]
public class LayerFound
{
    public string layer;
    public List<string> levels = new List<string>();
    public List<string> endless = new List<string>();

    public LayerFound(string _layer)
    {
        layer = _layer;
    }

    public void AddToLevels(TextAsset _file)
    {
        // Only the asset name is stored, and adding the same file twice lists it twice.
        levels.Add(_file.name);
    }

    public void AddToEndless(TextAsset _file)
    {
        endless.Add(_file.name);
    }
}
