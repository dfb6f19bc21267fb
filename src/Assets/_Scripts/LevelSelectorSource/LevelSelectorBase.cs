using System.Collections;
using UnityEngine;

/// <summary>
/// Base behaviour for a level button in the level selector. It tracks the locked and done states
/// and shows the locked or unlocked UI to match. Through unlockLevel it unlocks the next selector
/// when this level is finished. It plays "UnlockedLevelAnimation" when enabled while unlocked and
/// not done. Init must run first because it fetches the Animation component. Subclasses fill in
/// OnPlay, OnContinue and OnLockButton.
/// </summary>
public class LevelSelectorBase : MonoBehaviour
{
	[Header("References")]
	[SerializeField] protected GameObject uiLockedGO;
	[SerializeField] protected GameObject uiUnlockedGO;
	[SerializeField] protected GameObject uiLevelDoneGO;
	/// <summary>
	/// The next selector in the chain, unlocked when this level is finished. A null value means
	/// this is the last one.
	/// </summary>
	[SerializeField] protected LevelSelectorBase unlockLevel;
    [SerializeField] protected GameObject uiLockImage;
    [SerializeField] protected GameObject uiUnlockableImage;


    [Header("Parameters")]
    [SerializeField] protected string level;
    [SerializeField] protected World world;
    [SerializeField] protected PlayerVisuals PlayerVisual;
    [SerializeField] protected PlayerType playerType;
    [SerializeField] protected bool topToBottom = true;
    [SerializeField] protected int continueThreshold;

    public Animation anim;

	public bool locked = true;
	public bool done;
	protected int id = 1;

	public virtual void Init(bool _locked, int _id, bool _done)
	{
		anim = GetComponent<Animation>();
		id = _id;
		locked = _locked;
		// SetLevel reads the locked value assigned just above, so that assignment must come first.
		uiLevelDoneGO.SetActive(_done);
		SetLevel();
		done = _done;
	}

	public virtual void OnPlay()
	{
	}

	public virtual void Unlock()
	{
		if (locked)
		{
			locked = false;
			// A newly unlocked level always starts as not done.
			done = false;
			SetLevel();
			anim.Play();
		}


		// Runs even when this level was already unlocked, so the next selector still shows its
		// unlockable icon.
		if (unlockLevel != null)
		{
			unlockLevel.SetUnlockableTexture(true);
		}
	}

	protected void SetLevel()
	{
		uiLockedGO.SetActive(locked);
		uiUnlockedGO.SetActive(!locked);
	}

	public virtual void OnLevelFinish()
	{
		done = true;
        // Time 0 and speed 0 hold the unlocked animation on its first frame once the level is
        // done.
        anim["UnlockedLevelAnimation"].time = 0;
        anim["UnlockedLevelAnimation"].speed = 0;
		if (unlockLevel != null)
		{
			unlockLevel.Unlock();
		}
	}

	public virtual void OnLevelLose(int _score)
	{
        print("2222222222222222");
		UIManager.Instance.ChangePage((int)MenuPages.LEVEL_SELECTOR);
	}

	public virtual void OnLockButton()
	{
	}

	public virtual void OnContinue()
	{
	}

	public virtual void OnUnlockAction()
	{
		if (unlockLevel != null)
		{
			unlockLevel.Unlock();
		}
	}

	/// <summary>
	/// true shows the unlockable image and hides the lock image; false does the opposite.
	/// </summary>
	public void SetUnlockableTexture(bool _status)
	{
		if (_status)
		{
			uiUnlockableImage.SetActive(true);
			uiLockImage.SetActive(false);
		}
		else
		{
			uiUnlockableImage.SetActive(_status);
			uiLockImage.SetActive(!_status);
		}
	}

	void OnEnable()
	{
		// anim is null until Init has run, so no animation starts before that.
		if(!done && !locked && anim != null)
		{
			StartCoroutine("StartAnimation");
		}
	}

	/// <summary>
	/// Turns the Animation component off and on again, waiting for the end of a frame after each
	/// change, then plays the clip.
	/// </summary>
	IEnumerator StartAnimation()
	{
        anim.enabled = false;
        yield return new WaitForEndOfFrame();
        anim.enabled = true;
        yield return new WaitForEndOfFrame();

		Debug.Log("Play");
		anim.Play("UnlockedLevelAnimation");
	}
}
