// The ball visuals. PlayerManager's playerVisuals list holds one visual prefab per member, in this order.
public enum PlayerVisuals
{
    OneBall,
    DoublePair
}
