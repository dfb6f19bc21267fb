// Every game mode's player. PlayerManager's playerTypes list holds one player prefab per member, in this order.
public enum PlayerType
{
    Default01,
    Default02,
    Default03,
    LimitPlayer,
    ThreePointLimit,
    TimePlayer,
    WallToWall,
    HoldPlayer,
    FlappyPlayer,
    Egyptian,
    DoublePairs,
    ReversePlayer,
    SpinAround,
    FreeFall,
    EvadeOrJump,
    FlippyBird,
    AUTOSCROLLER
}
