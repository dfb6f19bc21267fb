/*
 * Assigns a sprite and sorting order to a serialized renderer; the sort order defaults to 2, and
 * Init is virtual so subclasses can add to it.
 */
using UnityEngine;

public class InGameEnvironmentBase : MonoBehaviour {        
     [SerializeField]
    protected SpriteRenderer spriteRenderer;

    public virtual void Init(Sprite _sprite, int _sortId = 2)
    {
        spriteRenderer.sprite = _sprite;
        spriteRenderer.sortingOrder = _sortId;
    }
}
