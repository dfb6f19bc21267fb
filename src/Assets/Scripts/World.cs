/// <summary>
/// None, at 0, is the value of any World field that was never set.
/// </summary>
public enum World
{
    None,
    Normal,
    Reverse
}
