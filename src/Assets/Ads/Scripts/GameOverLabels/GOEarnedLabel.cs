/*
 * Game-over label that shows a passed-in earned-coins string as text.
 */
using UnityEngine;
using UnityEngine.UI;

public class GOEarnedLabel : GameOverLabel
{
    [SerializeField]
    private Text uiScore;

    public void Init(string _coinsEarned)
    {
        this.uiScore.text = _coinsEarned;
    }
}
