/*
 * Streams level layers along the y axis at runtime. LoadLevel resets the counters, destroys old
 * layers, sets the build direction and creates the first StaringLayersNr layers. After that, each
 * Update adds one layer whenever the target comes within distanceFromCharacterBottom of
 * bottomPosition, and can remove the oldest layer once the target is far enough past the second
 * one. CreateLayer stacks prefabs edge to edge, with directionSetter giving the sign of the step.
 * LevelData.GetNextLevel supplies the prefab index for each step and returns -1 when there is
 * none. The target and skin arrive through EventManager events subscribed in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using UnityEngine.SceneManagement;

public class LevelLoader : MonoBehaviour {
    public int distanceFromCharacterBottom = 10;
    public int distanceFromCharacterTop = 10;
    public bool deleteBehindPlayer = true;
    /// <summary>
    /// Its sign is the build direction: negative builds downward, positive upward. ChangeDirection
    /// only flips the sign, so the magnitude is kept and scales every offset in CreateLayer.
    /// </summary>
    public float directionSetter = 1;
    public int StaringLayersNr = 3;
    /// <summary>
    /// Layers in creation order: index 0 is the oldest, the last is the newest.
    /// </summary>
    public List<LayerPrefab> instantiatedObjects = new List<LayerPrefab>();
    public List<LayerPrefab> Layers;
    /// <summary>
    /// Position in the level sequence passed to GetNextLevel. It is advanced only when a layer is
    /// actually created.
    /// </summary>
    public int layerCount = 0;
    public Transform target;
    public LevelData currentLevel;
    /// <summary>
    /// Y of the far edge of the newest layer; the next layer is placed against it.
    /// </summary>
    public float bottomPosition;
    public float topPosition;
    public EnvironmentSkin currentSkin;
	public Transform parent;


    /// <summary>
    /// Sets parent to this transform as the default. A later string LoadLevel call may replace it.
    /// </summary>
    void Awake()
    {
		parent = transform;
        EventManager.Instance.onChangeCharacter += OnChangeCharacter;
        EventManager.Instance.onChangeSkin += OnChangeSkin;
    }

    void OnChangeSkin(PlayerSkin _skin)
    {
        currentSkin = _skin.environment;
    }

    void OnChangeCharacter(Transform _target)
	{
		target = _target;
	}

	void Update()
	{
		CheckLayersToInstantiate();
	}

	public void LoadLevel(string _level, bool _topToBottom = true, int _fromLevel = 0, bool _deleteBehindPlayer = true, Transform _parent = null)
	{
		// The parent is stored here only. The LevelData overload leaves it as it is, so it
		// persists for every layer created later, including those from Update.
		parent = (_parent == null) ? transform : _parent;
		LoadLevel(GetLevelDataFromString(_level), _topToBottom,_fromLevel,_deleteBehindPlayer);
	}

    /// <summary>
    /// This function loads a level
    /// </summary>
    /// <param name="_level"></param>
    public void LoadLevel(LevelData _level, bool _topToBottom = true, int _from_level = 0, bool _deleteBehindPlayer = true)
    {
        // State is reset before the null check, so even a null level leaves the counters at zero.
        deleteBehindPlayer = _deleteBehindPlayer;
        layerCount = _from_level;
        bottomPosition = 0;
        topPosition = 0;
        currentLevel = _level;

        if (currentLevel == null)
        {
            Debug.LogError("The current level is null");
            return;
        }

        Clear();

        ChangeDirection(_topToBottom);

        // Each index of -1 is skipped without advancing layerCount, so a short level gives fewer
        // layers. With StaringLayersNr 3 and a two-layer level, two layers are created and
        // layerCount ends at 2.
        for (int i = 0; i < StaringLayersNr; ++i)
        {
            int nextLevel = currentLevel.GetNextLevel(layerCount);
            if (nextLevel > -1)
            {
                CreateLayer(nextLevel);
                layerCount++;
            }
        }
    }

	void CheckLayersToInstantiate()
	{

		if (currentLevel != null && target != null && instantiatedObjects.Count > 0)
		{
			// Mathf.Abs makes the distance test work for both directions. Nothing happens until at
			// least one layer exists.
			if (Mathf.Abs(target.position.y - bottomPosition) < distanceFromCharacterBottom)
			{

                //delete the layers on top
                if (deleteBehindPlayer == true && instantiatedObjects.Count > 1 && (target.transform.position.y - instantiatedObjects[1].transform.position.y)*directionSetter > distanceFromCharacterTop)
                {
                    Destroy(instantiatedObjects[0].gameObject);
                    instantiatedObjects.RemoveAt(0);
                    if (instantiatedObjects.Count > 1)
                        topPosition = instantiatedObjects[1].transform.position.y;
                }

                // At most one new layer per frame, so a fast target can catch up with
                // bottomPosition over several frames.
                int nextIndex = currentLevel.GetNextLevel(layerCount);
                if (nextIndex > -1)
                {
                    CreateLayer(nextIndex);
                    layerCount++;
                } 
            }
			

		}
	}

    //take the level and instantiate it
    public void CreateLayer(int _nextIndex)
    {
        // Only indices past the end of Layers are rejected here.
        if (Layers.Count <= _nextIndex)
        {
            Debug.Log("Returning, there is a wrong index" + _nextIndex);
            return;
        }

        // Example with directionSetter -1, bottomPosition 0 and a layer of size 10: the centre is
        // at -5 and bottomPosition becomes -10. A following layer of size 6 is centred at -13, and
        // bottomPosition becomes -16.
        float nextYPosition = directionSetter * Layers[_nextIndex].LayerSize / 2 + bottomPosition;
         LayerPrefab layer = Instantiate(Layers[_nextIndex], new Vector3(0, nextYPosition, 0), Quaternion.identity, parent);
         layer.Init(currentSkin, _nextIndex);
         bottomPosition = nextYPosition + layer.LayerSize/2*directionSetter;
         instantiatedObjects.Add(layer);
    }

    /// <summary>
    /// Deletes the layers
    /// </summary>
    public void Clear()
    {
        // Every object tagged "layer" is removed, not only those in instantiatedObjects. Destroy
        // takes effect at the end of the frame, but the list is emptied now, so Update stops
        // touching those layers at once.
        GameObject[] _layers = GameObject.FindGameObjectsWithTag("layer");
        foreach (GameObject _item in _layers)
        {
            Destroy(_item);
        }
        instantiatedObjects.Clear();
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
            // Resources.Load returns null for a missing file. Reading .text below then throws, the
            // exception is caught, json stays null, and the method returns null.
            fileToRead = Resources.Load<TextAsset>("Levels/" + _level);
        }
        catch
        {
            Debug.LogError("The level " + _level + " couldn't be loaded");
            return null;
        }

        JSONObject json = null;

        try
        {
            json = JSON.Parse(fileToRead.text) as JSONObject;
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

        // A missing "Endless" key reads as false. Normal files give a List<int>; endless files
        // give one LayerStruct per entry of the "Layers" object, in enumeration order.
        if (json["Endless"].AsBool == false)
        {
            List<int> _layers = new List<int>();

            for (int i = 0; i < json["Layers"].Count; ++i)
            {
                _layers.Add(json["Layers"][i]);
            }

            return new LevelData(json["Name"], _layers);
        }
        else
        {
            List<LayerStruct> _layers = new List<LayerStruct>();

            foreach(KeyValuePair<string,JSONNode> _item in json["Layers"] as JSONObject)
            {
                LayerStruct _group = new LayerStruct();
                _group.layers = new List<int>();
                for (int i = 0; i < _item.Value.Count; ++i)
                {
                    _group.layers.Add(_item.Value[i]);
                }

                _layers.Add(_group);
            }

            return new LevelData(json["Name"], _layers.ToArray());
        }
    }

    /// <summary>
    /// this function will set the direction based on parameter
    /// </summary>
    /// <param name="_bottom"></param>
    public void ChangeDirection(bool _bottom = true)
    {
        // true makes directionSetter negative (downward) and false makes it positive. It is
        // flipped only when the sign is wrong, so repeated calls change nothing. A value of 0 is
        // never changed.
        if (_bottom == true)
        {
            if (directionSetter > 0)
                directionSetter *= -1;
        }
        else
        {
            if (directionSetter < 0)
                directionSetter *= -1;
        }
    }

    public LayerPrefab GetNextLayerByThePlayer()
    {
        // Scans from the oldest layer and returns the layer just before the first one whose centre
        // is below the target. In a top-to-bottom level, where the list runs downward, that is the
        // layer the target is at or has just passed. Returns null when no layer is below the
        // target or only the first one is.
        for (int i = 0; i < instantiatedObjects.Count; ++i)
        {
            if (instantiatedObjects[i].transform.position.y < target.transform.position.y && (i - 1) >= 0)
            {
                return instantiatedObjects[i -1];
            }
        }

        return null;
    }

}
