/// <summary>
/// Level selector for extreme levels. OnPlay builds a LevelInfo flagged as extreme, with this
/// selector's finish, lose, continue and unlock methods as callbacks, sends it to start the game
/// and switches to the gameplay page. Progress is recorded in GameManager userData: finished ids
/// and the highest unlocked id.
/// </summary>
public class LevelSelectorExtreme : LevelSelectorBase
{
	public override void OnPlay()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
        // Arguments in order: not endless, extreme, not a mode, id as the level index, the
        // continue threshold, a best score of 0, and the direction.
        LevelInfo _info = new LevelInfo(world, playerType, PlayerVisual, level, false, true, false, id, continueThreshold, 0, topToBottom, OnLevelFinish, OnLevelLose, OnContinue, OnUnlockAction);
		EventManager.Instance.SendOnStartGameEvent(_info, false);
		UIManager.Instance.ChangePage((int)MenuPages.GAMEPLAY);
		// Sends a tap to the current player straight after the game starts.
		GameManager.Instance.playerManager.currentPlayer.OnTap();
	}

	public override void Init(bool _locked, int _id, bool _done)
	{		
		base.Init(_locked, _id, _done);
		// Only the selector whose id equals the saved highest unlocked extreme level shows the
		// unlockable icon.
		SetUnlockableTexture(GameManager.Instance.userData.UnlockedExtremeLevel == id);
	}

	public override void OnLevelFinish()
	{
		base.OnLevelFinish();
		uiLevelDoneGO.SetActive(true);
		GameManager.Instance.userData.AddExtremeLevel(id);
	}

	public override void Unlock()
	{
		base.Unlock();
		// The saved value only goes up. Unlocking a lower id leaves it as it is.
		if(id > GameManager.Instance.userData.UnlockedExtremeLevel)
		{
			GameManager.Instance.userData.UnlockedExtremeLevel = id;
		}
	}

	public override void OnContinue()
	{
		// With no next selector, continuing after this level leads to the credits page.
		if(unlockLevel == null) {
			UIManager.Instance.ChangePage((int)MenuPages.CREDIT);
			return;
		}

		UIManager.Instance.ChangePage((int)MenuPages.LEVEL_SELECTOR);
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
