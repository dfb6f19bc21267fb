/*
 * Loads, edits, saves and previews level files kept under Resources/Levels. GetLevelDataFromString
 * parses a file into one of two editable forms: a flat list of layer numbers in layersInstantiated
 * for normal levels, or an array of LayerStruct groups in endlessList for endless levels. Loading
 * one form empties the other. Save and SaveEndless turn those fields back into JSON and write it
 * into the project's Assets folder. Generate and the GenerateWithCurrentList methods first destroy
 * every object tagged "layer", then hand a LevelData to LevelLoaderPreview to rebuild the scene.
 */
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;

public class LevelGenerator : MonoBehaviour
{
	[Header("References")]
	public List<int> layersInstantiated = new List<int>();
    /// <summary>
    /// Endless layer groups being edited. The save and preview methods read Length without a null
    /// check.
    /// </summary>
    [SerializeField] public LayerStruct[] endlessList;
	public LevelLoaderPreview levelLoader;

	[Header("Variables")]
	public bool topToBottom = true;

	/// <summary>
	/// Clearing first keeps the new preview from stacking on the old one. The parse also replaces
	/// layersInstantiated or endlessList with the file's contents.
	/// </summary>
	public void Generate(string _level)
	{
		Clear();

		LevelData level = GetLevelDataFromString(_level);

		levelLoader.LoadLevel(level, topToBottom);
    }

	/// <summary>
	/// Saves the level.
	/// </summary>
	/// <param name="_level"></param>
	public void Save(string _level)
	{
		// An empty or null list is refused and only logged, so no file is written with zero
		// layers.
		if (layersInstantiated != null && layersInstantiated.Count > 0)
		{
			// The path is Application.dataPath + "/Resources/Levels/" + name + ".txt", which
			// Resources.Load reads back as "Levels/" + name. WriteAllText replaces any file
			// already there.
			File.WriteAllText(Application.dataPath + "/Resources/Levels/" + _level + ".txt", GetJsonStringForNormalLevel(_level, layersInstantiated));
			Debug.Log("The level has been saved successfully");
		}
		else
		{
			Debug.LogError("The layer list is empty");
		}
	}

	/// <summary>
	/// Saves the endless level.
	/// </summary>
	/// <param name="_level"></param>
	public void SaveEndless(string _level)
	{
        if (endlessList.Length > 0)
        {
            File.WriteAllText(Application.dataPath + "/Resources/Levels/" + _level + ".txt", GetJsonStringForEndlessLevel(_level, endlessList));
            Debug.Log("The level has been saved successfully");
        }
        else
        {
            Debug.LogError("The layer list is empty");
        }
    }

	/// <summary>
	/// Generates the level from the list
	/// </summary>
	public void GenerateWithCurrentList()
	{
		if (layersInstantiated != null && layersInstantiated.Count > 0)
		{
			Clear();
			// Builds the LevelData from the in-memory list, so changes made in the inspector can
			// be previewed without saving.
			levelLoader.LoadLevel(new LevelData("SomeName", layersInstantiated), topToBottom);
		}
	}

    public void GenerateEndlessWithCurrentList()
    {
        if (endlessList.Length > 0)
        {
            Clear();
            levelLoader.LoadLevel(new LevelData("SomeName", endlessList), topToBottom);
        }
    }

    public void Refresh()
    {
        GameObject[] _layers = GameObject.FindGameObjectsWithTag("layer");
        foreach (GameObject _item in _layers)
        {
            Debug.Log(_item.name);
        }
    }

    public void Clear()
	{
		// DestroyImmediate removes the objects at once rather than at the end of the frame, so the
		// preview rebuilt right after does not meet the old layers.
		GameObject[] _layers = GameObject.FindGameObjectsWithTag("layer");
        foreach (GameObject _item in _layers)
        {
            DestroyImmediate(_item);
        }
	}

	/// <summary>
	/// A list [3, 5] named "a" gives {"Name":"a","Endless":false,"Layers":[3,5]}.
	/// </summary>
	public string GetJsonStringForNormalLevel(string _name, List<int> _levels)
	{
		JSONObject level = new JSONObject();
        level.Add("Name", _name);
        level.Add("Endless", false);
		JSONArray jarr = new JSONArray();

		foreach (int _level in _levels)
		{
			jarr.Add(_level);
		}

		level.Add("Layers", jarr);

		return level.ToString();
	}

	/// <summary>
	/// Each group becomes an array keyed by its index as a string. Two groups [1,2] and [4] give
	/// "Layers":{"0":[1,2],"1":[4]}. The reader takes these entries in enumeration order and
	/// ignores the keys.
	/// </summary>
	public string GetJsonStringForEndlessLevel(string _name, LayerStruct[] _levels)
	{
		JSONObject _level = new JSONObject();

        _level.Add("Name", _name);
        _level.Add("Endless", true);
        JSONObject _layers = new JSONObject();

		for (int i = 0; i < _levels.Length; ++i)
		{
			JSONArray _layer = new JSONArray();
			foreach(int _layerNr in _levels[i].layers)
			{
				_layer.Add(_layerNr);
			}
			_layers.Add(i.ToString(), _layer);
		}

		_level.Add("Layers", _layers);

		return _level.ToString();
	}

    /// <summary>
    /// This functions converts a level in string to a json and then transforms it to a level data
    /// </summary>
    /// <param name="_level">the name of the level without extension</param>
    /// <returns></returns>
    public LevelData GetLevelDataFromString(string _level)
    {
        TextAsset fileToRead;
        try
        {
            fileToRead = Resources.Load<TextAsset>("Levels/" + _level);
        }
        catch
        {
            Debug.LogError("The level " + _level + " couldn't be loaded");
            return null;
        }

        JSONObject json = new JSONObject();

        try
        {
            // If the asset was not found, fileToRead is null and reading .text throws. The
            // exception is caught, but json keeps the empty object made above, so the method goes
            // on and returns a normal level with no layers. Only text that parses to something
            // other than an object reaches the null branch below.
            json = JSON.Parse(fileToRead.text) as JSONObject;
        }
        catch
        {
            Debug.LogError("The level is inexistent or the json is incorrect");
        }

        if (json == null)
        {
            Debug.LogError("The level input is wrong!");
            return null;
        }

        // A missing "Endless" key reads as false, so such a file is treated as a normal level.
        if (json["Endless"].AsBool == false)
        {
            // Emptying endlessList keeps SaveEndless and GenerateEndlessWithCurrentList from
            // working on groups left over from an earlier endless file.
            endlessList = new LayerStruct[0];
            List<int> _layers = new List<int>();

            for (int i = 0; i < json["Layers"].Count; ++i)
            {
                // The JSONNode is converted implicitly to int, so a non-numeric entry becomes a
                // number rather than an error.
                _layers.Add(json["Layers"][i]);
            }

            layersInstantiated = _layers;
            return new LevelData(json["Name"], _layers);
        }
        else
        {
            // Clears the existing list instance in place rather than replacing it.
            layersInstantiated.Clear();
            List<LayerStruct> _layers = new List<LayerStruct>();

            // Each key/value entry becomes one LayerStruct. The value array is copied element by
            // element into a fresh list.
            foreach (KeyValuePair<string, JSONNode> _item in json["Layers"] as JSONObject)
            {
                LayerStruct _group = new LayerStruct();
                _group.layers = new List<int>();
                for (int i = 0; i < _item.Value.Count; ++i)
                {
                    _group.layers.Add(_item.Value[i]);
                }

                _layers.Add(_group);
            }

            endlessList = _layers.ToArray();
            return new LevelData(json["Name"], endlessList);
        }
    }
}
