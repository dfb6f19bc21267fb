/*
 * Shows how many coins remain until the next character. Activate only activates the object,
 * replacing the base behaviour. Init(int) is a separate overload that writes the given number into
 * the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class GOUntilNextLabel : GameOverLabel
{
    public int deathsToDisplay = 3;

    [SerializeField]
    private Text uiScore;

    [HideInInspector]
    public int deathCounter;

    public override void Activate()
    {
        gameObject.SetActive(true);
    }

    public void Init(int _coinsToNextCharacter)
    {
        uiScore.text = _coinsToNextCharacter.ToString();
    }
}
