/*
 * Serializable data for one selectable skin: ball sprites, death and explosion textures,
 * environment, store id, ordering and colours, some of which PlayerManager patches per mode.
 */
using UnityEngine;

[System.Serializable]
public class PlayerSkin {
    public string name;
    public Sprite ballSkin;
    public Sprite ballBackground;
    public Texture dieParticleTexture;
    public Texture rimExplosionTexture;
    public Texture blueExplosionTexture;
    public EnvironmentSkin environment;
    public PlayerSkins skinId;
    public string storeId;
    public int OrderID;
    public Color trailColor;
    public Color currentSkinBgColor;
    public Color currentGradientColor;
}
