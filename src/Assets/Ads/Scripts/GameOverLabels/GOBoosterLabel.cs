/// <summary>
/// Game-over label that adds no behavior of its own to GameOverLabel.
/// </summary>
public class GOBoosterLabel : GameOverLabel
{
}
