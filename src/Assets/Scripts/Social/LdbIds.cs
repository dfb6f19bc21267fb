/// <summary>
/// Four ids whose int values run from 0 to 3 in declared order.
/// </summary>
public enum LdbIds
{
    Main,
    LongShot,
    WallToWall,
    TimeLimit
}
