/*
 * Counts deaths on the same non-endless level and offers a level skip once that count reaches
 * gamesToDisplay. Init subscribes OnPlayerAction to player death only once. Tapping plays a sound,
 * clears the count and disables the button for four seconds. OnVideoCompleted unlocks the current
 * level on success and runs the base button action either way.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GOSkipLevelLabel : GameOverLabel
{
    public int gamesToDisplay = 3;


    private int numberOfPlays;
    private string currentLevel = string.Empty;

    [SerializeField]
    private Button btnRef;

    public override void Init()
    {
        if (!init)
        {
            numberOfPlays = 0;
            EventManager.Instance.onPlayerDeath += OnPlayerAction;
            init = true;
        }
    }

    public override void Activate()
    {
        // Unlike the other overrides here, this one keeps the base Activate behaviour and
        // re-enables the button after it.
        base.Activate();
        btnRef.interactable = true;
    }

    private void OnPlayerAction()
    {
        // Deaths on endless levels leave both the count and the remembered level untouched.
        if (!GameManager.Instance.currentLevel.isendless)
        {
            if (GameManager.Instance.currentLevel.level == currentLevel)
            {
                numberOfPlays++;
            }
            else // resetting mecanism
            {
                // The count restarts at 1 because the death just recorded is the first on the new
                // level. For example, three deaths on level A followed by one on level B gives a
                // count of 1.
                numberOfPlays = 1;
                currentLevel = GameManager.Instance.currentLevel.level;
            }
        }        
    }

    public override bool IsAvailable()
    {
        return numberOfPlays >= gamesToDisplay;
    }

    public override void OnButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        numberOfPlays = 0;
        StartCoroutine("DisableButton");
    }

    private void OnVideoCompleted(bool _success)
    {
        if (_success)
        {
            GameManager.Instance.currentLevel.OnUnlock();
        }
        // The base button action runs whether or not the video succeeded; only the unlock depends
        // on success.
        base.OnButton();
    }

    private IEnumerator DisableButton()
    {
        btnRef.interactable = false;
        yield return new WaitForSeconds(4f);
        btnRef.interactable = true;
    }

    public override void Reset()
    {
        numberOfPlays = 0;
    }
}
