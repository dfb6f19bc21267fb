/*
 * Editor search that reports which level files use given layers. SearchInFiles splits
 * layersToSearch on commas and makes one LayerFound per number. For each number it loads every
 * file named in levelFiles and endlessFiles from Resources/Levels and records each file whose
 * layers contain that number. GetLayers flattens a file into a single list, whether it is normal
 * or endless.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class LevelSearch : MonoBehaviour
{
    /// <summary>
    /// Comma-separated layer numbers, for example "3,12". Each piece must parse as an int, or
    /// int.Parse throws and the search stops.
    /// </summary>
    [SerializeField] string layersToSearch;

    [SerializeField] List<LayerFound> outFiles = new List<LayerFound>();
    [SerializeField] List<string> levelFiles;
    [SerializeField] List<string> endlessFiles;

    public void SearchInFiles()
    {
        outFiles.Clear();
        string[] layers = layersToSearch.Split(',');

        for (int j = 0; j < layers.Length; ++j)
        {
            LayerFound _layerFound = new LayerFound(layers[j]);
            int layer = int.Parse(layers[j]);

            for (int i = 0; i < levelFiles.Count; ++i)
            {
                TextAsset file;
                List<int> _layers = GetLayers(levelFiles[i], out file);
                // A null list from a failed load skips that file.
                for (int k = 0; _layers != null && k < _layers.Count; ++k)
                {
                    if (layer == _layers[k])
                    {
                        _layerFound.AddToLevels(file);
                        // The break records a file once, even when the layer appears in it several
                        // times.
                        break;
                    }
                }
            }

            for (int i = 0; i < endlessFiles.Count; ++i)
            {
                TextAsset file;
                // GetLayers decides how to read the file from its own "Endless" flag. Which list
                // names the file only decides whether it goes to AddToEndless or AddToLevels.
                List<int> _layers = GetLayers(endlessFiles[i], out file);
                for (int k = 0; _layers != null && k < _layers.Count; ++k)
                {
                    if (layer == _layers[k])
                    {
                        _layerFound.AddToEndless(file);
                        break;
                    }
                }
            }

            outFiles.Add(_layerFound);
        }

    }

    /// <summary>
    /// Returns null when the JSON is missing or not an object. When the asset itself is missing,
    /// reading .text throws, and that is caught too. Endless files have every group appended in
    /// turn, so {"0":[1,2],"1":[4]} gives [1,2,4].
    /// </summary>
    List<int> GetLayers(string _level, out TextAsset _file)
    {
        _file = null;
        List<int> _layers = new List<int>();
        try
        {
            _file = Resources.Load<TextAsset>("Levels/" + _level);
        }
        catch
        {
            Debug.LogError("The level " + _level + " couldn't be loaded");
            return null;
        }

        JSONObject json = null;

        try
        {
            json = JSON.Parse(_file.text) as JSONObject;
        }
        catch
        {
            Debug.LogError("The level is inexistent or the json is incorrect " + _level);
        }

        if (json == null)
        {
            Debug.LogError("The level input is wrong!");
            return null;
        }

        if (json["Endless"].AsBool == true)
        {
            foreach (KeyValuePair<string, JSONNode> item in json["Layers"] as JSONObject)
            {
                JSONArray layers = item.Value as JSONArray;
                for (int i = 0; i < layers.Count; ++i)
                {
                    _layers.Add(layers[i].AsInt);
                }
            }
        }
        else
        {
            JSONArray layers = json["Layers"] as JSONArray;
            for (int i = 0; i < layers.Count; ++i)
            {
                _layers.Add(layers[i].AsInt);
            }
        }

        return _layers;
    }

    public void ClearFiles()
    {
        outFiles.Clear();
    }
}
