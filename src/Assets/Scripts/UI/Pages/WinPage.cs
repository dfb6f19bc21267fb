/*
 * Runs the level-complete screen. Labels are sorted once by priority and initialised. Each Show
 * marks the current level finished, hides the label shown last time and activates the first label
 * that reports itself available. The coin text is then refreshed, with an animated count-up when
 * the player came from a game.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
public class WinPage : AbstractMenuPage {
	[SerializeField] private UnityEngine.UI.Text uiCoins;
	[SerializeField] private GameObject labeledContainer;

	public ScoreAnimation scoreAnim;

	List<GameOverLabel> sortedLabels = new List<GameOverLabel>();

	public List<GameOverLabel> labels;

	void Start()
	{
		// Sorted ascending, so lower PriorityLevel values are checked first.
		sortedLabels = labels.OrderBy(o => o.PriorityLevel).ToList();
        EventManager.Instance.onKiipCurrencyReward += onKiipCurrencyReward;
		
		foreach (var item in sortedLabels)
		{
			item.Init();
		}
	}

	public override void Show()
	{
		GameManager.Instance.adsManager.HideBanner();
		base.Show();	
		SetUpLabels();
	}

	List<GameObject> activeLabels = new List<GameObject>();

	void ClearLabels()
	{
		if(activeLabels.Count > 0) 
		{
			foreach (var item in activeLabels)
			{
				item.SetActive(false);
			};
			activeLabels.Clear();
		}
	}

	void SetUpLabels()
	{
		GameManager.Instance.currentLevel.OnFinish();
		GameManager.Instance.currentLevel.finished = true;
		ClearLabels();
        Debug.Log("Sorted labels count: " + sortedLabels.Count);
        for ( int i = 0; i < sortedLabels.Count; i++)
        {
            Debug.Log(sortedLabels[i].name);
            if (sortedLabels[i].IsAvailable()) 
			{
				sortedLabels[i].gameObject.SetActive(true);
				sortedLabels[i].Activate();
				sortedLabels[i].Animate(true);
				activeLabels.Add(sortedLabels [i].gameObject);
				// Stopping at the first available label means at most one label shows per Show.
				break;
			}
		}
		UpdateStars();
	}

	public void OnRefreshButton()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		GameManager.Instance.currentLevel.OnContinue();
	}

	public void OnHomeButton()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		UIManager.Instance.ChangePage((int)MenuPages.MAIN_PAGE);
	}

	public void UpdateStars()
	{
		if (GameManager.Instance.FromGame) {
			// Example: 120 total coins with 20 from this level animates the count from 100 to 120.
			scoreAnim.IncreaseScore (GameManager.Instance.TotalCoins - GameManager.Instance.LevelCollectCoins, GameManager.Instance.TotalCoins);
		} 
		uiCoins.text = GameManager.Instance.TotalCoins.ToString();
	}
	public void OnStoreButton()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		UIManager.Instance.ChangePage((int)MenuPages.CHARACTER_SELECT);
	}
	
	public void OnChangeSoundButton()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		UIManager.Instance.OpenSoundPopup();
	}

    void OnApplicationPause(bool _status)
    {
        if (_status)
        {
			// Labels are re-initialised when the app is paused, so their state is rebuilt before
			// the next Show.
			foreach (var item in sortedLabels)
			{
				item.Init();
			}
        }
    }

    public void onKiipCurrencyReward(int quantity)
    {
        uiCoins.text = GameManager.Instance.TotalCoins.ToString();
    }
}
