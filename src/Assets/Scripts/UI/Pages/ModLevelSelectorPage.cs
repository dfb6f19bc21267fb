/*
 * Builds the level buttons for the mode chosen in ModData from GameManager's current page
 * parameters. Show resets the list offset, then rebuilds the list only when the parameters differ
 * from those used last time. When no parameters are set, it returns to the main page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ModLevelSelectorPage : AbstractMenuPage {

    


    [SerializeField]
    LevelSelectorMode uiLevelPrefab;
    [SerializeField]
    RectTransform levelsContainer;
    

    List<LevelSelectorMode> instantiatedObject = new List<LevelSelectorMode>();
    LevelParameters currentLevel;
    

    void Init(string[] _levels, LevelInformation _info, PlayerVisuals _playerVisual, PlayerType _playerType, World _world)
    {
        Clear();
        // Levels are numbered from 1, matching the saved unlock and finished values.
        int levelIndex = 1;
        for (int i = 0; i < _levels.Length; i++)
        {
            string level = _levels[i];
            LevelSelectorMode newLevelButton = Instantiate(uiLevelPrefab);
            newLevelButton.transform.SetParent(levelsContainer, false);
            // For example, currentUnlockedLevel 3 unlocks levels 1–3 and locks level 4 onward.
            bool locked = _info.currentUnlockedLevel < levelIndex;
            newLevelButton.Init(locked, _info.finishedLevels.Contains(levelIndex), levelIndex, level, _playerVisual,_playerType,_world,_info.topToBottom);
            // Each button receives the button that follows it, chaining every level to the next.
            if (instantiatedObject.Count > 0)
                instantiatedObject[instantiatedObject.Count - 1].SetLockLevel(newLevelButton);
            instantiatedObject.Add(newLevelButton);
            levelIndex++;
        }

    }

    /// <summary>
    /// Destroys the old buttons first, so a rebuild never duplicates them.
    /// </summary>
    void Clear()
    {
        foreach (LevelSelectorMode level in instantiatedObject)
        {
            Destroy(level.gameObject);
        }
        instantiatedObject.Clear();
    }

    public override void Show()
    {
        base.Show();

        // Resets the container's vertical offset on every show.
        levelsContainer.anchoredPosition = new Vector2(levelsContainer.anchoredPosition.x, 0);

        if (GameManager.Instance.currentPageLevel != null)
        {
            container.SetActive(true);
            if (currentLevel != GameManager.Instance.currentPageLevel)
            {
                currentLevel = GameManager.Instance.currentPageLevel;
                Init(currentLevel.levels,currentLevel.levelInfo,currentLevel.playerVisual,currentLevel.playerType,currentLevel.world);
            }
        } else
        {
            UIManager.Instance.ChangePage((int)MenuPages.MAIN_PAGE);
        }
            

    }
    public void OnHomePage()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        UIManager.Instance.BackPage();
    }
}
