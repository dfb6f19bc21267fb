/*
 * Drives a horizontal character carousel. Create fills a container with one UICharacter per skin,
 * ordered by OrderID and optionally limited to owned skins. Init computes the container x offset
 * that centers each slot. Each frame, Swipe turns touch gestures into a target index, and Swap
 * lerps the container toward that target. Once the container arrives, Swap commits the selection
 * and shows the play, VIP or buy button for it. Purchase callbacks, filter buttons and the pause
 * handler mostly reset swipeStart and call Swap again, so the labels and buttons are refreshed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class CharacterSelectPage : AbstractMenuPage
{
	public float swipeSpeed = 10f;

	public RectTransform characterContainer;

	[SerializeField]
	private Sprite lockImage;

	[SerializeField]
	private Sprite lockOFFImage;

	[SerializeField]
	private Sprite allImage;

	[SerializeField]
	private Sprite allOFFImage;

	[SerializeField]
	private Image lockImageGO;

	[SerializeField]
	private Image allImageGO;

	[SerializeField]
	private Text starsAmount;

	[SerializeField]
	private Text characterName;

	[SerializeField]
	private Text characterIndexText;

	public float moveTreshHold = 0.5f;

	public float holdSpeed = 100f;

	public float charWidth = 220f;

	public float animSpeed = 60f;

	private Vector2 holdPressPos;

	private Vector2 firstPressPos;

	private Vector2 secondPressPos;

	private Vector2 currentSwipe;

	private Vector3 startCharContainerPos;

	private Vector3 endCharContainerPos;

	private HorizontalLayoutGroup hGroup;

	private bool swipeStart;

	[SerializeField]
	private GameObject animGo;

	[SerializeField]
	private Image animBall;

	[SerializeField]
	private UICharacter charPref;

	private int currentIndex;

	private int nextIndex;

	[SerializeField]
	private Button iapBtn;

	[SerializeField]
	private Button iapRealBtn;

	[SerializeField]
	private Button playBtn;

	[SerializeField]
	private GameObject vipBtn;

	[SerializeField]
	private Animator ballsAnimator;

	[SerializeField]
	private GameObject restoreButton;

	public float switchDistance = 0.05f;

	/// <summary>
	/// After Create, holds only the shown skins in display order, so the same index addresses
	/// skins, characters and characterPositions.
	/// </summary>
	private List<PlayerSkin> skins;

	private bool allFilter = true;

	public float secondsIAPButtonUnavailable = 1f;

	/// <summary>
	/// Set when the buy button is pressed; Update clears it and re-enables iapRealBtn once
	/// Time.time passes iapTimer.
	/// </summary>
	private bool purchased;

	private float iapTimer;

	/// <summary>
	/// When false, Update skips swipe input and lerping, for example while the VIP popup is open.
	/// </summary>
	private bool canSwipe;

	private bool startRestoring;

	/// <summary>
	/// Container x offset for each shown character, in the same order as characters.
	/// </summary>
	private List<float> characterPositions = new List<float>();

	private List<UICharacter> characters = new List<UICharacter>();

	private void Start()
	{
		restoreButton.SetActive(false);
		Create(true);
		Init();
	}

	private void OnStoreInit()
	{
	}

	private void Create(bool _all = true)
	{
		List<PlayerSkin> shownSkins = new List<PlayerSkin>();
		// Works on a sorted copy, so GameManager's playerSkins keeps its order; ownership checks
		// below still use the index in that original list, because userData.characters stores
		// those indices.
		skins = new List<PlayerSkin>(GameManager.Instance.playerManager.playerSkins);
		skins.Sort(delegate(PlayerSkin s1, PlayerSkin s2)
		{
			return s1.OrderID.CompareTo(s2.OrderID);
		});
		// Old UICharacter objects are destroyed before rebuilding, so switching the filter does
		// not stack duplicates.
		if (characters.Count > 0)
		{
			foreach (UICharacter character in characters)
			{
				UnityEngine.Object.Destroy(character.gameObject);
			}
		}
		characters.Clear();
		for (int i = 0; i < skins.Count; i++)
		{
			// With _all false, only skins whose playerSkins index is in userData.characters are
			// shown.
			if (_all || GameManager.Instance.userData.characters.Contains(GameManager.Instance.playerManager.playerSkins.IndexOf(skins[i])))
			{
				shownSkins.Add(skins[i]);
				UICharacter uICharacter = UnityEngine.Object.Instantiate(charPref);
				uICharacter.Init(skins[i].skinId, skins[i].ballSkin, skins[i].ballBackground);
				uICharacter.gameObject.transform.SetParent(characterContainer.gameObject.transform, false);
				uICharacter.gameObject.transform.SetAsLastSibling();
				characters.Add(uICharacter);
			}
		}
		skins = shownSkins;
	}

	private void Init()
	{
		currentIndex = 0;
		nextIndex = 0;
		// The first slot sits at -charWidth/2 and each later slot is one charWidth plus the layout
		// spacing further left. For example, with width 220 and spacing 20 the offsets are -110,
		// -350, -590.
		float startX = -charWidth / 2f;
		// endX is the leftmost container offset, used by CheckLimits; for a 700-wide container
		// with charWidth 220 it is -110 - 480 = -590.
		float endX = startX - (characterContainer.rect.width - charWidth);
		startCharContainerPos = new Vector3(startX, characterContainer.localPosition.y, characterContainer.localPosition.z);
		endCharContainerPos = new Vector3(endX, characterContainer.localPosition.y, characterContainer.localPosition.z);
		characterPositions = new List<float>();
		characterPositions.Clear();
		hGroup = characterContainer.gameObject.GetComponent<HorizontalLayoutGroup>();
		int count = characters.Count;
		float position = startX;
		characterPositions.Add(position);
		ballsAnimator.Play("SelectCharacterAnim");
		for (int i = 1; i < count; i++)
		{
			float nextPosition = position - (hGroup.spacing + charWidth);
			characterPositions.Add(nextPosition);
			position = nextPosition;
		}
		currentIndex = nextIndex;
		// swipeStart true lets the next Swap commit index 0 and refresh the labels and buttons.
		swipeStart = true;
	}

	public override void Show()
	{
		base.Show();
		starsAmount.text = GameManager.Instance.TotalCoins.ToString();
		characters[currentIndex].ActivateSkin();
		canSwipe = true;
		swipeStart = true;
		Swap();
		// Rebuilds the list with the current filter; Init resets the selection to the first
		// character.
		if (allFilter)
		{
			Create();
			Init();
		}
		else
		{
			Create(false);
			Init();
		}
		GameManager.Instance.adsManager.HideBanner();
	}

	private void Update()
	{
		// For example, a press at Time.time 12.0 with secondsIAPButtonUnavailable 1 re-enables the
		// button from 13.0 on.
		if (purchased && Time.time >= iapTimer)
		{
			iapRealBtn.interactable = true;
			purchased = false;
		}
		if (container.activeInHierarchy && canSwipe)
		{
			Swipe();
			Swap();
		}
	}

	public void GotoCharacter(int _charIndex)
	{
		// Jumps without lerping; both indices are set, so Swap keeps the container at that slot.
		// _charIndex must be within characterPositions.
		characterContainer.localPosition = new Vector3(characterPositions[_charIndex], characterContainer.localPosition.y, 0f);
		nextIndex = _charIndex;
		currentIndex = _charIndex;
	}

	public void Swap()
	{
		// An out-of-range target leaves the container where it is but keeps swipeStart set, so a
		// later valid index still commits.
		if (characterPositions.Count <= nextIndex || nextIndex < 0)
		{
			swipeStart = true;
			return;
		}
		Vector3 targetPosition = new Vector3(characterPositions[nextIndex], characterContainer.localPosition.y, 0f);
		// The selection is committed only once the container is within switchDistance of its
		// target, and only once per navigation, because swipeStart is cleared below.
		if (Mathf.Abs(characterContainer.localPosition.x - targetPosition.x) <= switchDistance && swipeStart)
		{
			characters[currentIndex].DeactivateSkin();
			currentIndex = nextIndex;
			characters[currentIndex].ActivateSkin();
			ballsAnimator.Play("SelectCharacterAnim");
			characterIndexText.text = currentIndex + 1 + "/" + characterPositions.Count;
			characterName.text = skins[currentIndex].name;
			swipeStart = false;
			// The button states follow three cases: an owned skin shows Play, the VIP skin shows
			// the VIP button, and any other skin shows Buy, which is clickable only when
			// availableToBuy.
			if (GameManager.Instance.userData.characters.Contains(GameManager.Instance.playerManager.playerSkins.IndexOf(skins[currentIndex])))
			{
				iapBtn.gameObject.SetActive(false);
				playBtn.gameObject.SetActive(true);
				vipBtn.gameObject.SetActive(false);
			}
			else if (GameManager.Instance.playerManager.VipCharacterID == skins[currentIndex].skinId)
			{
				iapBtn.gameObject.SetActive(false);
				playBtn.gameObject.SetActive(false);
				vipBtn.gameObject.SetActive(true);
			}
			else
			{
				vipBtn.gameObject.SetActive(false);
				iapBtn.gameObject.SetActive(true);
				if (characters[currentIndex].availableToBuy)
				{
					iapRealBtn.interactable = true;
				}
				else
				{
					iapRealBtn.interactable = false;
				}
				playBtn.gameObject.SetActive(false);
			}
			animBall.sprite = skins[currentIndex].ballSkin;
		}
		// The lerp factor is swipeSpeed times the frame time: at 10 and 60 fps it is about 0.17,
		// so each frame covers about a sixth of the remaining distance.
		characterContainer.localPosition = Vector3.Lerp(characterContainer.localPosition, targetPosition, swipeSpeed * Time.deltaTime);
	}

	/// <summary>
	/// Applies the same button rules as Swap to the current character without moving the container
	/// or changing labels.
	/// </summary>
	public void Refresh()
	{
		if (GameManager.Instance.userData.characters.Contains(GameManager.Instance.playerManager.playerSkins.IndexOf(skins[currentIndex])))
		{
			iapBtn.gameObject.SetActive(false);
			playBtn.gameObject.SetActive(true);
			vipBtn.gameObject.SetActive(false);
		}
		else if (GameManager.Instance.playerManager.VipCharacterID == skins[currentIndex].skinId)
		{
			iapBtn.gameObject.SetActive(false);
			playBtn.gameObject.SetActive(false);
			vipBtn.gameObject.SetActive(true);
		}
		else
		{
			vipBtn.gameObject.SetActive(false);
			iapBtn.gameObject.SetActive(true);
			if (characters[currentIndex].availableToBuy)
			{
				iapRealBtn.interactable = true;
			}
			else
			{
				iapRealBtn.interactable = false;
			}
			playBtn.gameObject.SetActive(false);
		}
	}

	private void CheckLimits()
	{
		// Clamps the container between the first slot's offset (rightmost) and endCharContainerPos
		// (leftmost).
		if (characterContainer.localPosition.x > startCharContainerPos.x)
		{
			characterContainer.localPosition = startCharContainerPos;
		}
		if (characterContainer.localPosition.x < endCharContainerPos.x)
		{
			characterContainer.localPosition = endCharContainerPos;
		}
	}

	public void OnPlayBtn()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		// Stores the skin's index in the unsorted playerSkins list, not its index on this page.
		GameManager.Instance.SetPlayerSkin(GameManager.Instance.playerManager.playerSkins.IndexOf(skins[currentIndex]));
		UIManager.Instance.ChangePage((int)MenuPages.MAIN_PAGE);
	}

	public void OnIapBtnPressed()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		iapTimer = Time.time + secondsIAPButtonUnavailable;
		purchased = true;
		// The real purchase button stays disabled until Update sees iapTimer pass.
		iapRealBtn.interactable = false;
	}

	public void OnIapBtnFailed(Product _prod, PurchaseFailureReason _reason)
	{
		// Clearing purchased stops Update from re-enabling the button on its own; Swap sets
		// interactable from availableToBuy instead, if the container is at its target.
		purchased = false;
		swipeStart = true;
		Swap();
		GameManager.Instance.network.CancelPing();
	}

	public void OnTransactionSuccess(Product _prod)
	{
		GameManager.Instance.RemoveAds();
		// Maps the store product id to a skin id, which is then unlocked; Swipe and Swap with
		// swipeStart set refresh the buttons.
		int skinIdByStoreId = GameManager.Instance.playerManager.GetSkinIdByStoreId(_prod.definition.id);
		swipeStart = true;
		purchased = false;
		GameManager.Instance.network.CancelPing();
		GameManager.Instance.UnlockCharacter(skinIdByStoreId);
		Swipe();
		Swap();
	}

	public void UnlockAllChars()
	{
		// Unlocks every index of the unsorted playerSkins list.
		for (int i = 0; i < GameManager.Instance.playerManager.playerSkins.Count; i++)
		{
			GameManager.Instance.UnlockCharacter(i);
		}
	}

	public void OnHomePage()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		UIManager.Instance.BackPage();
	}

	public void OnVIPButton()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		UIManager.Instance.OpenVIPPopup();
		canSwipe = false;
	}

	public void OnCloseVipPopup()
	{
		canSwipe = true;
	}

	public void OnSwitchChar(int _sign)
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		// _sign is added as given and then clamped. For example, at index 0 a sign of -1 gives -1,
		// which Max turns back into 0.
		nextIndex += _sign;
		if (_sign < 0)
		{
			nextIndex = Mathf.Max(0, nextIndex);
		}
		else
		{
			nextIndex = Mathf.Min(characterPositions.Count - 1, nextIndex);
		}
		swipeStart = true;
	}

	private void Swipe()
	{
		// Only the first touch is read.
		if (Input.touches.Length == 0)
		{
			return;
		}
		Touch touch = Input.GetTouch(0);
		switch (touch.phase)
		{
		case TouchPhase.Began:
			firstPressPos = new Vector2(touch.position.x, touch.position.y);
			break;
		// Resetting the start on Stationary means a drag that pauses is measured from where it
		// paused.
		case TouchPhase.Stationary:
			firstPressPos = new Vector2(touch.position.x, touch.position.y);
			break;
		case TouchPhase.Ended:
		case TouchPhase.Canceled:
		{
			secondPressPos = new Vector2(touch.position.x, touch.position.y);
			currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
			// After normalizing, a swipe counts as horizontal only if |y| is below moveTreshHold.
			// For example, (-100, 30) becomes about (-0.96, 0.29) and moves to the next character,
			// while (-100, 100) becomes (0.71 magnitude each) and is ignored at threshold 0.5.
			currentSwipe.Normalize();
			// A leftward drag advances to the next character, and a rightward drag goes back, each
			// clamped to the list bounds.
			if (currentSwipe.x < 0f && currentSwipe.y > -moveTreshHold && currentSwipe.y < moveTreshHold)
			{
				nextIndex++;
				nextIndex = Mathf.Min(characterPositions.Count - 1, nextIndex);
				swipeStart = true;
			}
			if (currentSwipe.x > 0f && currentSwipe.y > -moveTreshHold && currentSwipe.y < moveTreshHold)
			{
				nextIndex--;
				nextIndex = Mathf.Max(0, nextIndex);
				swipeStart = true;
			}
			break;
		}
		}
	}

	public void OnRestoreBtn()
	{
		canSwipe = true;
	}

	public void StopSwipe()
	{
		canSwipe = false;
	}

	public void StartSwipe()
	{
		canSwipe = true;
	}

	public void DebugAddCoins()
	{
		GameManager.Instance.AddFreeStars(100);
		starsAmount.text = GameManager.Instance.TotalCoins.ToString();
	}

	public void OnLockButton()
	{
		lockImageGO.sprite = lockImage;
		allImageGO.sprite = allOFFImage;
		allFilter = false;
		Create(false);
		Init();
	}

	public void OnAllButton()
	{
		lockImageGO.sprite = lockOFFImage;
		allImageGO.sprite = allImage;
		allFilter = true;
		Create();
		Init();
	}

	public void OnInfoIapButton()
	{
		UIManager.Instance.buyCharInfoPopup.Open();
	}

	private void OnApplicationPause(bool pause)
	{
		// On resume, Swap recomputes the commit and the lerp for the current target.
		if (!pause && base.isActiveAndEnabled)
		{
			Swap();
		}
	}

	public void buy()
	{
		UIData._Instance.buyshow("buyball");
	}

	public void buysuccess()
	{
		print("第几个============" + currentIndex);
		print(characterContainer.GetChild(currentIndex).GetComponent<UICharacter>().skinId);
		// Unlocks by the skin's index in playerSkins, then Refresh updates the buttons for the
		// current character.
		GameManager.Instance.UnlockCharacter(GameManager.Instance.playerManager.playerSkins.IndexOf(skins[currentIndex]));
		Refresh();
	}

	public void buyads()
	{
		UIData._Instance.buyshow("removeads");
	}
}
