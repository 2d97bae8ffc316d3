/*
 * Runs a turn-based grid game scene and its map editor from a single MonoBehaviour that holds the
 * scene references and the per-faction settings. Awake finds or creates the DATABASE object,
 * copies four factions' setup from it, sizes the cameras for the screen's aspect ratio and pins
 * the UI anchors to the screen corners, then loads a map or builds a fresh grid. Each frame,
 * Update either runs the editor's painting controls or the game flow: cinematic steps, the victory
 * or defeat screen, AI or player turns, and a warmup that plays the round-start animation, starts
 * music and cinematics, and then resupplies. It then calls RemoteUpdate on each live unit in
 * masterUnitArray, and LateUpdate calls RemoteLateUpdate on each enabled grid tile.
 */
using UnityEngine;

[System.Serializable]
public partial class MotherBrain : MonoBehaviour {
	

		public float unitMoveSpeed = 1;
/// <summary>
/// One-based faction number: every per-faction lookup in this class uses activeFaction - 1, so
/// faction 1 reads slot 0 of players, legends and flagColors.
/// </summary>
public int activeFaction = 1;
/// <summary>
/// Compared with the map's allowedTurns for the rounds bonus star, and the map's first cinematic
/// can only fire while this is 1.
/// </summary>
public int currentRound = 1;
	public TextMesh currentRoundText;
	/// <summary>
	/// Awake copies slots 0 to 3 of players, teams, legends, legendPowers and handicap from the
	/// database, so each of these arrays needs at least four entries.
	/// </summary>
	public PlayerStatus[] players;
	public int[] teams;
	public int[] money;
	public LegendEnum[] legends;
	public LegendPowerSetting[] legendPowers;
	public int[] handicap;
	
	//must be a float
	public float[] dayIncome;
	public float[] nightIncome;
	public int[] wagonHealingPower;
	public bool[] resupplyFromStructures;
	public float[] structureShields;
	public int[] graveyardHeals;
	public float[] graveyardArmor;
	
	public Transform portraitSpriteOpacity;
	public Renderer portraitSpriteRenderer;
	
public Vector3[] lastLook;
	public Tile selectedTile;
	public bool editorMode = true;
	
	public Animator roundStartAnimation;
	public bool day = true;
	
	public Database DB;
	public TerrainType terrainBrush;
	public DoodadType doodadBrush;
	public BuildingType buildingBrush;
	public UnitType unitBrush;
	
	public PaintMode paintMode;
	public LayerMask neighborSearchMask;
	
	public GameObject[] doodadPrefabs;
	public GameObject[] buildingPrefabs;
	public GameObject[] unitPrefabs;
	
	public PriceList[] priceLists;
	public BuildPositions[] buildPositions;
	
	public Unit[] unitPreviews;
	
	public TextMesh editorText;
	public GameObject tilePrefab;
	public Grid grid;
	public Transform worldBorderSW;
	public Transform worldBorderNE;
	
	public Camera cameraLens;
	public Camera cameraLensNight;
	public Transform cameraTransform;

	public Transform viewBorderSW;
	public Transform viewBorderNE;
	public Transform cameraBorderHelper;
	public Vector2 cameraBorderDistance;
	public Transform endTurnHelper;
	
	/// <summary>
	/// Scratch reference reused by Awake and the editor for whatever object was just instantiated.
	/// </summary>
	private GameObject tempGO;
	
	//raycast details
	private Ray ray;
/// <summary>
/// Shared raycast result, overwritten by every raycast that writes to it.
/// </summary>
public RaycastHit hit;
	private Tile tempTile;
 public LayerMask tileMask;
 public LayerMask doodadMask;
 public LayerMask UIMask;

//touch controls
	private float draggingThreshold;
/// <summary>
/// Replaced in Awake by 12.5 / Screen.width, which scales with the screen; a 1920-pixel-wide screen
/// gives about 0.0065.
/// </summary>
private float dragFactor = 0.016f;
	private float pixelsPerWorldUnit;
	
	public Transform UIBottomLeft;
	public Transform UIBottomRight;
	public Transform UITopLeft;
	public Transform UITopRight;
	public Transform UIBottomMid;
	
	
	
	//effects
		public Effect tileSelectEffect;
		public Effect tombstoneEffect;
		
		//audio
		public AudioListener audioListener;
		
		//text UI
		public Effect waitTextEffect;
		public Effect undoTextEffect;
		public Effect attackTextEffect;
		public Effect assistTextEffect;
		public Effect moveTextEffect;
		public Effect recruitTextEffect;
		
		//fader
		public Renderer fader;
		public bool fade = false;
		public float fadeSpeed = 1;
		
		
		//resupply animation
		public bool turnWarmup = true;
		/// <summary>
		/// Counted down in Update during warmup; once it reaches zero it is held at 0.
		/// </summary>
		private float turnWarmupTimer = 1.75f;
		/// <summary>
		/// Ensures the round-start animation and portrait setup run only once per warmup.
		/// </summary>
		private bool roundStartAnimationPlaying = false;
		
		//inputs
		private bool lockInput = false;
		
		//cinematic cutscenes
		private int currentCinematicStep = 0;
		/// <summary>
		/// Once set, the warmup never starts a cinematic again.
		/// </summary>
		private bool triggeredCinematicAlready = false;
		public bool fireFirstCinematic = true;
		
		
		//tutorial
		public Vector2 restrictInputToTile;
		
	/// <summary>
	/// Set before the victory screen coroutine starts, so the victory and defeat branches in Update
	/// start it only once.
	/// </summary>
	private bool victoryScreenEnabled = false;
	/// <summary>
	/// While true, the warmup skips the cinematic and the resupply and clears turnWarmup itself.
	/// </summary>
	private bool resuming = false;
	
	/// <summary>
	/// Rebuilt by UpdateMasterUnitArray. Entries can turn null once their units are destroyed, so
	/// Update checks each one before use.
	/// </summary>
	public Unit[] masterUnitArray;
	
	public int cashDisplayCurrent = 0;

	private int availableUnitCount = 0;
	
	//resupply effects
	private bool resupplyActive = false;
	
	
	private Texture tex;
	private RenderTexture renderTex;
	private float fadeAlpha = 0;
	private bool transitionsOff = false;
	
	
	private Transform draggingDoodad;
	
	//camera controls
	private float scrollSpeed = 9;
	
	public LayerMask unitPurchaseMask;
		public LayerMask menuMask;
		public LayerMask absorbMask;
		
		//input controls
		private int TouchCount;
		private int previousFrameTouchCount;
		private Vector2 TouchPosition;
		private Vector2 contactPosition;
		private bool dragMode;
		private Vector3 cameraStartPosition;
		private Vector3 cameraTargetPosition;
	
	//gameplay
	
	//moving
	public bool moveInProgress = false;
	
	//combat
	private Unit attackingUnit;
	
	//purchasing
	public Unit consideringPurchase;
	
	//cornermenu
	private bool cornerMenuOpen = false;
	
	
	//tutorial stuff
	public Tile lastTappedTile;
	public bool purchaseTutorial = false;
	public bool advanceCinematicOnFingerDown = false;
	
	public bool attackMode = false;
	private bool autoConHeal;
	private bool autoConBuff;
	private bool autoConCliff;
	public bool selectingEnemy = false;
public AudioSource[] movementSound;  // Assumes that all of the sounds are sent to the same mixer etc
	private Unit selectedUnit;
	public Tile[] tilesToTest;
	public Tile[] tilesToTestNext;
	public Tile[] tempPath;

	private bool undoAvailable;
	
	public bool moveSoundFade = false;
private bool autoCon;
	private bool autoConBuilding;
	private bool cinematicMoveInProgress = false;
	public bool finalizePurchaseTutorial = false;
	
	private string lastLoadedMusic;
	private bool turnEnding = false;
	
	//sound effects	
	public AudioSource[] speakers;
	private int nextSpeaker;
	public SoundMachine soundPool;
	
	
	//combat preview UI and functions
	
	//wrapper
	public Transform damagePreviewWindow;
public Transform damagePreviewTextGroup;

public Animator damagePreviewAnimator;

	//text
	public TextMesh[] damagePreviewText;
	public Transform damagePreviewTextCenter;

	
	//bg dropdown
public SpriteRenderer damagePreviewRenderer;
	public Sprite[] damagePreviewBackdrops;
	
	//numbers
public Renderer[] damageNumberRenderers;
	public Material[] damageNumberMaterials;
	public bool conTutorial;
	private Tile conningCliff;
	public Building attackingBuilding;
private float damagePreviewFlashTimer;
	public Renderer damagePreviewFlash;
	
	
	//effects
		private bool combatInProgress = false;
		public Effect damageNumbers;
		public TextMesh[] damageNumbersText;
		public Effect healingNumbers;
		public TextMesh[] healingNumbersText;
		public Effect captureEffect;
		public Sprite[] blueGlowSprites;
		public Sprite[] yellowGlowSprites;
		public Sprite[] redGlowSprites;
		public Sprite[] greenGlowSprites;
		public Sprite[] clearGlowSprites;
		public bool combatTutorial;
		public bool captureCompleteTutorial;
	//hit effect position
	public Vector3 hitEffectPosition;
	private int currentAIPass;
	private float nextUnitDelay = 1.5f;
	private float purchaseDelay;
	private bool AIpurchaseMode = false;

private bool aggroDefenders = true;
	public bool riflemanTutorial;
	
	//ai
	 public Unit bestTarget;
	public Tile bestTile;
	public int storedComparisonScore;
	public Tile bestCapture;
	public bool considerOccupiedSlots;
	public Transform targetMarker;
	public Transform tileMarker;
	
	//music
	public AudioSource musicSpeaker;
	private float mostRecentAdjust = 0.35f;
	
	private bool fadeMusic = false;
	
	public Transform infoPanelIconRoot;
	public Renderer[] infoPanelSnakeOilArrow;
public Animator infoPanelSnakeOilAnimator;
public TextMesh infoPanelSnakeOilText;

	public bool showNextButton;
	public Transform nextButtonRoot;
	
	public bool showObjectives;
	public Transform[] objectiveStars;
	public Renderer[] bonusStars;
	public TextMesh[] objectiveText;
	
	
	//xp
	public Transform[] xpBars;
	public Transform levelUpText;
	public Renderer levelUpGlow;
	public bool showXPBar;
	public Transform xpBarRoot;
	public Renderer xpPortrait;
	
	//victory screen
public Animator victoryScreenAnimation;
	public Transform victoryScreenRoot;
	public int killsByPlayer;
	public int deathsByPlayer;
	
	//lastlook
	public Transform tutorialArrow;

	//buy unit UI
	public Renderer menuIcon;
public Renderer ffIcon;
public TextMesh unitCountText;
	

	private bool unitPurchaseMode;
	public 	UnitPurchaseSlot[] unitPurchaseSlots;
	public 	Transform firstRow;
	public 	Transform secondRow;
	public 	Transform[] unitBuyName;
	public 	TextMesh[] unitBuyNameText;
	public 	Renderer unitBuyNameTextRenderer;
	public Renderer priceTextRenderer;
	public 	Material[] priceMaterials;
	public 	TextMesh unitBuyDescriptionText;
	public 	int truePrice;
	public 	bool finalizingPurchase = false;
	public TextPrint dialogText;
	
	
	
	//TOP LEFT Menu
	public GameObject DBPrefab;
	
	public Transform roundStartTextAnchor;
	
	public MyButton[] menuButtons;
	public AttackAnimation[] attackAnimationList;
	public UnitPermission[] unitPermissions;
	public TextMesh[] unitInfoText;
	public TextMesh[] cashText;
	public Renderer[] cashRenderers;
	public Animator cashAnimator;
	
	
	public Transform cornerMenuAnchor;
	public Transform cornerMenuButtonAnchor;
	public Transform descriptionWindowAnchor;
	public Transform unitPurchaseAnchor;
	public Renderer unitPurchaseBG;
	public Transform unitPriceAnchor;
	public Transform shopCancelAnchor;
	
	public bool showCancelButton;
	public bool showUnitPrice;
	public bool showUnitPurchaseWindow;
	public bool showDescriptionWindow;
	public bool showTopLeft;
	public bool showBottomRight;
	
	//flag
	public Texture2D[] flagColors;
	public Renderer flagRenderer;
	public Transform topLeftUIAnimator;
		public Transform bottomRightUIAnimator;
		
		//global effect registry
		public Effect[] globalEffects;
		
 public LayerMask cancelMask;
	//cinematic mode
	public bool cinematicMode;
	public Transform dialogWindow;
	

	
	//xp 
	 private int bestStoredComparisonScore = -10000;
	private bool animateXPBar = false;
	private float currentXP;
	private float neededXP;
	public Transform xpGainTextTran;
	public TextMesh[] xpGainText;
	/// <summary>
	/// A value of -1 means no cinematic; the warmup sets it from the map's firstCinematic.
	/// </summary>
	public int activeCinematic = -1;
	 /// <summary>
	 /// While above zero, this branch takes priority over every other branch of the game-mode
	 /// Update.
	 /// </summary>
	 private float cinematicDelay;
	public PortraitSlotBits[] portraitSlots;
	public Texture2D[] portraitTextures;
	/// <summary>
	/// Free slots hold (-1,-1); the editor writes a tapped tile's (row, column) into the first free
	/// slot.
	/// </summary>
	public Vector2[] cinematicTiles;
	public Transform[] cinematicTileLabels;
	public bool playingFinalCinematic = false;
	public bool victory = false;
	public bool defeat = false;
	public Renderer[] stars;
	public Renderer[] starGlows;
	public Renderer[] starHoles;
	public TextMesh[] victoryText;
	public int lastSelectedArrayMember;
	public Transform achievementCommunication;


	
	//team checker
	public bool[] countedTeams;

	/// <summary>
	/// Fills the six objective texts in pairs, each odd index copying the entry before it, and
	/// toggles the two bonus stars. Star 0 stays lit while deathsByPlayer is no more than the map's
	/// allowedDeaths, and star 1 while currentRound is no more than allowedTurns. For example, with
	/// allowedTurns 10, round 11 turns star 1 off.
	/// </summary>
	public void updateObjectives() {
		
		objectiveText[0].text = "- Defeat All Enemies";
		
		objectiveText[1].text = objectiveText[0].text;
		
		// The limit is shown as "less than" the allowed count plus one: allowedDeaths 2 prints "-
		// Less Than 3 Casualties", and 0 gets its own wording.
		if(DB.maps[DB.levelToLoad].allowedDeaths == 0)
		objectiveText[2].text = "- 0 Casualties";
		else
		objectiveText[2].text = "- Less Than " + (DB.maps[DB.levelToLoad].allowedDeaths+1) + " Casualties";
		objectiveText[3].text = objectiveText[2].text;
		
		// allowedTurns 10 prints "- Less Than 11 Rounds".
		objectiveText[4].text =  "- Less Than " + (DB.maps[DB.levelToLoad].allowedTurns+1) + " Rounds";
		objectiveText[5].text = objectiveText[4].text;
		
		
		//players
		if(DB.maps[DB.levelToLoad].allowedDeaths < deathsByPlayer)
		bonusStars[0].enabled = false;
		else
		bonusStars[0].enabled = true;
		
		
		//turns
		if(DB.maps[DB.levelToLoad].allowedTurns < currentRound)
		bonusStars[1].enabled = false;
		else
		bonusStars[1].enabled = true;
	}
	
	
	public void Awake () {
		
		//LOAD THE DATABASE

		if(GameObject.Find("DATABASE"))
		{
			
			// Reuses the existing DATABASE object, so its settings are kept.
			DB = GameObject.Find("DATABASE").GetComponent(typeof(Database)) as Database;
		}
		else
		{
			// Naming the new copy "DATABASE" lets a later GameObject.Find with that name locate it
			// instead of creating another.
			tempGO = Instantiate(DBPrefab);
			tempGO.transform.name = "DATABASE";
			DB = tempGO.GetComponent(typeof(Database)) as Database;
		}
		
			
		// Only these five per-faction arrays come from the database; money, incomes and the other
		// per-faction arrays keep their inspector values.
		for(int a = 0 ; a < 4 ; a++)
		{
			legends[a] = DB.activeLegends[a];
			players[a] = DB.activePlayers[a];
			teams[a] = DB.activeTeams[a];
			legendPowers[a] = DB.legendPowers[a];
			
			handicap[a] = DB.handicap[a];
		}

			
			float screenHeight = Screen.height;
			float screenWidth = Screen.width;
			
			// The aspect ratio is width over height; a 1920x1080 screen gives about 1.778.
			float realAspect = screenWidth/screenHeight;
			// Compensation grows as the screen gets narrower than the reference value. Screens at
			// or wider than the reference end up below 0.001 and are clamped to 0, which leaves
			// the size at 3.5.
			float compensation = (realAspect - 1.778706f) * -1;
			
			if(compensation < 0.001f)
			compensation = 0;
			
			//determine how much to compensate for
			compensation /= 0.4446768f;
			
			//16:9 is between 1.77 and 1.78, assume 1.777
			cameraLens.orthographicSize = 3.5f + (1.2f * compensation);
			// Keeps the night camera's view the same size as the day camera's. Worked example: at
			// 16:10 (1.6), the compensation is 0.1787 / 0.4447 = 0.402, so the size is 3.5 + 0.48,
			// about 3.98. At 4:3 (1.333), it is about 1.0, giving about 4.70.
			cameraLensNight.orthographicSize = cameraLens.orthographicSize;

		
		// The anchors are placed after the orthographic size is set, because ViewportToWorldPoint
		// depends on it.
		if(!editorMode)
		{
			// Viewport (0,0) is bottom-left and (1,1) is top-right; z is the distance in front of
			// the camera, so the bottom-right anchor sits one unit further back than the others.
			UIBottomRight.position = cameraLens.ViewportToWorldPoint(new Vector3(1,0,4));
			UIBottomLeft.position = cameraLens.ViewportToWorldPoint(new Vector3(0,0,3));
			UITopLeft.position = cameraLens.ViewportToWorldPoint(new Vector3(0,1,3));
			UITopRight.position = cameraLens.ViewportToWorldPoint(new Vector3(1,1,3));
			UIBottomMid.position = cameraLens.ViewportToWorldPoint(new Vector3(0.5f,0,3));
			
			
			
		
			// Marks the top-right corner of the view at zero depth.
			cameraBorderHelper.position = cameraLens.ViewportToWorldPoint(new Vector3(1,1,0));
			
			//get the distances
			cameraBorderDistance.x = cameraBorderHelper.position.x - cameraTransform.position.x;
			cameraBorderDistance.y = cameraBorderHelper.position.z - cameraTransform.position.z;
				
				
			
		
		}
		
		//set targets
		cameraTargetPosition = cameraTransform.position;
		
		// The drag threshold is 3% of the screen width: 57.6 pixels on a 1920-wide screen.
		draggingThreshold = Screen.width * 0.03f;
		dragFactor = 12.5f / Screen.width;
		
		
		cameraConfig();
		
		if(editorMode)
		{
			(editorText.GetComponent(typeof(Renderer)) as Renderer).enabled = true;
			editorText.text = terrainBrush.ToString();
		}
		
		
		
		
		
		//load the level
		if(DB.levelToLoad != -1)
		{	
			// A levelToLoad of -1 means no level was chosen, so an empty grid is generated
			// instead.
			loadMap(DB.levelToLoad,DB.loadingSuspendedMap);
		}
		else
		{
			generateGrid();
		}
		
		// Runs after either branch, so the board is drawn whether it was loaded or generated.
		drawTerrain();
				
		preloadPortraits();
		
		//set the xp portrait
		if(legends[0] != LegendEnum.empty && !editorMode)
		{
			// The XP portrait always shows faction 1's legend, using the legend's portrait index
			// into portraitTextures.
			xpPortrait.material.mainTexture = portraitTextures[ (int)DB.legends[(int)legends[0]].portrait ];
		
		}				
		
		if(!editorMode)
		applyGlobalPerks(DB.allUpgradesActive);
		
		// endTurnHelper is kept only when levelToLoad is 3.
		if(DB.levelToLoad != 3 && endTurnHelper)
		Destroy(endTurnHelper.gameObject);
		
		// With neither a challenge nor a story chapter active, menu button 2 is relabelled in both
		// its texts and its ready and confirmed strings.
		if(!editorMode && DB.activeChallengeChapter == -1 && DB.activeStoryChapter == -1)
		{		
			menuButtons[2].myText[0].text = "Quit Game";
			menuButtons[2].myText[1].text = menuButtons[2].myText[0].text;
			menuButtons[2].readyString = menuButtons[2].myText[0].text;
			menuButtons[2].confirmedString = menuButtons[2].myText[0].text;
		}
		
		
	}
	
	public void Update () {
		if(editorMode)
		editorControls();
		else//GAMEMODE
		{
				if(Input.GetKeyDown("v"))
				{
					victory = true;
					victoryScreenEnabled = true;
					lockInput = true;
					StartCoroutine(victoryScreen(true));
				}
				
				
				
				if(Input.GetKey("d"))
				cameraTargetPosition.x += 1*Time.deltaTime;
			
			
				// The victory check waits until the turn has warmed up and stops once victory is
				// set.
				if(!victory && !turnWarmup)
				checkForVictory();
			
				
				//CINEMATIC DELAY
				if(cinematicDelay > 0)
				{
					//the delay only counts down while no move is in progress
					if(!moveInProgress)
					cinematicDelay -= Time.deltaTime;
					
					// Resetting to exactly 0 makes the outer check fail next frame, so each expiry
					// advances the cinematic by only one step.
					if(cinematicDelay <= 0)
					{
						cinematicDelay = 0;
						currentCinematicStep += 1;					
						executeCinematicStep();
					}
					
				}
				
				else if(cinematicMode)
				{
					// In cinematic mode, player input is read without checking lockInput.
					PlayerInput();
				
				}
				else if (victory && !victoryScreenEnabled)
				{
					// lockInput is set here so the player branch stops taking input once the
					// result screen starts.
					victoryScreenEnabled = true;
					lockInput = true;
					StartCoroutine(victoryScreen(true));
			        }
				else if (defeat && !victoryScreenEnabled)
				{
					victoryScreenEnabled = true;
					lockInput = true;
					StartCoroutine(victoryScreen(false));
				}
				else if(!turnWarmup && ! defeat && !victory)
				{
				
				
					//IF THIS IS AN AI, USE THE AI FUNCTIONS
					if(players[activeFaction - 1] == PlayerStatus.AI)
					{
						// AI factions run these three calls every frame of their turn.
						AggroDefenders();
						AI();
						FastForwardCommand();
					}
					else if(players[activeFaction - 1] == PlayerStatus.defeated)
					StartCoroutine( endTurn(false) );
					//IF THING IS A PLAYER, USE THE PLAYER FUNCTIONS
					else
					{
						
						// lockInput blocks player input while the result screen runs.
						if(!lockInput)
						{	
							PlayerInput();
						}
					}
				}
				else if(turnWarmup && !fader.enabled)
				{
					
				
					//STORY 
					
					//NORMAL ROUNDS
					//TURN NOT WARMED UP YET									
					if(resuming == false && fireFirstCinematic && currentRound == 1 && activeFaction == 1 && DB.maps[DB.levelToLoad].firstCinematic != -1)
					{
						// The map's first cinematic runs at most once: only in round 1, on faction
						// 1's turn, when not resuming and when the map defines one. It skips the
						// timer, and clearing fireFirstCinematic keeps it from firing again.
						startMusic();
						
						fireFirstCinematic = false;
						cinematicMode = true;
						currentCinematicStep = 0;
							activeCinematic = DB.maps[DB.levelToLoad].firstCinematic;
							executeCinematicStep();
					
					}
					else
					{
						// The timer counts down even while the round-start animation plays;
						// everything below waits for it to reach zero.
						turnWarmupTimer -= Time.deltaTime;
						
						
						if(!roundStartAnimationPlaying)
						{
						
							// Playing "effect" on layer 0 from normalized time 0 restarts the
							// animation from the beginning.
							roundStartAnimation.Play("effect",0,0);
							roundStartAnimationPlaying = true;
							
							// Factions with no legend show no portrait, and the round text shifts
							// left into the space the portrait would use.
							if(legends[activeFaction - 1] != LegendEnum.empty)
							{
								//player color
								portraitSpriteRenderer.material.mainTexture = portraitTextures[(int)DB.legends[(int)legends[activeFaction - 1]].portrait] ;
								
								//move
								roundStartTextAnchor.localPosition = new Vector3(0,-0.6f,4);
							}
							else
							{
								//player color
								portraitSpriteRenderer.material.mainTexture = null ;
							
								//move
								roundStartTextAnchor.localPosition = new Vector3(-1,0,4);
							}
						}
						
						// When the timer expires, the end-of-warmup cinematic check runs, as long
						// as no cinematic is active and none has run yet.
						if(turnWarmupTimer <= 0 && !cinematicMode && !triggeredCinematicAlready)
						{
							
							
							startMusic();
							
							
							//NON STORY CINEMATIC (used for victory/defeat speech mostly)
							if(!resuming)
							{
							
							currentCinematicStep = 0;
							startCinematic();
							
								if(cinematicMode)
								{
								
									//PLAY THIS CINEMATIC ONLY ONCE, NO MATTER WHAT - otherwise you'd have to worry about winning and losing
									triggeredCinematicAlready = true;
									
									// startCinematic decides whether a cinematic applies; the
									// first step runs only if it switched cinematicMode on.
									executeCinematicStep();
								}
							}
						}
				
						//RESUPPLY AND SHIT
						//when the warmup timer expires
						if(turnWarmupTimer <= 0 && !cinematicMode && !resupplyActive)
						{
						
							
							
							// The flag texture is chosen by faction, so flagColors needs one entry
							// per faction.
							flagRenderer.material.mainTexture = flagColors[activeFaction - 1];
							
							showTopLeft = true;
							
							
							//MENU OR FAST FORWARD ICON
							if(players[activeFaction - 1] == PlayerStatus.player)
							{
							// Human players get the menu icon; any other player status shows the
							// fast-forward icon.
							menuIcon.enabled = true;
							ffIcon.enabled = false;
							}
							else
							{
							menuIcon.enabled = false;
							ffIcon.enabled = true;
							}
							
							
							//resupply unless resuming
							if(!resuming)
							{
								// Resupply is handed to the giveGold coroutine, which ends the
								// warmup later.
								updateAvailableUnitCount();
								
								//RESUPPLY
								StartCoroutine(giveGold());
							}
							else
							{
								// A resumed game skips resupply and ends the warmup at once.
								updateAvailableUnitCount();
								turnWarmup = false;
								resuming = false;
								fireFirstCinematic = false;
							}
								
							
							// The timer is held at 0 so the expiry checks above stay true until
							// giveGold clears turnWarmup.
							turnWarmupTimer = 0;
							
							
						}
					}
					
				}
			
		}
		
		//MISC/general
		if(!editorMode)
		misc();
		
		// These helpers run every frame in both modes; only misc is limited to game mode.
		FadeMusic();
		crossFadeAnimation();
		cameraAnimation();
		UIAnimation();
		
		// The null check also skips destroyed units, which Unity's overloaded bool test reports as
		// false.
		for(int a = 0 ; a < masterUnitArray.Length ; a++)
		if(masterUnitArray[a])
		masterUnitArray[a].RemoteUpdate();
		
		
		
	}
	
	public virtual void editorControls()
	{
		// The brush and paint mode are set from outside (the inspector), so the brush text, the
		// cinematic tile labels and the defenders are shown anew each frame.
		if(paintMode == PaintMode.terrain)
		editorText.text = terrainBrush.ToString();
		else if(paintMode == PaintMode.doodads)
		editorText.text = doodadBrush.ToString();
		else if(paintMode == PaintMode.buildings)
		editorText.text = buildingBrush.ToString();
		else if(paintMode == PaintMode.units)
		editorText.text = unitBrush.ToString();
		else
		editorText.text = paintMode.ToString();
		
		updateCinematicTileLabels(paintMode == PaintMode.cinematicTiles);
		displayDefenders();
		
		ray = cameraLens.ScreenPointToRay(Input.mousePosition);
		
		// The right or middle button removes the doodad under the pointer; DoodadDelete marks the
		// doodads while either is held.
		if(paintMode == PaintMode.doodads && (Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2)))
		{
			// Only doodads are hit, within 10 world units of the camera ray.
			if(Physics.Raycast(ray,out hit,10,doodadMask))
			{
				Destroy(hit.transform.gameObject);
				drawTerrain();
			}
		}
		else if(Input.GetMouseButtonDown(0) && Physics.Raycast(ray,out hit,10,tileMask))
		{
			// The clicked tile is cached in tempTile so each paint mode below can edit it.
			tempTile = hit.transform.GetComponent<Tile>();
			
			if(paintMode == PaintMode.terrain)
			tempTile.terrain = terrainBrush;
			else if(paintMode == PaintMode.doodads)
			{
				// Named by its prefab index and placed at the tapped point, as loadMap reads it.
				tempGO = Instantiate(doodadPrefabs[(int)doodadBrush]) as GameObject;
				tempGO.transform.name = ((int)doodadBrush).ToString();
				tempGO.transform.position = new Vector3(hit.point.x, tempGO.transform.position.y, hit.point.z);
			}
			else if(paintMode == PaintMode.buildings)
			{
				// A building or unit painted on a tile replaces the one standing there.
				if(tempTile.building)
				Destroy(tempTile.building.gameObject);
				// New buildings and units belong to whichever faction is currently active.
				tempGO = Instantiate(buildingPrefabs[(int)buildingBrush]) as GameObject;
				Building newBuilding = tempGO.GetComponent(typeof(Building)) as Building;
				newBuilding.faction = activeFaction;
				tempTile.building = newBuilding;
				newBuilding.myTile = tempTile;
				tempGO.transform.position = tempTile.myTransform.position;
			}
			else if(paintMode == PaintMode.units)
			{
				if(tempTile.unit)
				Destroy(tempTile.unit.gameObject);
				tempGO = Instantiate(unitPrefabs[(int)unitBrush]) as GameObject;
				Unit newUnit = tempGO.GetComponent(typeof(Unit)) as Unit;
				newUnit.DB = DB;
				newUnit.faction = activeFaction;
				tempTile.unit = newUnit;
				newUnit.myTile = tempTile;
				newUnit.updateFactionArt();
				tempGO.transform.position = tempTile.myTransform.position;
				// Destroy is deferred to the end of the frame, so a replaced unit can still be
				// listed here. It reads as null afterwards and Update skips it.
				UpdateMasterUnitArray();
			}
			else if(paintMode == PaintMode.cinematicTiles)
			{
				// The tile takes the first unused slot, (row, column) as loadMap reads it.
				for(int a = 0 ; a < cinematicTiles.Length ; a++)
				if(cinematicTiles[a] == new Vector2(-1,-1))
				{
					// When every slot is taken, the click adds nothing.
					cinematicTiles[a] = new Vector2(tempTile.r,tempTile.c);
					break;
				}
			}
			else if(paintMode == PaintMode.defend && tempTile.unit)
			tempTile.unit.defending = !tempTile.unit.defending;
			
			// drawTerrain redraws the board and, in editor mode, saves the map to DB.editorMap.
			drawTerrain();
		}
	}
	
	/// <summary>
	/// Rebuilds masterUnitArray from every active object tagged "Unit". A tagged object without a
	/// Unit component leaves a null entry.
	/// </summary>
	public void UpdateMasterUnitArray()
	{
		GameObject[] allUnitsArray;

		
		allUnitsArray = GameObject.FindGameObjectsWithTag("Unit");
		masterUnitArray = new Unit[allUnitsArray.Length];
		
		for(int a = 0 ; a < allUnitsArray.Length ; a++)
		masterUnitArray[a] = allUnitsArray[a].GetComponent(typeof(Unit)) as Unit;

	}
	
	
	/// <summary>
	/// Runs after every Update this frame, so tiles see the units' positions for this frame. It
	/// goes row by row through the grid and skips null or disabled tiles.
	/// </summary>
	public void LateUpdate() {
		
			for(int a = 0 ; a < grid.row.Length ; a++)
			{
			
				for(int b = 0 ; b < grid.row[a].column.Length ; b++)
				{
					if(grid.row[a].column[b] && grid.row[a].column[b].enabled)
					grid.row[a].column[b].RemoteLateUpdate();
				}
			}

		
		
	}
}
