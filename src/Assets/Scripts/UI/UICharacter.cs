/*
 * One selectable skin tile. Init sets its sprites and clears the cooldown. A tap blocks purchase
 * for timeToHide seconds, and hiding the character image marks the active skin.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICharacter : MonoBehaviour {

    [SerializeField]
    private Image img;
    [SerializeField]
    private Image bgImg;

    private int timeToHide = 4;
    private float timer;

    public bool availableToBuy {
        get {
            // True once the game clock passes the deadline set by Taped, e.g. tapped at 10 s means
            // available again at 14 s.
            return (Time.time >= timer);
        }
    }
    public PlayerSkins skinId;

    public void Init(PlayerSkins _skinId, Sprite _charSprite , Sprite _bgSprite = null) {
        timer = 0;

        skinId = _skinId;
        img.sprite = _charSprite;

        if (_bgSprite != null) {
            bgImg.sprite = _bgSprite;
        } else {
            // Without a background sprite the background image is made fully transparent.
            bgImg.color = new Color(1, 1, 1, 0);
        }
    }

    public void ActivateSkin() {
        img.gameObject.SetActive(false);
    }

    public void DeactivateSkin() {
        img.gameObject.SetActive(true);
    }

    public void Taped() {
        timer = Time.time + timeToHide;
    }
}
