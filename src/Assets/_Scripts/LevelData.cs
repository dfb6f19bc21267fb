using System.Collections.Generic;
using UnityEngine;

// A level as its file describes it. The files hold 1-based layer numbers; GetNextLevel gives
// the 0-based index of the layer prefab to build.
public class LevelData
{
    public string name;
    public List<int> layers;
    public LayerStruct[] endlessLayers;

    public bool IsEndless
    {
        get { return endlessLayers != null; }
    }

    public LevelData(string _name, List<int> _layers)
    {
        name = _name;
        layers = _layers;
    }

    public LevelData(string _name, LayerStruct[] _endlessLayers)
    {
        name = _name;
        endlessLayers = _endlessLayers;
        // For endless levels too, layers holds every group's numbers in group order, duplicates
        // kept.
        layers = new List<int>();
        foreach (LayerStruct _group in _endlessLayers)
        {
            layers.AddRange(_group.layers);
        }
    }

    /// <summary>
    /// The prefab index of the layer at _layerCount, or -1 when the level has no more layers.
    /// An endless level never ends: its n-th layer is drawn from its n-th group, then from the last group.
    /// </summary>
    public int GetNextLevel(int _layerCount)
    {
        if (!IsEndless)
        {
            // Converts the 1-based file number to a prefab index, e.g. number 3 gives index 2.
            return _layerCount < layers.Count ? layers[_layerCount] - 1 : -1;
        }

        if (endlessLayers.Length == 0)
        {
            return -1;
        }

        // Counts past the last group reuse it, e.g. with 3 groups, layer 7 draws from group 2.
        List<int> _group = endlessLayers[Mathf.Min(_layerCount, endlessLayers.Length - 1)].layers;
        // The int overload of Random.Range excludes its upper bound, so any entry can be drawn.
        return _group.Count == 0 ? -1 : _group[Random.Range(0, _group.Count)] - 1;
    }
}
