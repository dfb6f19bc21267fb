public class GOBoosterLabel : GameOverLabel
{
}
