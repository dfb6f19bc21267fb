using UnityEngine;

// One layer of a level: its baskets, obstacles, walls and other elements are its children.
public class LayerPrefab : MonoBehaviour
{
    public float LayerSize = 10f;

    public void Init(EnvironmentSkin _skin, int _index)
    {
        // Names are 1-based, so index 0 gives "Layer1".
        name = "Layer" + (_index + 1);

        if (_skin == null)
        {
            return;
        }

        foreach (SpriteRenderer _renderer in GetComponentsInChildren<SpriteRenderer>(true))
        {
            // Inactive children are included. A sprite is replaced only when the skin returns one
            // for its name; otherwise it stays.
            Sprite _sprite = _renderer.sprite == null ? null : _skin.GetSprite(_renderer.sprite.name);
            if (_sprite != null)
            {
                _renderer.sprite = _sprite;
            }
        }
    }
}
