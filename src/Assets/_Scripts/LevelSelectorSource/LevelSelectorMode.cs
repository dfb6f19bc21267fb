/*
 * Button for one level in a game mode. Init stores the world, player type, visuals and level,
 * shows the done mark, highlights the button when it is the saved unlocked level for that type and
 * world, and plays its animation when the level is unlocked. OnPlay starts the level with a
 * LevelInfo whose mode flag is true. Finishing and unlocking save progress for each player type
 * and world.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectorMode : LevelSelectorBase
{
	[SerializeField]
	private Text uiLevel = null;
	[SerializeField]
	private Text uiUnlockedLevel = null;
	[SerializeField]
	private GameObject uiDone = null;

	public void Init(bool _locked, bool _done, int _id, string _level, PlayerVisuals _playerVisual, PlayerType _playerType, World _world, bool _topToBottom = true)
	{
		this.anim = this.GetComponent<Animation>();
		this.id = _id;
		this.locked = _locked;
		this.uiDone.SetActive(_done);
		this.uiLevel.text = _id.ToString();
		this.uiUnlockedLevel.text = _id.ToString();
        this.SetLevel();
		this.level = _level;
		this.playerType = _playerType;
		this.PlayerVisual = _playerVisual;
		this.world = _world;
		this.topToBottom = _topToBottom;

        // Only the button whose id equals the saved unlocked level for this player type and world
        // gets the unlockable texture.
        this.SetUnlockableTexture(GameManager.Instance.userData.GetModUnlockedLevel(this.playerType, this.world) == this.id);

        if (!this.locked)
        {
            this.anim = this.GetComponent<Animation>();
            if (this.anim != null)
            {
                this.anim.Play();
            }
        }
	}

	public override void OnPlay()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
        // The seventh argument is true here, while the standard selector passes false. The
        // callbacks send finish, lose, continue and unlock back to this button.
        LevelInfo _levelInfo = new LevelInfo(this.world, this.playerType, this.PlayerVisual, this.level, false, false, true, this.id, continueThreshold, 0, topToBottom, this.OnLevelFinish, this.OnLevelLose, this.OnContinue, this.OnUnlockAction);

        EventManager.Instance.SendOnStartGameEvent(_levelInfo, false);

        UIManager.Instance.ChangePage((int)MenuPages.GAMEPLAY);

        // The page switches to gameplay before the current player receives a tap.
        GameManager.Instance.playerManager.currentPlayer.OnTap();
	}

	public override void OnLevelFinish()
	{
		base.OnLevelFinish();
        GameManager.Instance.userData.SetModFinishedLevel(this.playerType, this.world, id);
		this.uiDone.SetActive(true);
	}

	public override void OnContinue()
	{
		// If no next level is linked, Continue goes to the mode credits. Otherwise it returns to
		// the mode level selector.
		if (this.unlockLevel == null)
		{
			UIManager.Instance.ChangePage((int)MenuPages.CREDIT_MODE);
		}
		else
		{
			UIManager.Instance.ChangePage((int)MenuPages.MOD_LEVEL_SELECTOR);
		}
	}

	public override void Unlock()
	{
		base.Unlock();

		// The saved unlocked level only moves up. Unlocking level 3 when 5 is already saved
		// changes nothing.
		if (id > GameManager.Instance.userData.GetModUnlockedLevel(this.playerType, this.world))
		{
            GameManager.Instance.userData.SetModUnlockedLevel(this.playerType, this.world, id);
		}
	}

	public void SetLockLevel(LevelSelectorBase _level)
	{
		this.unlockLevel = _level;
	}

	public override void OnLockButton()
	{

	}

	public override void OnUnlockAction()
	{
		base.OnUnlockAction();
		UIManager.Instance.ChangePage((int)MenuPages.MOD_LEVEL_SELECTOR);
    }

}
