/*
 * Button for one standard level. It highlights itself when it is the saved unlocked level, and
 * OnPlay requests an ad and then starts the level with a LevelInfo whose mode flag is false.
 * Finishing shows the done mark and records the level, and Unlock raises CurrentUnlockedLevel only
 * upward.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectorStandard : LevelSelectorBase
{
    public override void Init(bool _locked, int _id, bool _done)
    {
        base.Init(_locked, _id, _done);
        this.SetUnlockableTexture(GameManager.Instance.userData.CurrentUnlockedLevel == id);
    }

    public override void OnPlay()
    {
        UIData._Instance.ShowAd("show");

        GameManager.Instance.audioManager.PlayButtonSound();
        LevelInfo _levelInfo = new LevelInfo(this.world, this.playerType, this.PlayerVisual, this.level, false, false, false, this.id, continueThreshold, 0, this.topToBottom, this.OnLevelFinish, this.OnLevelLose, this.OnContinue, this.OnUnlockAction);

        EventManager.Instance.SendOnStartGameEvent(_levelInfo, false);

        UIManager.Instance.ChangePage((int)MenuPages.GAMEPLAY);

        GameManager.Instance.playerManager.currentPlayer.OnTap();
    }

    public override void OnLevelFinish()
    {
        base.OnLevelFinish();
        this.uiLevelDoneGO.SetActive(true);
        GameManager.Instance.userData.AddLevelFinished(id);

        // Finishing level 7 or level 19 opens the rating popup, but only if the user has not
        // reviewed yet.
        if(id == 7 || id == 19)
            if (!GameManager.Instance.userData.Reviewed)
                UIManager.Instance.OpenRatePopup();
    }

    public override void OnContinue()
    {
        // If no next level is linked, Continue goes to the credits page. Otherwise it returns to
        // the level selector.
        if (this.unlockLevel == null)
        {
            UIManager.Instance.ChangePage((int)MenuPages.CREDIT);
        }
        else
        {
            UIManager.Instance.ChangePage((int)MenuPages.LEVEL_SELECTOR);
        }
    }

    public override void Unlock()
	{
		base.Unlock();

		// Example: unlocking id 4 when CurrentUnlockedLevel is 6 leaves it at 6. Unlocking id 7
		// raises it to 7.
		if(id > GameManager.Instance.userData.CurrentUnlockedLevel)
		{
            GameManager.Instance.userData.CurrentUnlockedLevel = id;
		}
	}

	public override void OnLockButton()
	{

	}

	public override void OnUnlockAction()
	{
		base.OnUnlockAction();
		UIManager.Instance.ChangePage((int)MenuPages.LEVEL_SELECTOR);
    }
}
