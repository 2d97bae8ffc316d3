/*
 * Runs the front-end menu scene. Awake finds or creates the persistent DATABASE object and picks
 * up DATABASE_CLOUD if one exists. It then fits the menu roots and title art to the screen's
 * aspect ratio, sets touch thresholds from the screen width, and starts the music. When the player
 * is returning from story or challenge mode, Awake jumps straight into the matching map select.
 * Each frame, Update runs purchase processing, advances a warmup timer that reveals the title and
 * tap prompt, reads input unless lockInput is set, drives the animation helpers, and passes any
 * cloud save text waiting in CloudDataTransfer_Load to DB.load.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public partial class MenuBrain : MonoBehaviour
{
	/// <summary>
	/// Works as a mailbox: Update passes any text other than "_" to DB.load and then resets it to
	/// "_", so each value is loaded once.
	/// </summary>
	public TextMesh CloudDataTransfer_Load;

	public GameObject[] iosOnlyButtons;
	public GameObject[] androidOnlyButtons;

	public TextMesh[] detailsText;
	public Transform detailButtonGroup;

	public Transform editDetailsText;

	public Transform startBattle;

	public TextMesh[] cancelText;

	public LayerMask customLegendMask;

	public int selectedMap;

	public int[] twoPlayerMaps;
	public int[] threePlayerMaps;
	public int[] fourPlayerMaps;

	public TextMesh[] playerCountText;

	public Transform customDetailsRoot;
	public Transform customDetailsScaleRoot;

	public Transform customMapRoot;
	public Transform customMapScaleRoot;
	public Transform mapDescriptionWindow;

	public Transform boostButton;

	public Unit[] miniHeroes;
	public Transform miniHeroGroup;

	public GameObject mapNodePrefab;
	public GameObject mapNodePrefab2;
	public GameObject mapLinePrefab;
	public GameObject mapLinePrefab2;

	public GameObject emptyGroupPrefab;

	public Transform missionMapRoot;

	public bool showLegendSelect;
	public Transform legendSelectMenuScaleRoot;
	public Transform legendSelectMenuRoot;

	public Transform mapSelectMenuRoot;
	public Transform mapSelectMenuScaleRoot;

	public Transform toastScaleRoot;


	public Transform side;

	public AudioSource music;

	public GameObject DBPrefab;
	public Database DB;
	public Database DB_Cloud;
	/// <summary>
	/// Counts up to 5 from zero. The return-from-mode path sets it to 10, which Update never
	/// changes, and both reveal checks need it below 10.
	/// </summary>
	float warmupTimer = 0;

	public Camera cameraLens;

	public Transform lostFrontierText;
	public Renderer lostFrontierTextRenderer;
	public Transform lostFrontierTextAnchor;

	public Transform lostFrontierArtAnchor;
	public Renderer lostFrontierArt;


	GameObject tempGO;
	/// <summary>
	/// Awake replaces this default with 12.5 / screenWidth, so a 1000-pixel-wide screen gives
	/// 0.0125.
	/// </summary>
	float dragFactor = 0.016f;

	public Transform spinny3;
	public Renderer spinny3Renderer;

	public bool showTapToContinue = false;
	public bool zoom = false;
	public bool showLostFrontier = false;

	public float defaultOrthoSize = 3.5f;
	public Renderer tapToContinueText;

	public bool showMainMenu;
	public Transform[] mainMenuTransforms;

	float swipeSpeed = 2f;

	bool legendSelected = false;

	bool fadeMiddleLegend;

	public int IAPbuttonState = 0;

	public SoundMachine soundPool;

	float fadeSpeed = 0.7f;
	public bool fade;
	public bool wipe;
	public Renderer fader;
	public Transform wiper;

	public AudioSource[] speakers;
	int nextSpeaker;

	int TouchCount;
	int previousFrameTouchCount;

	public LayerMask menuMask;
	public LayerMask mapMask;
	Ray ray;
	public RaycastHit hit;
	Vector2 contactPosition;

	bool dragMode;

	/// <summary>
	/// Set in Awake to 3% of the screen width, so a 1280-pixel-wide screen gives 38.4 pixels.
	/// </summary>
	float draggingThreshold;


	/// <summary>
	/// Set in Awake to 8% of the screen width, so a 1280-pixel-wide screen gives 102.4 pixels.
	/// </summary>
	float swipeThreshold;




	Vector2 TouchPosition;

	public bool partialDim;

	bool performedSwipe;

	bool showMissionSelect;

	Vector3 mapStartPosition;
	Vector3 mapTargetPosition;

	public Transform testObject;

	bool editingLegendDetails;
	public CustomGameLegendSlot selectedCustomLegend;

	public MyButton[] mainMenuButtons;

	bool lockInput = false;

	public Texture2D[] portraitArt;
	public LegendEnum[] validLegendList;
	public int selectedLegendSlot = 0;
	public Transform[] legendSelectPortraits;
	public Renderer[] legendSelectPortraitRenderers;
	public TextMesh[] legendNameText;

	public bool swipingLeft, swipingRight;
	public TextMesh legendLevelText;
	public TextPrint descriptionTextPrint;


	bool storyMode;
	bool challengeMode;
	bool legendMode;

	public Transform boostButtonRoot;
	public Sprite lockedMapSprite;

	int totalMapNodes;
	MapNode selectedMapNode;

	public TextMesh[] chapterText;
	public TextPrint mapTextPrint;

	public bool cinematicMode;
	public int currentCinematicStep;

	public int activeCinematic = -1;

	public PortraitSlotBits[] portraitSlots;

	public AudioSource musicSpeaker;
	public bool fadeMusic;

	public Transform selectMissionText;
	public Transform chapterTextRoot;
	public Transform mapCancelButtonRoot;
	public Collider IAPCollisionC;
	public Transform priceRoot;

	public Transform[] boosters;

	public MyButton IAPButtonAnimation;
	public bool purchaseProcessing;
	public Transform processingRoot;
	public Transform spinny;
	public Transform spinny2;
	public Renderer spinny2Renderer;

	bool restoringPurchases;
	bool showOptionsMenu;

	public int customPlayerCount = 2;
	bool settingUpCustomGame;
	bool madeGrid;

	public TextMesh[] volumeText;

	public Transform optionsRoot;
	public Transform optionsScaleRoot;
	public Transform cancelButtonRoot;

	public Renderer purchaseSuccess;
	public TextMesh purchaseText;

	public Collider restorePurchaseCollider;
	public MyButton restoreButtonAnimation;

	public MyButton iCloudButton;
	public Renderer iCloudText;


	//Toast stuff: VVV
	public bool showToastWindow;
	public Transform toastAnimator;
	public TextPrint toastField;
	public TextMesh[] toastTitleText;
	//Toast stuff: ^^^


	//CustomMap stuff VVV
	public Transform customMapParent;
	public GameObject tilePrefab;
	public Grid grid;
	public Transform worldBorderSW;
	public Transform worldBorderNE;
	public LayerMask neighborSearchMask;
	public GameObject[] buildingPrefabs;
	public Transform[] mapDisplayBounds;
	Tile tempTile;
	public MyButton selectMapButton;
	public Transform previousMap;
	public Transform nextMap;
	public Transform legendSlotGroup;
	public CustomGameLegendSlot[] customGameLegends;
	public MyButton startCustomGameButton;
	public bool[] countedTeams;
	float invalidGameWarning;
	public Transform invalidGameText;
	//Custommap stuff ^^^

	public virtual void Awake() {
		// Time.timeScale persists across scene loads, so it is forced back to 1 for
		// deltaTime-driven animation and WaitForSeconds to run at normal speed.
		if (Time.timeScale != 1) {
			Time.timeScale = 1;
		}
		// Destroys the first two entries on every run, so the array needs at least two elements or
		// this throws.
		Destroy(iosOnlyButtons[0]);
		Destroy(iosOnlyButtons[1]);

		// Reuses a surviving DATABASE object when one exists. Otherwise it instantiates DBPrefab
		// and renames the copy so later Find calls locate it.
		if (GameObject.Find("DATABASE")) {
			DB = (Database) GameObject.Find("DATABASE").GetComponent(typeof(Database));
		} else {
			tempGO = (GameObject) Instantiate(DBPrefab);
			tempGO.transform.name = "DATABASE";
			DB = (Database) tempGO.GetComponent(typeof(Database));
		}

		// The cloud database is only looked up, never created, so DB_Cloud stays null when none
		// exists and later checks must allow for that.
		if (GameObject.Find("DATABASE_CLOUD")) {
			DB_Cloud = (Database) GameObject.Find("DATABASE_CLOUD").GetComponent(typeof(Database));
			attemptToGetLatestCloudSave();
		}

		// The camera starts one unit tighter than the default; the return-from-mode branches below
		// restore defaultOrthoSize.
		cameraLens.orthographicSize = defaultOrthoSize - 1f;

		float screenWidth = Screen.width;
		float screenHeight = Screen.height;
		float aspectRatio = screenWidth / screenHeight;

		// excessRatio measures how much narrower than the 1.778706 reference width/height the
		// screen is, scaled so a ratio 0.4446768 below it gives 1. Screens as wide or wider clamp
		// to 0. Example: aspectRatio = 1.5 gives 0.2787 / 0.4447 ≈ 0.627.
		float excessRatio = (aspectRatio - 1.778706f) * -1;
		// Wider screens give a negative value here, and that is zeroed so they get no shift and
		// full scale.
		if (excessRatio < 0.001f) {
			excessRatio = 0;
		}

		excessRatio /= 0.4446768f;

		float horizontalShift = -0.5f * excessRatio;
	
		lostFrontierArtAnchor.localPosition = new Vector3(horizontalShift, lostFrontierArtAnchor.localPosition.y, lostFrontierArtAnchor.localPosition.z);
		
		float titleShift = 2.9f * excessRatio;
		lostFrontierTextAnchor.localPosition = new Vector3(titleShift, lostFrontierTextAnchor.localPosition.y, lostFrontierTextAnchor.localPosition.z);

		// Shrinks the menus on narrow screens: excessRatio 0.627 gives 1 - 0.163 = 0.837, while
		// excessRatio 0 keeps scale 1.
		float scaledDimension = 1.0f - excessRatio * 0.26f;
		legendSelectMenuRoot.localScale = new Vector3(scaledDimension, scaledDimension, scaledDimension);
		legendSelectMenuRoot.localScale = new Vector3(legendSelectMenuRoot.localScale.x, legendSelectMenuRoot.localScale.x, legendSelectMenuRoot.localScale.x);

		// Every other menu root copies the legend-select scale so all panels shrink together.
		mapSelectMenuRoot.localScale = legendSelectMenuRoot.localScale;
		optionsScaleRoot.localScale = legendSelectMenuRoot.localScale;
		toastScaleRoot.localScale = legendSelectMenuRoot.localScale;
		customMapScaleRoot.localScale = legendSelectMenuRoot.localScale;
		customDetailsScaleRoot.localScale = legendSelectMenuRoot.localScale;

		draggingThreshold = screenWidth * 0.03f;
		swipeThreshold = screenWidth * 0.08f;
		dragFactor = 12.5f / screenWidth;

		
		// Both stored volumes multiply a 0.35 ceiling, so full music and master volume play at
		// 0.35.
		music.volume = 0.35f * DB.musicVolume * DB.masterVolume;
		music.Play();


		// The legend-select menu starts hidden at zero scale and is pushed to z -15.
		legendSelectMenuScaleRoot.localScale = new Vector3(0, 0, 0);
		legendSelectMenuScaleRoot.localPosition = new Vector3(legendSelectMenuScaleRoot.localPosition.x, legendSelectMenuScaleRoot.localPosition.y, -15);

		// Pins side to the left edge of the view, vertically centred.
		side.position = cameraLens.ViewportToWorldPoint(new Vector3(0f, 0.5f, 0f));

		// The flag is cleared first so a later load of this scene goes to the main menu. Setting
		// warmupTimer to 10 suppresses the title and tap prompt.
		if(DB.returningFromStoryMode) {
			DB.returningFromStoryMode = false;
			DB.unlockPerks();
			saveAndUpdateCloud();
			warmupTimer = 10;
			cameraLens.orthographicSize = defaultOrthoSize;
			StartCoroutine(forceStoryMap ());
			StartCoroutine(levelUpToast(1));
		}
		else if (DB.returningFromChallengeMode) {
			DB.returningFromChallengeMode = false;
			DB.unlockPerks();
			saveAndUpdateCloud();
			warmupTimer = 10;
			cameraLens.orthographicSize = defaultOrthoSize;
			StartCoroutine(forceChallengeMap ());
			StartCoroutine(levelUpToast(1));
		}

		DB.unlockStoryMode();
	}

	/// <summary>
	/// The short wait lets Awake finish before the main menu is dismissed and map select begins.
	/// </summary>
	public virtual IEnumerator forceStoryMap() {
		yield return new WaitForSeconds((0.01f));
		showMainMenu = false;
		StartCoroutine(startStorySelectSequence());
	}

	public virtual IEnumerator forceChallengeMap() {
		yield return new WaitForSeconds((0.01f));
		showMainMenu = false;
		StartCoroutine(startChallengeSelectSequence());
	}

	public virtual void Update() {
		// The store's answers arrive on the boosters; processPurchases acts on them.
		StartCoroutine(processPurchases());

		// Caps the timer at 5; a timer already at 5 or above, including the value 10, is left
		// untouched.
		if (warmupTimer < 5) {
			warmupTimer += Time.deltaTime;
			if (warmupTimer > 5) warmupTimer = 5;
		}

		// On a normal start the title shows after 1.5 seconds and the tap prompt after 4.5
		// seconds.
		if (warmupTimer > 1.5f && warmupTimer < 10) {
			showLostFrontier = true;
		}

		if (warmupTimer > 4.5f && warmupTimer < 10) {
			showTapToContinue = true;
		}

		// lockInput blocks only input; the fader, UI, portrait and music animations below keep
		// running.
		if(!lockInput) {
			PlayerInput();
		}

		faderAnimation();
		UIAnimation();
		animatePortraits();
		FadeMusic();


		// Every mini hero gets mapUpdate once per frame, so each array entry must be non-null.
		for(var i = 0; i < miniHeroes.Length; i++) {
			miniHeroes[i].mapUpdate();
		}

		// Hides spinny3 once the cloud database reports ready; it is skipped when no cloud
		// database was found.
		if (DB_Cloud && DB_Cloud.cloudReady && spinny3Renderer.enabled) {
			spinny3Renderer.enabled = false;
		}

		if (CloudDataTransfer_Load.text != "_") {
			DB.load(CloudDataTransfer_Load.text);
			CloudDataTransfer_Load.text = "_";
		}
	}
}
