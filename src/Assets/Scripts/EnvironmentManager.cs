/*
 * Keeps endless scrolling decoration around a vertically moving camera: mirrored left and right
 * wall columns, mirrored foreground columns and a centre strip of background tiles, each a fixed
 * ring of objects recycled from one end to the other as the camera moves. A skin arriving through
 * EventManager sets the background mode, vignette and wall depth, then calls Init, which lays
 * every ring out downward from its top start position. Each frame while the player lives, Update
 * runs a Check method for each layer the skin has sprites for. Sprites are picked by running
 * counters through the editable index tables.
 */
using UnityEngine;

public class EnvironmentManager : MonoBehaviour
{
	public InGameEnvironmentBase[] leftWalls;

	public InGameEnvironmentBase[] rightWalls;

	public PercentageMovement[] LeftForeGroundWalls;

	public PercentageMovement[] RightForeGroundWalls;

	public InGameEnvironmentBase[] BackgroundTiles;

	/// <summary>
	/// Guard for ResetPosition: true once it has run Init, until OnPlay clears it.
	/// </summary>
	private bool reseted;

	[SerializeField]
	private GameObject wallsContainer;

	[SerializeField]
	private GameObject foregroundContainer;

	[SerializeField]
	private SpriteRenderer BackgroundImage;

	[SerializeField]
	private GameObject Vigniete;

	[SerializeField]
	private GameObject backgroundTilesContainer;

	[SerializeField]
	private MoovingBg moovingBg;

	[SerializeField]
	private GameObject gradientContainer;

	[SerializeField]
	private SpriteRenderer[] gradientSpriters;

	[HeaderAttribute("Do not touch this")]
	public Camera mainCam;

	[HeaderAttribute("Variables to adjust")]
	public int[] LeftRandomNumbers;

	public int[] RightRandomNumbers;

	/// <summary>
	/// Entries index MovableBgSkin; an empty table makes background tiles get a null sprite.
	/// </summary>
	public int[] BackgroundRandomNumbers;

	public float WallTopStartPosition = 8.3f;

	public float ForegroundTopStartPosition = 9.5f;

	public float wallsDist = 5.12f;

	public float backgroundDist = 5f;

	public float ForegroundDist = 7f;

	/// <summary>
	/// Applied both above (+) and below (-) the camera's y.
	/// </summary>
	public float DistanceBound = 20f;

	/// <summary>
	/// Depth passed to every wall Init: 1 when the skin's walls are in front, -1 otherwise;
	/// foreground always uses 2 and background tiles -2.
	/// </summary>
	private int zPosition = 1;

	private int currentBackgroundIndex;

	/// <summary>
	/// Init sets the wall and foreground counters to 0 together and every other change moves a
	/// left/right pair together, so the two counters in a pair always hold the same value.
	/// </summary>
	private int currentWallLeftIndex;

	private int currentWallRightIndex;

	private int currentForegroundLeftIndex;

	private int currentForegroundRightIndex;

	private Transform cameraPosition;

	/// <summary>
	/// Right-hand columns use the negation, which mirrors them about world x = 0.
	/// </summary>
	private float leftXPosition;

	private EnvironmentSkin currentSkin;

	/// <summary>
	/// The setter also tints the SpriteRenderer of every current child of the tile container, so
	/// each child needs one.
	/// </summary>
	public Color MoovingBgColor
	{
		get
		{
			return moovingBg.currentColor;
		}
		set
		{
			moovingBg.currentColor = value;
			for (int i = 0; i < backgroundTilesContainer.transform.childCount; i++)
			{
				backgroundTilesContainer.transform.GetChild(i).GetComponent<SpriteRenderer>().color = value;
			}
		}
	}

	/// <summary>
	/// A gradient colour with non-zero alpha takes priority: it shows the tinted gradient overlay
	/// and leaves tiles white. Otherwise a non-transparent skin background colour becomes the tile
	/// tint. Only when both alphas are 0 does the skin choose its static BackgroundSkin image, else
	/// the moving tile strip, else neither. Init at the end sets the tile container's active state
	/// again from MovableBgSkin alone.
	/// </summary>
	private void OnChangeSkin(PlayerSkin _skin)
	{
		if (_skin.currentGradientColor.a == 0f)
		{
			gradientContainer.SetActive(false);
			if (_skin.currentSkinBgColor.a == 0f)
			{
				MoovingBgColor = Color.white;
				currentSkin = _skin.environment;
				if (currentSkin.BackgroundSkin != null)
				{
					BackgroundImage.gameObject.SetActive(true);
					BackgroundImage.sprite = currentSkin.BackgroundSkin;
					backgroundTilesContainer.SetActive(false);
				}
				else if (currentSkin.MovableBgSkin.Length != 0)
				{
					BackgroundImage.gameObject.SetActive(false);
					backgroundTilesContainer.SetActive(true);
				}
				else
				{
					BackgroundImage.gameObject.SetActive(false);
					backgroundTilesContainer.SetActive(false);
				}
			}
			else
			{
				currentSkin = _skin.environment;
				MoovingBgColor = _skin.currentSkinBgColor;
			}
		}
		else
		{
			MoovingBgColor = Color.white;
			currentSkin = _skin.environment;
			gradientContainer.SetActive(true);
			for (int i = 0; i < gradientSpriters.Length; i++)
			{
				gradientSpriters[i].color = _skin.currentGradientColor;
			}
		}
		Vigniete.SetActive(currentSkin.AvailableVigniete);
		zPosition = !currentSkin.WallsInFront ? -1 : 1;
		Init();
	}

	private void Awake()
	{
		cameraPosition = mainCam.transform;
		// Viewport (0,0) is the bottom-left corner, so this is the left screen edge in world
		// units, moved 0.9 inward.
		leftXPosition = mainCam.ViewportToWorldPoint(Vector3.zero).x + 0.9f;
		// currentSkin stays null until the first skin event, and Update and Init both read it.
		EventManager.Instance.onChangeSkin += OnChangeSkin;
	}

	/// <summary>
	/// Only the first call after OnPlay (or the first call at all) re-lays the rings; later calls
	/// do nothing.
	/// </summary>
	public void ResetPosition()
	{
		if (!reseted)
		{
			reseted = true;
			Init();
		}
	}

	private void Update()
	{
		if (!PlayerManager.isPlayerDead)
		{
			if (currentSkin.WallsSkin.Length != 0)
			{
				CheckWalls();
			}
			if (currentSkin.ForegroundSkin.Length != 0)
			{
				CheckForeGround();
			}
			if (currentSkin.MovableBgSkin.Length != 0)
			{
				CheckBackground();
			}
		}
	}

	private void OnPlay()
	{
		reseted = false;
	}

	/// <summary>
	/// Tiles form a ring ordered top to bottom. A tile more than DistanceBound above the camera
	/// moves backgroundDist below its predecessor (tile 0 wraps to below the last); one more than
	/// DistanceBound below moves above its successor (the last wraps to above tile 0). Example:
	/// camera at y = -30, tile 0 at 8.3 gives 38.3 &gt; 20, so it goes 5 below the last tile.
	/// </summary>
	private void CheckBackground()
	{
		for (int i = 0; i < BackgroundTiles.Length; i++)
		{
			if (BackgroundTiles[i].transform.position.y - cameraPosition.position.y > DistanceBound)
			{
				if (i == 0)
				{
					BackgroundTiles[i].transform.position = new Vector3(BackgroundTiles[i].transform.position.x, BackgroundTiles[BackgroundTiles.Length - 1].transform.position.y - backgroundDist, BackgroundTiles[i].transform.position.z);
				}
				else
				{
					BackgroundTiles[i].transform.position = new Vector3(BackgroundTiles[i].transform.position.x, BackgroundTiles[i - 1].transform.position.y - backgroundDist, BackgroundTiles[i].transform.position.z);
				}
				// Upward removals read Length steps behind the counter: counter 2 with 4 tiles
				// gives -2, and with a 5-entry table -2 % 5 = -2, so Mathf.Abs yields slot 2.
				BackgroundTiles[i].Init(GetNextBackgroundSprite(currentBackgroundIndex - BackgroundTiles.Length), -2);
				currentBackgroundIndex++;
			}
			else if (BackgroundTiles[i].transform.position.y - cameraPosition.position.y < -DistanceBound)
			{
				if (i == BackgroundTiles.Length - 1)
				{
					BackgroundTiles[i].transform.position = new Vector3(BackgroundTiles[i].transform.position.x, BackgroundTiles[0].transform.position.y + backgroundDist, BackgroundTiles[i].transform.position.z);
				}
				else
				{
					BackgroundTiles[i].transform.position = new Vector3(BackgroundTiles[i].transform.position.x, BackgroundTiles[i + 1].transform.position.y + backgroundDist, BackgroundTiles[i].transform.position.z);
				}
				BackgroundTiles[i].Init(GetNextBackgroundSprite(currentBackgroundIndex), -2);
				currentBackgroundIndex++;
			}
		}
	}

	/// <summary>
	/// Same ring recycling with ForegroundDist spacing, but only the left column is tested and the
	/// right element with the same index moves alongside it, so RightForeGroundWalls needs at least
	/// as many entries. Moving a pair up lowers both counters; moving it down raises them.
	/// </summary>
	private void CheckForeGround()
	{
		for (int i = 0; i < LeftForeGroundWalls.Length; i++)
		{
			if (LeftForeGroundWalls[i].transform.position.y - cameraPosition.position.y > DistanceBound)
			{
				if (i == 0)
				{
					LeftForeGroundWalls[i].transform.position = new Vector3(LeftForeGroundWalls[i].transform.position.x, LeftForeGroundWalls[LeftForeGroundWalls.Length - 1].transform.position.y - ForegroundDist, LeftForeGroundWalls[i].transform.position.z);
					RightForeGroundWalls[i].transform.position = new Vector3(RightForeGroundWalls[i].transform.position.x, RightForeGroundWalls[RightForeGroundWalls.Length - 1].transform.position.y - ForegroundDist, RightForeGroundWalls[i].transform.position.z);
				}
				else
				{
					LeftForeGroundWalls[i].transform.position = new Vector3(LeftForeGroundWalls[i].transform.position.x, LeftForeGroundWalls[i - 1].transform.position.y - ForegroundDist, LeftForeGroundWalls[i].transform.position.z);
					RightForeGroundWalls[i].transform.position = new Vector3(RightForeGroundWalls[i].transform.position.x, RightForeGroundWalls[i - 1].transform.position.y - ForegroundDist, RightForeGroundWalls[i].transform.position.z);
				}
				RightForeGroundWalls[i].Init(GetNextForeGroundSprite(false, currentForegroundRightIndex - RightForeGroundWalls.Length), 2);
				LeftForeGroundWalls[i].Init(GetNextForeGroundSprite(true, currentForegroundLeftIndex - LeftForeGroundWalls.Length), 2);
				currentForegroundLeftIndex--;
				currentForegroundRightIndex--;
			}
			else if (LeftForeGroundWalls[i].transform.position.y - cameraPosition.position.y < -DistanceBound)
			{
				if (i == LeftForeGroundWalls.Length - 1)
				{
					LeftForeGroundWalls[i].transform.position = new Vector3(LeftForeGroundWalls[i].transform.position.x, LeftForeGroundWalls[0].transform.position.y + ForegroundDist, LeftForeGroundWalls[i].transform.position.z);
					RightForeGroundWalls[i].transform.position = new Vector3(RightForeGroundWalls[i].transform.position.x, RightForeGroundWalls[0].transform.position.y + ForegroundDist, RightForeGroundWalls[i].transform.position.z);
				}
				else
				{
					LeftForeGroundWalls[i].transform.position = new Vector3(LeftForeGroundWalls[i].transform.position.x, LeftForeGroundWalls[i + 1].transform.position.y + ForegroundDist, LeftForeGroundWalls[i].transform.position.z);
					RightForeGroundWalls[i].transform.position = new Vector3(RightForeGroundWalls[i].transform.position.x, RightForeGroundWalls[i + 1].transform.position.y + ForegroundDist, RightForeGroundWalls[i].transform.position.z);
				}
				RightForeGroundWalls[i].Init(GetNextForeGroundSprite(false, currentForegroundRightIndex), 2);
				LeftForeGroundWalls[i].Init(GetNextForeGroundSprite(true, currentForegroundLeftIndex), 2);
				currentForegroundLeftIndex++;
				currentForegroundRightIndex++;
			}
		}
	}

	/// <summary>
	/// Same pairing scheme for walls spaced wallsDist at depth zPosition. The up branch crosses the
	/// left and right counters, but since they are always equal the sprites come out the same.
	/// </summary>
	private void CheckWalls()
	{
		for (int i = 0; i < leftWalls.Length; i++)
		{
			if (leftWalls[i].transform.position.y - cameraPosition.position.y > DistanceBound)
			{
				if (i == 0)
				{
					leftWalls[i].transform.position = new Vector3(leftWalls[i].transform.position.x, leftWalls[leftWalls.Length - 1].transform.position.y - wallsDist, leftWalls[i].transform.position.z);
					rightWalls[i].transform.position = new Vector3(rightWalls[i].transform.position.x, rightWalls[rightWalls.Length - 1].transform.position.y - wallsDist, rightWalls[i].transform.position.z);
				}
				else
				{
					leftWalls[i].transform.position = new Vector3(leftWalls[i].transform.position.x, leftWalls[i - 1].transform.position.y - wallsDist, leftWalls[i].transform.position.z);
					rightWalls[i].transform.position = new Vector3(rightWalls[i].transform.position.x, rightWalls[i - 1].transform.position.y - wallsDist, rightWalls[i].transform.position.z);
				}
				rightWalls[i].Init(GetNextWallSprite(false, currentWallLeftIndex - rightWalls.Length), zPosition);
				leftWalls[i].Init(GetNextWallSprite(true, currentWallRightIndex - leftWalls.Length), zPosition);
				currentWallLeftIndex--;
				currentWallRightIndex--;
			}
			else if (leftWalls[i].transform.position.y - cameraPosition.position.y < -DistanceBound)
			{
				if (i == leftWalls.Length - 1)
				{
					leftWalls[i].transform.position = new Vector3(leftWalls[i].transform.position.x, leftWalls[0].transform.position.y + wallsDist, leftWalls[i].transform.position.z);
					rightWalls[i].transform.position = new Vector3(rightWalls[i].transform.position.x, rightWalls[0].transform.position.y + wallsDist, rightWalls[i].transform.position.z);
				}
				else
				{
					leftWalls[i].transform.position = new Vector3(leftWalls[i].transform.position.x, leftWalls[i + 1].transform.position.y + wallsDist, leftWalls[i].transform.position.z);
					rightWalls[i].transform.position = new Vector3(rightWalls[i].transform.position.x, rightWalls[i + 1].transform.position.y + wallsDist, rightWalls[i].transform.position.z);
				}
				rightWalls[i].Init(GetNextWallSprite(false, currentWallRightIndex), zPosition);
				leftWalls[i].Init(GetNextWallSprite(true, currentWallLeftIndex), zPosition);
				currentWallRightIndex++;
				currentWallLeftIndex++;
			}
		}
	}

	/// <summary>
	/// With defaults, walls sit at 8.3, 3.18, -1.94 (WallTopStartPosition - wallsDist*i),
	/// background tiles start at the same top spaced backgroundDist, and foreground at 9.5, 2.5,
	/// -4.5. Layers with an empty skin array get their container deactivated and stay where they
	/// are.
	/// </summary>
	private void Init()
	{
		currentWallRightIndex = 0;
		currentWallLeftIndex = 0;
		currentForegroundLeftIndex = 0;
		currentForegroundRightIndex = 0;
		currentBackgroundIndex = 0;
		if (currentSkin.WallsSkin.Length != 0)
		{
			wallsContainer.SetActive(true);
			for (int i = 0; i < leftWalls.Length; i++)
			{
				leftWalls[i].transform.position = new Vector3(leftXPosition, WallTopStartPosition - wallsDist * i, 0f);
				rightWalls[i].transform.position = new Vector3(-leftXPosition, WallTopStartPosition - wallsDist * i, 0f);
				rightWalls[i].Init(GetNextWallSprite(false, currentWallRightIndex), zPosition);
				leftWalls[i].Init(GetNextWallSprite(true, currentWallLeftIndex), zPosition);
				currentWallRightIndex++;
				currentWallLeftIndex++;
			}
		}
		else
		{
			wallsContainer.SetActive(false);
		}
		if (currentSkin.MovableBgSkin.Length != 0)
		{
			backgroundTilesContainer.SetActive(true);
			for (int j = 0; j < BackgroundTiles.Length; j++)
			{
				BackgroundTiles[j].transform.position = new Vector3(0f, WallTopStartPosition - backgroundDist * j, 0f);
				BackgroundTiles[j].Init(GetNextBackgroundSprite(currentBackgroundIndex), -2);
				currentBackgroundIndex++;
			}
		}
		else
		{
			backgroundTilesContainer.SetActive(false);
		}
		if (currentSkin.ForegroundSkin.Length != 0)
		{
			foregroundContainer.SetActive(true);
			for (int k = 0; k < LeftForeGroundWalls.Length; k++)
			{
				LeftForeGroundWalls[k].transform.position = new Vector3(leftXPosition, ForegroundTopStartPosition - ForegroundDist * k, 0f);
				RightForeGroundWalls[k].transform.position = new Vector3(-leftXPosition, ForegroundTopStartPosition - ForegroundDist * k, 0f);
				RightForeGroundWalls[k].Init(GetNextForeGroundSprite(false, currentForegroundLeftIndex), 2);
				LeftForeGroundWalls[k].Init(GetNextForeGroundSprite(true, currentForegroundRightIndex), 2);
				currentForegroundLeftIndex++;
				currentForegroundRightIndex++;
			}
		}
		else
		{
			foregroundContainer.SetActive(false);
		}
		// Counters restart at 0, so recycling picks sprites from table slot 0 again instead of
		// continuing after the laid-out elements.
		currentWallRightIndex = 0;
		currentWallLeftIndex = 0;
		currentForegroundLeftIndex = 0;
		currentForegroundRightIndex = 0;
		currentBackgroundIndex = 0;
		// One background pass at once moves tiles already beyond DistanceBound; walls and
		// foreground wait for Update.
		CheckBackground();
	}

	/// <summary>
	/// C# % keeps the dividend's sign, so Mathf.Abs folds negatives: -7 with 5 entries gives -2,
	/// slot 2, the same as 7. An empty table makes % throw DivideByZeroException.
	/// </summary>
	private Sprite GetNextWallSprite(bool _left, int _index)
	{
		if (_left)
		{
			return currentSkin.WallsSkin[LeftRandomNumbers[Mathf.Abs(_index % LeftRandomNumbers.Length)]];
		}
		return currentSkin.WallsSkin[RightRandomNumbers[Mathf.Abs(_index % RightRandomNumbers.Length)]];
	}

	private Sprite GetNextForeGroundSprite(bool _left, int _index)
	{
		if (_left)
		{
			return currentSkin.ForegroundSkin[LeftRandomNumbers[Mathf.Abs(_index % LeftRandomNumbers.Length)]];
		}
		return currentSkin.ForegroundSkin[RightRandomNumbers[Mathf.Abs(_index % RightRandomNumbers.Length)]];
	}

	/// <summary>
	/// Returns null when either array is empty instead of taking a modulo by zero.
	/// </summary>
	private Sprite GetNextBackgroundSprite(int _index)
	{
		if (BackgroundRandomNumbers.Length != 0 && currentSkin.MovableBgSkin.Length != 0)
		{
			return currentSkin.MovableBgSkin[BackgroundRandomNumbers[Mathf.Abs(_index % BackgroundRandomNumbers.Length)]];
		}
		return null;
	}
}
