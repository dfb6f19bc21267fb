/*
 * Level selector page. SetupData walks the child buttons of the standard and extreme containers,
 * numbering them from 1 in child order, locking each one above the saved unlocked level and
 * marking finished ones. Show shows the share of finished levels out of all buttons as a fill and
 * a percentage. The unlock-all purchase handlers unlock everything, hide the purchase button and
 * run SetupData again so the buttons update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class LevelSelectorPage : AbstractMenuPage
{
	[SerializeField]
	private Transform standardLevels = null;
	[SerializeField]
	private Transform extremeLevels = null;
	[SerializeField]
	private Image percentageSprite = null;
	[SerializeField]
	private Text percentageText = null;
	[SerializeField]
	private RectTransform layout = null;
	[SerializeField]
	private Button btn = null;

	private int totalStandardLevels;
	private int totalExtremeLevels;

	private bool firstTime = true;

	public void Start()
	{
		this.SetupData();
		this.firstTime = true;
	}

	public void SetupData()
	{
		List<int> finishedLevels = GameManager.Instance.userData.levelFinished;
		int unlockedLevel = GameManager.Instance.userData.CurrentUnlockedLevel;

		List<int> finishedExtremeLevels = GameManager.Instance.userData.extremeLevelFinished;
		int unlockedExtremeLevel = GameManager.Instance.userData.UnlockedExtremeLevel;

		// Ids come from child order, so reordering children changes which level a button stands
		// for. For example, with unlockedLevel 3, children with ids 4 and up are locked.
		int id = 1;
		foreach (Transform level in this.standardLevels)
		{
			bool locked = (id > unlockedLevel);
			level.GetComponent<LevelSelectorBase>().Init(locked, id, finishedLevels.Contains(id));
			id++;
		}
		// These totals are the denominator in Show, which therefore depends on SetupData having
		// run first.
		this.totalStandardLevels = this.standardLevels.childCount;

		id = 1;
		foreach (Transform level in this.extremeLevels)
		{
			bool locked = (id > unlockedExtremeLevel);
			level.GetComponent<LevelSelectorBase>().Init(locked, id, finishedExtremeLevels.Contains(id));
			id++;
		}
		this.totalExtremeLevels = this.extremeLevels.childCount;

		if(GameManager.Instance.userData.UnlockedAllLevels)
		{
			btn.gameObject.SetActive(false);
		}
	}

	public override void Show()
	{
		base.Show();
		// Example: 10 standard plus 2 extreme finished out of 40 plus 20 buttons gives 12/60 =
		// 0.2, shown as 20%. The int cast truncates, so 0.199 shows as 19.
		float perc = (float)(GameManager.Instance.userData.levelFinished.Count + GameManager.Instance.userData.extremeLevelFinished.Count) / (float)(totalStandardLevels + totalExtremeLevels);
		this.SetPercentage((int)(perc * 100f));
		if(this.firstTime)
			StartCoroutine(this.FirstTime());
		
		GameManager.Instance.adsManager.HideBanner();
	}

	//IAP
	public void UnlockAll()
	{
		btn.interactable = true;
		GameManager.Instance.userData.UnlockAllLevels();
		btn.gameObject.SetActive(false);
		// Rebuilds the buttons so that every level now shows as unlocked.
		SetupData();
	}

	public void OnIapBtnPressed(Product _prod)
	{
		UnlockAll();
		// The coroutine is started by name and blocks the button for four seconds.
		this.StartCoroutine("DisableButton");
	}

	public void OnPurchaseFailed(Product _prod, PurchaseFailureReason _reason)
	{
		Debug.Log("Purchase failed "+ _prod + "Reason "+_reason);
		btn.interactable = true;
	}

	public void HomePage()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		UIManager.Instance.BackPage();
	}

	private void SetPercentage(int _perc)
	{
		percentageSprite.fillAmount = _perc / 100f;
		percentageText.text = _perc + "%";
	}

	/// <summary>
	/// Runs only on the first Show. It turns the layout on, off and on again across two
	/// end-of-frame waits.
	/// </summary>
	private IEnumerator FirstTime()
	{
		layout.gameObject.SetActive(true);
		yield return new WaitForEndOfFrame();
		layout.gameObject.SetActive(false);
		yield return new WaitForEndOfFrame();
		layout.gameObject.SetActive(true);
		this.firstTime = false;
	}

	private IEnumerator DisableButton()
	{
		btn.interactable = false;
		yield return new WaitForSeconds(4f);
		btn.interactable = true;
	}
public void buylevel(){
	print("支付");

		UIData._Instance.buyshow ("buylevel");
}

	/// <summary>
	/// Does the same as UnlockAll and is called after the UIData purchase flow succeeds.
	/// </summary>
	public void buysuccess()
	{
	btn.interactable = true;
		GameManager.Instance.userData.UnlockAllLevels();
		btn.gameObject.SetActive(false);
		SetupData();
	}

}
