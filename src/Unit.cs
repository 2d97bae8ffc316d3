/*
 * Holds one map piece's stats, perk modifiers, art and health bar, and drives its movement,
 * animation, combat math and death on the grid. Awake caches the transform and finds the
 * MOTHERBRAIN and DATABASE objects by name; most methods later read motherBrain for the day flag,
 * speeds, sounds, effects, money and shields. A move runs truncatePath to trim animationPath, then
 * walkPath, then pathAnimation each frame through RemoteUpdate, until a null path entry ends the
 * walk and motherBrain.resolveMove is called. The calculate methods do not return values; they
 * leave results in minPotential and maxPotential, using checkAuraBuffing and checkShielding.
 * applyPerks adds legend perk powers onto the stat fields.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Unit : MonoBehaviour
{

	/// <summary>
	/// Read by mapUpdate: while set, the unit slides along x toward this transform's x at 7 units
	/// per second, and the field is cleared on arrival.
	/// </summary>
	public Transform targetMapNode;
	 public int 		fleeThreshold	= 20;//for ai

	
	public int 			AIPriority;
	public int 			snakeOilPriority;
	public PriorityInfo priorityInfo;
	
	public bool 		UIelement;
	public string 		displayName;
	public string 		description;

	//movement and perks stuff for the unit...

	
	public AIType 		AI;
	public AIState 		state;
	public bool 		longRange;
	public bool 		canMoveAndAct		= true;
	/// <summary>
	/// Used by calculateDamage to soften the damage lost to missing health: 0 keeps the full loss
	/// and 1 removes it. With health 50 and tenacity 0.5 the unit hits at 0.75 of full strength
	/// instead of 0.5.
	/// </summary>
	public float 		tenacity;
	public bool 		alwaysFullCapturePower;
	public bool 		alwaysDoFullHealing;
	
	public bool 		turnDone;
	
	/// <summary>
	/// Found by name in Awake and left null if no object called MOTHERBRAIN exists.
	/// </summary>
	private MotherBrain	motherBrain;
	public Database 	DB;
	
	public bool 		legend;
	public UnitType 	unitType;
	
	/// <summary>
	/// The tile this unit stands on; die clears that tile's unit only if it still points back at
	/// this unit.
	/// </summary>
	public Tile 		myTile;
	public Transform 	myTransform;
	/// <summary>
	/// Kept disabled except during jiggle, which turns it on for one second that RemoteUpdate
	/// counts down.
	/// </summary>
	public Animator 	myJiggler;
	
	/// <summary>
	/// Compared against each path tile's moveCost in truncatePath; movementRange perks add to both
	/// this and baseMovementRange.
	/// </summary>
	public int 			movementRange 		= 4; //this defines how far a unit can move...
	public int 			baseMovementRange 	= 4; //this defines how far a unit can move...
	public int 			bonusMoveAtNight;
	public int 			bonusMoveDay;
	public int 			bonusMovementWhileOiled;
	public int 			movementSound;
	/// <summary>
	/// Indexed by terrain; the ignoreDifficultTerrain perk copies the cost at index 0 over indices
	/// 4 and 5.
	/// </summary>
	public int[]  		movementCosts;
	/// <summary>
	/// Indexed by the defender's terrain cast to int, and multiplied into the attacker's raw
	/// damage, so values below 1 reduce damage taken on that terrain.
	/// </summary>
	public float[]		defenseBonuses;
	public float 		healOnHit;
	public int 			healOnKill;
	public int 			regen;
	public int 			conversion;
	/// <summary>
	/// The modifiers from here on start at 1 and act as multipliers; perks add their power to them,
	/// so 1.0 plus a 0.25 perk gives 25% more.
	/// </summary>
	public float 		daytimeDamageMod 	= 1.0f;
	public float 		nightDamageMod 		= 1.0f;
	public float 		healingMod 			= 1.0f;
	public float 		minDamageModifier 	= 1.0f;
	public float 		maxDamageModifier 	= 1.0f;
	public float 		moneyModifier;
	public float 		bonusVsHumans 		= 1.0f;
	public float 		fullHealthDamageModifier = 1.0f;
	/// <summary>
	/// Multiplier this unit lends to adjacent allies that are hit; checkShielding keeps the lowest
	/// value it finds, and perks lower it by subtracting.
	/// </summary>
	public float 		neighborShielding 	= 1.0f;
	/// <summary>
	/// Multiplier this unit lends to adjacent allies that attack; checkAuraBuffing keeps the
	/// highest value above 1.
	/// </summary>
	public float 		bonusDamageAura 	= 1.0f;
	/// <summary>
	/// When true, the aura multiplier is applied to maxPotential only, so it widens the damage
	/// range without raising the minimum.
	/// </summary>
	public bool 		buffAuraOnlyEffectsMaxDamage;
	public float 		bonusSelfHeal;
	/// <summary>
	/// These armor values multiply damage this unit receives, so perks subtract power from them:
	/// shortRangeArmor 1.0 with a 0.2 perk becomes 0.8, or 20% less damage.
	/// </summary>
	public float 		counterArmor 		= 1.0f;
	public float 		humanArmor 			= 1.0f;
	public float		shortRangeArmor 	= 1.0f;
	public float		longRangeArmor 		= 1.0f;
	public float 		machineArmor 		= 1.0f;
	public float 		monsterArmor 		= 1.0f;
	/// <summary>
	/// Fraction of damage removed while standing on cover or rubble; 0.25 multiplies incoming
	/// damage by 0.75.
	/// </summary>
	public float 		extraCoverBonus;

	public bool 		canCapture  		= true;
	public bool 		preferCapture 		= true;
	public bool 		canAttack 			= true;
	public bool 		healer;
	public bool 		canAssistHumans;
	public bool 		canAssistMechanical;
	public bool 		canAttackCliffs;
	public bool 		canCounter 			= true;
	public bool 		isCounterable 		= true;
	public bool 		immuneToUndeadCounters;
	public bool 		immuneToSlayerCounters;
	public bool 		isHuman				= true;
	public bool 		isMechanical;
	public bool			isMonster;
	
	public bool 		ignoreEnemyUnitCollision;
	public bool 		ignoreEnemyBuildingCollision;
	public bool 		flyOverTerrain;

	//more attack stuff
	public Vector2 		attackRange			= new Vector2(1, 1);				// x-y, numbers tell how far a unit can attack (2,3 = 2 tiles minimum, 3 tiles maximum) 
	
	
	//cost, in money. Used for the builder, maybe AI, defines how much money you need to build a unit and how much money you gain from this unit on the map
	public int 			buildPrice 	= 100;
	public float 		priceMod 	= 1.0f;
	
	//value when killed, so players boost
	public int 			bountyValue;
	public int 			airBountyValue;
	public float 		moneyOnHit;
	
	//debilitation duration and effect strength
	public int 			snakeOilTurns;
	/// <summary>
	/// While snakeOilTurns is above 0, outgoing damage is multiplied by 1 + this power and incoming
	/// damage by 1 - this power; capture power is doubled instead.
	/// </summary>
	public float 		snakeOilPower;
	
	/// <summary>
	/// Base values that perks adjust; this class never copies them into snakeOilTurns or
	/// snakeOilPower.
	/// </summary>
	public int 			snakeOilBaseTurns = 2;
	public float 		snakeOilBasePower = 0.1f;
	public int 			snakeOilHealing;
		
	/// <summary>
	/// Damage bonus per flying unit of this faction on the map, counting at most 10 of them.
	/// </summary>
	public float 		airSuperiority;
	public bool 		parachutes;
	public bool 		multikill;
	
	//valentine hits
	public bool 		valentine;
	public int 			bonusTurns = 1;
	public float 		graveyardCaptureBonus = 1.0f;
	public bool 		gatheringPower;
	/// <summary>
	/// Each stack adds 2% damage, so 5 stacks multiply both bounds by 1.1.
	/// </summary>
	public float 		gatheringPowerStacks;
	// This is the tile the unit was standing on when it starts its turn, used to undo a unit's movement.
	public Tile 		tileOfOrigin;

	public Tile 		moveToTile;
	public bool 		walkingPath;
	/// <summary>
	/// Index into animationPath of the tile now being walked to; walkPath resets it to 0.
	/// </summary>
	private int 		currentPathStep = 0;
	/// <summary>
	/// This unit's own speed in units per second, multiplied by motherBrain.unitMoveSpeed during
	/// pathAnimation.
	/// </summary>
	private float 		unitMoveSpeed = 7.5f;

	public int 			attackFactionArt = -1;
	
	/// <summary>
	/// Indexed by the target's UnitType cast to int; damage x/y and healing x/y are raw minimum and
	/// maximum amounts before scaling to the target's maxHealth.
	/// </summary>
	public AttackValue[]  attackValues;	//values for damage, healing, capturing are handled by an array of floats for each unit

	/// <summary>
	/// Numbered from 1; per-faction arrays are read at faction - 1, and health bar colors exist
	/// only for factions 1 to 4.
	/// </summary>
	public int 			faction = 1;
	/// <summary>
	/// Percent of full health out of 100; updateHealthBar clamps anything at or above 100 back to
	/// 100.
	/// </summary>
	public int 			health = 100;
	/// <summary>
	/// Raw damage and healing are divided by this and multiplied by 100 to turn them into health
	/// percentage points.
	/// </summary>
	public float 		maxHealth = 100.0f;
	public Transform	healthBar;
	public SpriteRenderer healthBarFlash;
	public Transform	healthBarDeficit;
	public SpriteRenderer[] healthBarRenderers;
	public Sprite[]		healthBarRed;
	public Sprite[]		healthBarBlue;
	public Sprite[]		healthBarGreen;
	public Sprite[]		healthBarYellow;
	public ParticleSystem[] movementParticles;
	
	/// <summary>
	/// Output of the calculate methods: the damage, healing or capture range for the next action.
	/// </summary>
	public int 			minPotential;
	public int 			maxPotential;
	
	//special traits?
	public int 			explosiveDeath;
	public int 			hamedoChance;
	public int 			instantKillChance;
	public int			instantHealChance;
	public bool 		stealMachines;
	public bool 		snakeOilOnHeal;
	public Effect 		transformEffect;
	/// <summary>
	/// Together with each facing's werewolfCutoff, selects which slice of that facing's renderers
	/// is shown.
	/// </summary>
	public WerewolfMode	werewolfMode;
	
	public BuildingType buildsAt;

	//new animation system
	public Facing[] 	facings;
	public FacingDirection facingDirection 	= FacingDirection.south;
	public bool 		restPoseAfterAttack;
	public bool 		defending;
	public bool 		dontFlip;
	/// <summary>
	/// Tiles walked in order; the walk ends when the entry after the last reached tile is null.
	/// </summary>
	public Tile[] 		animationPath;
	/// <summary>
	/// Seconds left before RemoteUpdate disables myJiggler; 0 or less means no timer is running.
	/// </summary>
	private float 		turnOffJiggler;

	
	/// <summary>
	/// Index into motherBrain.globalEffects and soundPool played when a walk starts and ends; -1
	/// means none.
	/// </summary>
	public int 			vampireTransformEffect = -1;
	public int 			vampireTransformSound = -1;

	/// <summary>
	/// Facing restored when a path walk or a map slide finishes.
	/// </summary>
	public FacingDirection restingFacing = FacingDirection.south;

	/// <summary>
	/// myTransform and motherBrain must be set before updateFacingArt runs, because it reads
	/// motherBrain.day for werewolf art. A DB already assigned in the inspector is kept.
	/// </summary>
	public virtual void Awake(){
		if (myJiggler) myJiggler.enabled = false;
		
		myTransform = transform;
		if (GameObject.Find("MOTHERBRAIN")) motherBrain = GameObject.Find("MOTHERBRAIN").GetComponent(typeof(MotherBrain)) as MotherBrain;
		if (DB == null)  if (GameObject.Find("DATABASE")) DB = GameObject.Find("DATABASE").GetComponent(typeof(Database)) as Database;
		if (!UIelement) updateFacingArt();
	}
	
	/// <summary>
	/// A coroutine, so it only runs if passed to StartCoroutine; after 0.1 seconds it overwrites DB
	/// even if already set.
	/// </summary>
	public virtual IEnumerator delayedDBAssign(){
		yield return new WaitForSeconds(0.1f);
		DB = GameObject.Find("DATABASE").GetComponent(typeof(Database)) as Database;
	}
	
	
	
	/// <summary>
	/// Per-frame slide along x only; y and z are never touched. Animators run at 2.8 speed while
	/// moving and return to 1 on arrival. With deltaTime 0.02 the unit moves 0.14 units per frame.
	/// </summary>
	public virtual void mapUpdate()
	{		
		if (targetMapNode)
		{
			for (int i=0; i<facings.Length; i++)
			{
				for (int j=0; j<facings[i].animator.Length; j++)
					if (facings[i].animator[j])
					facings[i].animator[j].speed = 2.8f;
			}
			
			if (targetMapNode.position.x > myTransform.position.x)
			{
				var tempPos = myTransform.position.x + Time.deltaTime * 7.0f;
				myTransform.position = new Vector3(tempPos, myTransform.position.y, myTransform.position.z);
				
				// Catches the overshoot of the last step and snaps to the exact target x so the
				// unit does not oscillate around it.
				if (targetMapNode.position.x <= myTransform.position.x)
				{				
					var tempPos2 = targetMapNode.position.x;
					myTransform.position = new Vector3(tempPos2, myTransform.position.y, myTransform.position.z);
					
					facingDirection = restingFacing;
					updateFacingArt();
					
					targetMapNode = null;
					
					for (int i=0; i<facings.Length; i++)
					{
						for (int j=0; j<facings[i].animator.Length; j++)
							if (facings[i].animator[j])
							facings[i].animator[j].speed = 1.0f;
					}
				}
			}
			
			else if (targetMapNode.position.x < myTransform.position.x)
			{
				var tempPos3 = myTransform.position.x - Time.deltaTime * 7.0f;
				myTransform.position = new Vector3(tempPos3, myTransform.position.y, myTransform.position.z);

				if (targetMapNode.position.x >= myTransform.position.x)
				{				
					var tempPos4 = targetMapNode.position.x;
					myTransform.position = new Vector3(tempPos4, myTransform.position.y, myTransform.position.z);
					
					facingDirection = restingFacing;
					updateFacingArt();
					
					targetMapNode = null;

					for (int i=0; i<facings.Length; i++)
					{
						for (int j=0; j<facings[i].animator.Length; j++)
							if (facings[i].animator[j])
							facings[i].animator[j].speed = 1.0f;
					}
				}
			}
			
			else if (targetMapNode.position.x == myTransform.position.x)
			{
				facingDirection = restingFacing;
				updateFacingArt();
				
				targetMapNode = null;
				
				for (int i=0; i<facings.Length; i++)
				{
					for (int j=0; j<facings[i].animator.Length; j++)
						if (facings[i].animator[j])
						facings[i].animator[j].speed = 1.0f;
				}
			}
		}
	}
	
	/// <summary>
	/// Called from outside instead of Unity's Update, so nothing here runs unless the owner calls
	/// it every frame.
	/// </summary>
	public virtual void RemoteUpdate(){
		if (walkingPath) pathAnimation();
		healthBarAnimation();
		
		// Counts the jiggle timer down once per frame; the animator is disabled on the frame it
		// reaches 0.
		if (turnOffJiggler>0){
			turnOffJiggler-=Time.deltaTime;
			if (turnOffJiggler <= 0){
				myJiggler.enabled = false;
			}
		}
	}

	
	/// <summary>
	/// Disables every renderer, particle system and animator in all facings first, so that only the
	/// facing matching facingDirection is left visible and animating.
	/// </summary>
	public virtual void updateFacingArt(){
		//first turn off all renderers and animators
		for (int i=0; i<facings.Length; i++){
			for (int j=0; j<facings[i].renderers.Length; j++){
				if (facings[i].renderers[j])facings[i].renderers[j].enabled = false;		
			}
			for (int j=0; j<facings[i].particles.Length; j++){
				if (facings[i].particles[j]) facings[i].particles[j].Stop();
			}
			for (int j=0; j<facings[i].animator.Length; j++){
				if (facings[i].animator[j])facings[i].animator[j].enabled = false;
			}
		}
		
		
		// In the checks below && binds tighter than ||, so day art shows for normal mode in
		// daytime or for dayOnly mode at any time, and night art likewise for nightOnly.
		if (facingDirection == FacingDirection.south){
			int offset = 0;
			int how_many = facings[0].renderers.Length;
			
			// A cutoff splits the renderers: day shows indices [0, cutoff) and night shows
			// [cutoff, length). With 6 renderers and a cutoff of 3, day enables 0 to 2 and night 3
			// to 5; -1 shows all of them.
			if (facings[0].werewolfCutoff != -1){
				if (werewolfMode == WerewolfMode.normal && motherBrain.day == true || werewolfMode == WerewolfMode.dayOnly ){
					how_many = facings[0].werewolfCutoff;
				}
				else if (werewolfMode == WerewolfMode.normal && motherBrain.day == false || werewolfMode == WerewolfMode.nightOnly ){
					offset = facings[0].werewolfCutoff;
				}
			}
			
			for (int i =offset; i<how_many; i++){
				if (facings[0].renderers[i])facings[0].renderers[i].enabled = true;
			}
			
			for (int i=0; i<facings[0].animator.Length; i++){
				if (facings[0].animator[i]){
					facings[0].animator[i].enabled = true;
					// Restarts the "start" state on layer 0 from time 0, so every call replays the
					// animation from the beginning.
					facings[0].animator[i].Play("start",0,0);
					
				}
			}
			for (int i=0; i<facings[0].particles.Length; i++){
				if (facings[0].particles[i]){
					facings[0].particles[i].Play();
				}
			}
		}
		else if (facingDirection == FacingDirection.north){
			int offset = 0;
			int how_many = facings[1].renderers.Length;
			
			if (facings[1].werewolfCutoff != -1){
				if (werewolfMode == WerewolfMode.normal && motherBrain.day == true || werewolfMode == WerewolfMode.dayOnly ){
					how_many = facings[1].werewolfCutoff;
				}
				else if (werewolfMode == WerewolfMode.normal && motherBrain.day == false || werewolfMode == WerewolfMode.nightOnly ){
					offset = facings[1].werewolfCutoff;
				}	
			}
			
			for (int i =offset; i<how_many; i++){
				if (facings[1].renderers[i])facings[1].renderers[i].enabled = true;	
			}

			for (int i=0; i<facings[1].animator.Length; i++){
				if (facings[1].animator[i]){
					facings[1].animator[i].enabled = true;
					facings[1].animator[i].Play("start",0,0);
					
				}
			}
			for (int i=0; i<facings[1].particles.Length; i++){
				if (facings[1].particles[i]){
					facings[1].particles[i].Play();
				}
			}
		}
		else if (facingDirection == FacingDirection.special){			
			// The special facing has no werewolf split and always shows all of its renderers.
			for (int i =0; i<facings[3].renderers.Length; i++){
				if (facings[3].renderers[i])facings[3].renderers[i].enabled = true;	
			}

			for (int i=0; i<facings[3].animator.Length; i++){
				if (facings[3].animator[i]){
					facings[3].animator[i].enabled = true;
					facings[3].animator[i].Play("start",0,0);
					
				}
			}
			for (int i=0; i<facings[3].particles.Length; i++){		
				if (facings[3].particles[i]){
					facings[3].particles[i].Play();
				}
			}	
		}
		else if (facingDirection == FacingDirection.east || facingDirection == FacingDirection.west){
			int offset = 0;
			int how_many = facings[2].renderers.Length;

			if (facings[2].werewolfCutoff != -1){
				if (werewolfMode == WerewolfMode.normal && motherBrain.day == true || werewolfMode == WerewolfMode.dayOnly ){
					how_many = facings[2].werewolfCutoff;
				}
				else if (werewolfMode == WerewolfMode.normal && motherBrain.day == false || werewolfMode == WerewolfMode.nightOnly ){
					offset = facings[2].werewolfCutoff;
				}
			}
			
			for (int i =offset; i<how_many; i++){
				if (facings[2].renderers[i])facings[2].renderers[i].enabled = true;
			}
			
			for (int i=0; i<facings[2].animator.Length; i++){
				
				if (facings[2].animator[i]){
					facings[2].animator[i].enabled = true;
					facings[2].animator[i].Play("start",0,0);
					
				}
			}
			for (int i=0; i<facings[2].particles.Length; i++){
				if (facings[2].particles[i]){	
					facings[2].particles[i].Play();
				}
			}
		}
		
		
		// Only the x scale is replaced: west uses 1 and east -1 to mirror the shared side art;
		// dontFlip keeps east unmirrored and UI elements are never changed.
		if (facingDirection == FacingDirection.west && !UIelement){
			for (int i=0; i<facings[2].myTransform.Length; i++){
				if (facings[2].myTransform[i])facings[2].myTransform[i].localScale = new Vector3(1, facings[2].myTransform[i].localScale.y, facings[2].myTransform[i].localScale.z);
			}
		}
		else if (facingDirection == FacingDirection.east && !dontFlip && !UIelement){
			for (int i=0; i<facings[2].myTransform.Length; i++){
				if (facings[2].myTransform[i])facings[2].myTransform[i].localScale = new Vector3(-1, facings[2].myTransform[i].localScale.y, facings[2].myTransform[i].localScale.z);//not so dirty hack
			}
		}
	}
	
	/// <summary>
	/// Unlike updateFacingArt, this does not null-check entries, so every renderer and particle
	/// slot must be assigned; animators are left running.
	/// </summary>
	public virtual void hideFacingArt(){
		for (int i=0; i<facings.Length; i++){
			for (int j=0; j<facings[i].renderers.Length; j++){
				facings[i].renderers[j].enabled = false;	
			}
			for (int j=0; j<facings[i].particles.Length; j++){
				facings[i].particles[j].Stop();
			}	
		}
	}

	/// <summary>
	/// Loads each renderer's sprite from the art set of this faction (artSets[faction - 1]).
	/// Renderer indices wrap by the set size for up to three copies: with 4 sprites, renderers 1, 5
	/// and 9 all get sprite 1. More than three times the set size would index past it.
	/// </summary>
	public virtual void updateFactionArt(){
		for (int i=0; i<facings.Length; i++){	//for each facing set...
			if (facings[i].artSets.Length > 0){	//probably don't need to check this...
				for (int j=0; j<facings[i].renderers.Length; j++){	//for each renderer...
					if (facings[i].renderers[j]){	//if the renderer really exists...
						
						int picturesInSet = facings[i].artSets[faction-1].sprites.Length;
						
						
						if (j >= picturesInSet * 2){
							facings[i].renderers[j].sprite = (Sprite)facings[i].artSets[faction-1].sprites[j - (picturesInSet * 2)];
						}
						else if (j >= picturesInSet){
							facings[i].renderers[j].sprite = (Sprite)facings[i].artSets[faction-1].sprites[j - picturesInSet];
						}
						else{							
							facings[i].renderers[j].sprite = (Sprite)facings[i].artSets[faction-1].sprites[j];
						}
					}
				}
			}
		}
		
		// Recolors the first three health bar renderers; factions outside 1 to 4 keep their
		// current sprites.
		for (int i=0; i<3; i++){
			if (healthBarRenderers[i]){
				if (faction == 1)
					healthBarRenderers[i].sprite = healthBarRed[i];
				else if (faction == 2)
					healthBarRenderers[i].sprite = healthBarBlue[i];
				else if (faction == 3)
					healthBarRenderers[i].sprite = healthBarGreen[i];
				else if (faction == 4)
					healthBarRenderers[i].sprite = healthBarYellow[i];
			}
		}
	}

	

	/// <summary>
	/// Trims animationPath to a reachable, free destination and returns it, or null if none is
	/// found. The first pass nulls tiles whose moveCost exceeds movementRange and records the index
	/// before the first such tile. The second pass walks backward from there, nulling tiles with a
	/// unit, a building or an invalid target, and stops at the first usable one. With costs 0, 2,
	/// 4, 6 and range 4, tile 3 is cut; if tile 2 holds a unit, tile 1 is returned.
	/// </summary>
	public virtual Tile truncatePath(){
		Tile myMoveToTile = null;
		int truncateSpot=-1;
		int lastTileUsed = 0;
		
		for (int i =0; i<animationPath.Length; i++){
			if (animationPath[i]) lastTileUsed = i;
			if (animationPath[i]){
				if (animationPath[i].moveCost > movementRange){
					if (truncateSpot==-1) truncateSpot = i - 1;
					animationPath[i] = null;
				}
			}
		}
		
		
		// When no tile was over range, the backward search starts from the last non-null entry.
		if (truncateSpot==-1) truncateSpot = (int)lastTileUsed;
		
		for (int i = truncateSpot; i > -1; i--){
			// && binds tighter than ||, so the null guard protects only the validMoveTarget test;
			// the unit and building checks read the entry directly.
			if (animationPath[i].unit || animationPath[i].building || animationPath[i] && !animationPath[i].validMoveTarget){
				animationPath[i] = null;
			}
			else{
				myMoveToTile = animationPath[i];
				// Setting i to -1 ends the loop at the first usable tile.
				i = -1;
			}
		}
		return myMoveToTile;
	}

	/// <summary>
	/// Starts the walk that RemoteUpdate continues through pathAnimation; animationPath must
	/// already be set. The looping move sound starts at a random point in its clip, at master times
	/// SFX volume. popUp here is undone by popDown when the walk ends.
	/// </summary>
	public virtual void walkPath(){
		
		motherBrain.stopAllMovementSounds();
		motherBrain.movementSound[movementSound].Play();
		motherBrain.movementSound[movementSound].time = Random.Range(0, motherBrain.movementSound[movementSound].clip.length);
		motherBrain.movementSound[movementSound].volume = 1.0f * motherBrain.DB.masterVolume * motherBrain.DB.SFXVolume;
		motherBrain.moveSoundFade = false;
		
		if (vampireTransformEffect != -1) motherBrain.globalEffects[vampireTransformEffect].Play(myTransform.position + new Vector3(0,3,0));
		if (vampireTransformSound != -1) motherBrain.soundPool.Play(vampireTransformSound);
		
		popUp();
		
		walkingPath = true;
		currentPathStep = 0;
		
		for (int i=0; i<facings.Length; i++)
		{
			for (int j=0; j<facings[i].animator.Length; j++)
				facings[i].animator[j].speed = motherBrain.unitMoveSpeed * 2.8f;
		}
		
		for (int i=0; i<movementParticles.Length; i++)		
			movementParticles[i].Play();		
	}
	
	/// <summary>
	/// Each frame moves along one axis toward the current step's tile, x before z, with a 0.05
	/// tolerance. Reaching the tile snaps the unit onto it and advances the step. Facing is updated
	/// only when the direction changes, because updateFacingArt restarts animations. At speed 7.5,
	/// world speed 1 and deltaTime 0.02, the unit moves 0.15 units per frame.
	/// </summary>
	public virtual void pathAnimation(){
	
		if (animationPath[currentPathStep].myTransform.position.x < myTransform.position.x-.05f){
			if (facingDirection != FacingDirection.west)
			{
				facingDirection = FacingDirection.west;		
				updateFacingArt();
			}
			var tempPos = myTransform.position.x - Time.deltaTime * unitMoveSpeed * motherBrain.unitMoveSpeed;
			myTransform.position = new Vector3(tempPos, myTransform.position.y, myTransform.position.z);
			if (animationPath[currentPathStep].myTransform.position.x >= myTransform.position.x-.05f){
				myTransform.position = animationPath[currentPathStep].myTransform.position;
				currentPathStep++;
			}
		}
		else if (animationPath[currentPathStep].myTransform.position.x > myTransform.position.x+.05f){
			if (facingDirection != FacingDirection.east)
			{
				facingDirection = FacingDirection.east;		
				updateFacingArt();	
			}
			var tempPos2 = myTransform.position.x + Time.deltaTime * unitMoveSpeed * motherBrain.unitMoveSpeed;
			myTransform.position = new Vector3(tempPos2, myTransform.position.y, myTransform.position.z);
			if (animationPath[currentPathStep].myTransform.position.x <= myTransform.position.x+.05f){
				myTransform.position = animationPath[currentPathStep].myTransform.position;
				currentPathStep++;
			}
		}
		else if (animationPath[currentPathStep].myTransform.position.z < myTransform.position.z-.05f){
			if (facingDirection != FacingDirection.south)
			{
				facingDirection = FacingDirection.south;
				updateFacingArt();
			}
			var tempPos3 = myTransform.position.z - Time.deltaTime * unitMoveSpeed * motherBrain.unitMoveSpeed;
			myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, tempPos3);
			if (animationPath[currentPathStep].myTransform.position.z >= myTransform.position.z-.05f){
				myTransform.position = animationPath[currentPathStep].myTransform.position;
				currentPathStep++;
			}
		}
		else if (animationPath[currentPathStep].myTransform.position.z > myTransform.position.z+.05f){
			if (facingDirection != FacingDirection.north)
			{
				facingDirection = FacingDirection.north;	
				updateFacingArt();
			}
			var tempPos4 = myTransform.position.z + Time.deltaTime * unitMoveSpeed * motherBrain.unitMoveSpeed;
			myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, tempPos4);
			if (animationPath[currentPathStep].myTransform.position.z <= myTransform.position.z+.05f){
				myTransform.position = animationPath[currentPathStep].myTransform.position;
				currentPathStep++;
			}
		}
		// Checked after a possible step advance; the path needs a null entry after its last tile
		// or this read runs past the array.
		if (animationPath[currentPathStep]==null){
			popDown();
			
			
			walkingPath = false;
			
			for (int i=0; i<facings.Length; i++)
			{
				for (int j=0; j<facings[i].animator.Length; j++)
					facings[i].animator[j].speed = 1.0f;
			}
		
			for (int i=0; i<movementParticles.Length; i++)		
				movementParticles[i].Stop();
		
			if (facingDirection != restingFacing){
				facingDirection = restingFacing;
				updateFacingArt();
			}
			
			if (vampireTransformEffect != -1) motherBrain.globalEffects[vampireTransformEffect].Play(myTransform.position + new Vector3(0,3,0));
			
			// Hands control back to motherBrain once the unit is standing on its destination tile.
			motherBrain.resolveMove();
		}
	}
	
	/// <summary>
	/// A coroutine. With a positive delay, animators first run at normal speed for that long
	/// (AlwaysAnimate, so they play even off screen). Then every animator is stopped, disabled and
	/// fully culled, and every renderer is tinted grey at 0.6. thaw restores the tint.
	/// </summary>
	public virtual IEnumerator freeze(float tempDelay){
		if (tempDelay > 0){
			for (int i=0; i<facings.Length; i++){
				for (int j=0; j<facings[i].animator.Length; j++){
					if (facings[i].animator[j]){
						facings[i].animator[j].speed = 1;
						facings[i].animator[j].enabled = true;
						facings[i].animator[j].cullingMode = AnimatorCullingMode.AlwaysAnimate;
					}
				}
			}
			yield return new WaitForSeconds(tempDelay);
		}
		for (int i=0; i<facings.Length; i++){
			for (int j=0; j<facings[i].animator.Length; j++){
				if (facings[i].animator[j]){
					facings[i].animator[j].speed = 0;
					facings[i].animator[j].enabled = false;
					facings[i].animator[j].cullingMode = AnimatorCullingMode.CullCompletely;
				}
			}
			for (int j=0; j<facings[i].renderers.Length; j++){
				if (facings[i].renderers[j])facings[i].renderers[j].color = new Color(.6f,.6f,.6f,1);			
			}
		}
	}
	
	/// <summary>
	/// Pauses all animators by setting speed 0 without disabling them; thawAnimations sets speed
	/// back to 1. Neither null-checks, so every animator slot must be filled.
	/// </summary>
	public virtual void freezeAnimations(){
		for (int i=0; i<facings.Length; i++){
			for (int j=0; j<facings[i].animator.Length; j++){
				facings[i].animator[j].speed = 0;
			}
		}
	}
	
	public virtual void stopAllAnimators(){
		for (int i=0; i<facings.Length; i++){
			for (int j=0; j<facings[i].animator.Length; j++){
				if (facings[i].animator[j])facings[i].animator[j].enabled = false;
			}
		}
	}

	public virtual void thawAnimations(){
		for (int i=0; i<facings.Length; i++){
			for (int j=0; j<facings[i].animator.Length; j++){
				facings[i].animator[j].speed = 1;
			}
		}
	}
	
	/// <summary>
	/// Clears turnDone, restores animator speed and a white tint, and lets updateFacingArt
	/// re-enable the current facing's animators. updateFacingArt runs once for each non-null
	/// animator, and each call gives the same result.
	/// </summary>
	public virtual void thaw(){
		turnDone = false;	
		for (int i=0; i<facings.Length; i++){
			for (int j=0; j<facings[i].animator.Length; j++){
				if (facings[i].animator[j]){
					facings[i].animator[j].speed = 1;
					updateFacingArt();
				}
			}
			for (int j=0; j<facings[i].renderers.Length; j++){
				if (facings[i].renderers[j])facings[i].renderers[j].color = new Color(1,1,1,1);			
			}
		}
	}

	
	/// <summary>
	/// Health below 100 shows the bar and sets the damage flash fully opaque; at 100 or more health
	/// is clamped to 100 and the bar is hidden. The deficit bar keeps the old width so
	/// healthBarAnimation can shrink it toward the new one.
	/// </summary>
	public virtual void updateHealthBar(){
		float tempHealth;

		 
		//make the healthbar visible and scale the empty and red parts correctly...
		if (health < 100){
			showHealthBar(true);
			healthBarFlash.enabled = true;
			var tempColor = healthBarFlash.color;
			tempColor.a = 1.0f; healthBarFlash.color = tempColor;
		}
		
		else{
			health = 100;
			showHealthBar(false);
		}
		
		//set the starting point for the deficit display, it should be where the health bar used to be...
		var tempScaleValue = healthBar.localScale.x;
		healthBarDeficit.localScale = new Vector3(tempScaleValue, healthBarDeficit.localScale.y, healthBarDeficit.localScale.z);
		
		
		//check the actual value of the unit and see what percent of the total value it should be and scale the health bar and deficit accordingly		
		tempHealth = health;
		
		if (tempHealth < 0) tempHealth = 0;
		var dividedHealth = tempHealth / 100.0f;        
		// The full bar is 20 units wide, so health 45 gives a width of 9.
		var tempScaleValue2 = dividedHealth * 20;
      healthBar.localScale = new Vector3(tempScaleValue2, healthBar.localScale.y, healthBar.localScale.z);
      
      //super-duper hack to keep the bar from shrinking too small...
      if (healthBar.localScale.x < 1.2f && health > 0){
      	healthBar.localScale= new Vector3(1.2f, healthBar.localScale.y, healthBar.localScale.z);
      }
	}
	
	/// <summary>
	/// Run every frame through RemoteUpdate. The flash loses 4 alpha per second, so it fades from 1
	/// in 0.25 seconds. The deficit bar shrinks 20 units per second, one full bar width per second,
	/// until it is no wider than the health bar.
	/// </summary>
	public virtual void healthBarAnimation(){
		//make the red area fade out to fade the damage effect
		if (healthBarFlash.enabled){
			if (healthBarFlash.color.a > 0){

				var myTempAlpha = healthBarFlash.color.a - Time.deltaTime * 4.0f;
				var tempColor = healthBarFlash.color; tempColor.a = myTempAlpha; healthBarFlash.color = tempColor;
				if (healthBarFlash.color.a <= 0){
					healthBarFlash.enabled = false;
				}
			}
		}
		
		//make the pink area shrink down to make it look like the health bar is removing the ugliness
		if (healthBarDeficit.localScale.x > healthBar.localScale.x){
			var tempScaleValue = healthBarDeficit.localScale.x - Time.deltaTime * 20;
			healthBarDeficit.localScale = new Vector3(tempScaleValue, healthBarDeficit.localScale.y, healthBarDeficit.localScale.z);
			if (healthBarDeficit.localScale.x < 0) {
				healthBarDeficit.localScale = new Vector3(0, healthBarDeficit.localScale.y, healthBarDeficit.localScale.z);
			}
		}
	}

	/// <summary>
	/// popUp and popDown shift every facing transform 0.5 world units up or down, so calls must be
	/// paired or the art drifts off the tile.
	/// </summary>
	public virtual void popUp(){
		for (int i=0; i<facings.Length; i++){
			for (int j=0; j<facings[i].myTransform.Length; j++){
				var tempMagnitude = facings[i].myTransform[j].position.y + .5f;
				facings[i].myTransform[j].position = new Vector3(facings[i].myTransform[j].position.x, tempMagnitude, facings[i].myTransform[j].position.z);
			}
		}
	}
	
	public virtual void popDown(){
		for (int i=0; i<facings.Length; i++){
			for (int j=0; j<facings[i].myTransform.Length; j++){
				var tempMagnitude = facings[i].myTransform[j].position.y - .5f;
				facings[i].myTransform[j].position = new Vector3(facings[i].myTransform[j].position.x, tempMagnitude, facings[i].myTransform[j].position.z);
			}
		}
	}
	
	public virtual void showHealthBar(bool showOrNot){
		for (int i=0; i<healthBarRenderers.Length; i++){
			healthBarRenderers[i].enabled = showOrNot;	
		}
	}

	/// <summary>
	/// Deals 20 health to each enemy unit on the four adjacent tiles, but never drops them below 1:
	/// health 15 becomes 1. The eastTile variable is reused for all four directions.
	/// </summary>
	public virtual void ExplosiveDeath(){
		//effect at unit
		motherBrain.globalEffects[11].Play(myTransform.position + new Vector3(0,3.1f,0));			
		motherBrain.soundPool.Play(14);			//explosion						

		Tile eastTile = myTile.north;
		if (eastTile && eastTile.unit && eastTile.unit.faction != faction) {
			eastTile.unit.health = eastTile.unit.health - 20;
			if(eastTile.unit.health < 1) eastTile.unit.health = 1; //Vampires shouldn't be able to kill with explosives.
			eastTile.unit.updateHealthBar();		
		}
		
		eastTile = myTile.south;
		if (eastTile && eastTile.unit && eastTile.unit.faction != faction){
			eastTile.unit.health = eastTile.unit.health - 20;
			if(eastTile.unit.health < 1) eastTile.unit.health = 1;
			eastTile.unit.updateHealthBar();		
		}					
		
		eastTile = myTile.west;
		if (eastTile && eastTile.unit && eastTile.unit.faction != faction){
			eastTile.unit.health = eastTile.unit.health - 20;
			if(eastTile.unit.health < 1) eastTile.unit.health = 1;
			eastTile.unit.updateHealthBar();		
		}					
		
		eastTile = myTile.east;
		if (eastTile && eastTile.unit && eastTile.unit.faction != faction){
			eastTile.unit.health = eastTile.unit.health - 20;
			if(eastTile.unit.health < 1) eastTile.unit.health = 1;
			eastTile.unit.updateHealthBar();		
		}								
	}
	
	/// <summary>
	/// Coroutine run when the unit dies. With no killer, or if this unit is not human, it explodes
	/// or leaves a tombstone, may drop a parachute unit, and is destroyed. A human killed by a unit
	/// is instead replaced by an undead unit of the killer's faction. Unity stops coroutines owned
	/// by a destroyed object, so the steps after Destroy run only if this coroutine was started on
	/// another MonoBehaviour.
	/// </summary>
	public virtual IEnumerator die(Unit whoKilledMe){
		Tile tempTile = null;
		// Saved before destruction so the defeat check below uses the dying unit's faction.
		int myTempFaction = faction;
		
		if (whoKilledMe == null || !isHuman){
		
				if (explosiveDeath > 0 && UnityEngine.Random.Range(1,101) <= explosiveDeath) ExplosiveDeath();
				else{
					motherBrain.tombstoneEffect.Play(myTransform.position);			
					motherBrain.soundPool.Play(6);
				}
				
				if (myTile && myTile.unit == this) {
					tempTile = myTile;
					myTile.unit = null;
				}
				else print ("whoops, tile ownership is not correct");
				
				yield return new WaitForSeconds(0.08f);
	
	
				
				// A parachute unit from unitPrefabs[0] takes over the freed tile for the same
				// faction, except on cliffs or water.
				if (parachutes == true && tempTile.terrain != TerrainType.cliffs && tempTile.terrain != TerrainType.water){
					GameObject tempGO = Instantiate(motherBrain.unitPrefabs[0]) as GameObject;		
					Unit tempUnit = tempGO.GetComponent(typeof(Unit)) as Unit;	
					
					tempUnit.faction = faction;
					tempUnit.health = 100;
					tempTile.unit = tempUnit;
					tempUnit.myTile = tempTile;
					tempUnit.updateFactionArt();
					tempGO.transform.position = tempTile.myTransform.position;
				
				}
				
				Destroy(gameObject);
		}
		else if (whoKilledMe){
		
			UnitType whichUnitTypeToRaise;
			
			// Vampire or romanov killers raise a vampire; any other killer raises a ghoul, or a
			// ghoulpack when the dead unit is a posse.
			if ( whoKilledMe.unitType == UnitType.vampire || whoKilledMe.unitType == UnitType.romanov )
				whichUnitTypeToRaise = UnitType.vampire;	//raise vampires or romanovs as vampires			              
			else{
				whichUnitTypeToRaise = UnitType.ghoul;	//just raise your basic ghoul
				if (unitType == UnitType.posse)whichUnitTypeToRaise = UnitType.ghoulpack;
			}

			
			if (myTile && myTile.unit == this) {
				tempTile = myTile;
				myTile.unit = null;
			}
			else print ("whoops, tile ownership is not correct");
			
			motherBrain.tombstoneEffect.Play(myTransform.position);			
			motherBrain.soundPool.Play(6);
			
			yield return new WaitForSeconds(0.08f);
			
			
			Destroy(gameObject);
			
			yield return new WaitForSeconds(0.2f);
			
			
			// Prefabs are indexed by UnitType cast to int, so unitPrefabs must follow the enum's
			// order.
			GameObject tempGO = Instantiate(motherBrain.unitPrefabs[(int)whichUnitTypeToRaise]) as GameObject;
			Unit tempUnit = tempGO.GetComponent(typeof(Unit)) as Unit;	
			
			tempUnit.faction = whoKilledMe.faction;
			tempUnit.health = 100;
			tempTile.unit = tempUnit;
			tempUnit.myTile = tempTile;
			tempUnit.updateFactionArt();
			tempGO.transform.position = tempTile.myTransform.position;
			
		}
		yield return new WaitForSeconds(0.1f);
		motherBrain.UpdateMasterUnitArray();
		motherBrain.checkForDefeat(myTempFaction);
	}

	/// <summary>
	/// Fills minPotential and maxPotential with the damage this unit would deal to victim, in
	/// victim health points out of 100. Each multiplier below truncates to int, so rounding always
	/// goes down step by step. A werewolf hit in daytime is looked up as a gunslinger.
	/// </summary>
	public virtual void calculateDamage(Unit victim, bool counter){
	
		//see if victim is a were type, if so, fudge the type to deal with the day/night issue...
		var victimType = victim.unitType;
		
		if (victimType == UnitType.werewolf && motherBrain.day == true)
			victimType = UnitType.gunslinger;
		
		AttackValue acode = attackValues[(int)victimType];
	
		var myTemporaryHealth = health;
		
		// Health scaling: strength = 1 - (1 - health/100) * (1 - tenacity). At health 60 this is
		// 0.6 with tenacity 0 and 0.8 with tenacity 0.5.
		var myDivisor = myTemporaryHealth / 100.0f;
		
		var myModifier = 1.0f - myDivisor;
		
		myModifier = myModifier * (1.0f - tenacity);
		

		myDivisor = 1.0f - myModifier;
		var tempTerrain = victim.myTile.terrain;
		// Water of variant 2 counts as road for the defense lookup and for the cover check below.
		if (tempTerrain == TerrainType.water && victim.myTile.variant == 2){
			tempTerrain = TerrainType.road;
		}
		var terrainBonus = victim.defenseBonuses[(int)tempTerrain];
		
		minPotential = (int)(acode.damage.x * myDivisor * terrainBonus);
		maxPotential = (int)(acode.damage.y * myDivisor * terrainBonus);
		
		// Converts raw damage into percentage points of the victim: 24 raw against maxHealth 120
		// becomes 20.
		minPotential = (int)((minPotential / victim.maxHealth) * 100);
		maxPotential = (int)((maxPotential / victim.maxHealth) * 100);
		
		if (motherBrain.day == true){
			minPotential = (int)(minPotential * daytimeDamageMod);
			maxPotential = (int)(maxPotential * daytimeDamageMod);		
		}
		else if (motherBrain.day == false){
			minPotential = (int)(minPotential * nightDamageMod);
			maxPotential = (int)(maxPotential * nightDamageMod);
		}
		
		minPotential = (int)(minPotential * minDamageModifier);
		maxPotential = (int)(maxPotential * maxDamageModifier);
		
		if (snakeOilTurns > 0){
			minPotential = (int)(minPotential * (1.0f + snakeOilPower));
			maxPotential = (int)(maxPotential * (1.0f + snakeOilPower));		
		}
		
		// Applies only at exactly 100 health.
		if (health == 100){
			minPotential = (int)(minPotential * fullHealthDamageModifier);
			maxPotential = (int)(maxPotential * fullHealthDamageModifier);
		}
		
		// Counts this faction's gyrocopters, biplanes, dutch units and zeppelins, up to 10,
		// including this unit itself. Three of them with airSuperiority 0.05 multiply damage by
		// 1.15.
		if (airSuperiority > 0){
			int flyingCount = 0;
			var allUnits = GameObject.FindGameObjectsWithTag("Unit");
			for (var i=0; i<allUnits.Length; i++){
				Unit tempUnit = allUnits[i].GetComponent(typeof(Unit)) as Unit;
				if (tempUnit && tempUnit.faction == faction && flyingCount < 10){
					if (tempUnit.unitType == UnitType.gyrocopter || tempUnit.unitType == UnitType.biplane || tempUnit.unitType == UnitType.dutch || tempUnit.unitType == UnitType.zeppelin)
						flyingCount++;
				}
			}
			
			var airPowerDamage = 1.0f + (flyingCount * airSuperiority);
			minPotential = (int)(minPotential * airPowerDamage);
			maxPotential = (int)(maxPotential * airPowerDamage);
		}
		
		
		if (moneyModifier > 0){
			float tempMoney = motherBrain.money[faction-1];
			// Every 5000 of this faction's money adds moneyModifier to the multiplier: 2500 money
			// with modifier 0.2 gives 1.1.
			var moneyDamage = tempMoney / 5000.0f;
			moneyDamage *= moneyModifier;
			minPotential = (int)(minPotential * (1.0f + moneyDamage));
			maxPotential = (int)(maxPotential * (1.0f + moneyDamage));
		}
		
		if (gatheringPowerStacks>0){
			minPotential = (int)(minPotential * (1.0f + gatheringPowerStacks * 0.02f));
			maxPotential = (int)(maxPotential * (1.0f + gatheringPowerStacks * 0.02f));		
		}

		// The aura is read around the attacker, while shielding further down is read around the
		// victim.
		var tempScalar = checkAuraBuffing(this);
		if (!buffAuraOnlyEffectsMaxDamage)
			minPotential = (int)(minPotential * tempScalar);
		maxPotential = (int)(maxPotential * tempScalar);
		
		if (victim.isHuman){
			minPotential = (int)(minPotential * bonusVsHumans);
			maxPotential = (int)(maxPotential * bonusVsHumans);
		}
		
		if (longRange){
			minPotential = (int)(minPotential * victim.longRangeArmor);
			maxPotential = (int)(maxPotential * victim.longRangeArmor);		
		}
		else{
			minPotential = (int)(minPotential * victim.shortRangeArmor);
			maxPotential = (int)(maxPotential * victim.shortRangeArmor);	
		}
		
		if (victim.snakeOilTurns > 0){
			minPotential = (int)(minPotential * (1.0f - victim.snakeOilPower));
			maxPotential = (int)(maxPotential * (1.0f - victim.snakeOilPower));		
		}
		
		// The != 1 tests in these armor blocks only skip multiplying by 1; the armor applies
		// according to the attacker's own traits (mechanical, monster, human) or when the hit is a
		// counter.
		if (victim.machineArmor != 1 && isMechanical){
			minPotential = (int)(minPotential * victim.machineArmor);
			maxPotential = (int)(maxPotential * victim.machineArmor);	
		}
		
		if (victim.extraCoverBonus > 0){
			if (tempTerrain == TerrainType.cover || tempTerrain == TerrainType.rubble){
				minPotential = (int)(minPotential * (1 - victim.extraCoverBonus));
				maxPotential = (int)(maxPotential * (1 - victim.extraCoverBonus));
			}
		}
		
		if (victim.monsterArmor != 1 && isMonster){
			minPotential = (int)(minPotential * victim.monsterArmor);
			maxPotential = (int)(maxPotential * victim.monsterArmor);	
		}
		
		if (counter){
			if (victim.counterArmor != 1){
				minPotential = (int)(minPotential * victim.counterArmor);
				maxPotential = (int)(maxPotential * victim.counterArmor);	
			}
		}
		
		if (victim.humanArmor != 1 && isHuman){
			minPotential = (int)(minPotential * victim.humanArmor);
			maxPotential = (int)(maxPotential * victim.humanArmor);	
		}


		//check for shields

		var temporaryModifier = checkShielding(victim);
		
		minPotential = (int)(minPotential * temporaryModifier);
		maxPotential = (int)(maxPotential * temporaryModifier);	
		
		// Floors keep every hit at least 1 minimum and 5 maximum.
		if (minPotential <= 0) minPotential = 1;
		if (maxPotential <= 5) maxPotential = 5;
	}
	
	/// <summary>
	/// Capture power starts at 25 scaled by health, or a flat 25 when alwaysFullCapturePower is
	/// set: health 40 gives 10, and snake oil doubles it to 20. Graveyards apply this unit's bonus
	/// and then the owner faction's graveyard armor; unowned graveyards (faction 0) skip the armor.
	/// The result is at least 5, and min equals max so captures do not vary.
	/// </summary>
	public virtual void calculateCaptureDamage(Building victim){
		var myCaptureCode = 25;
		var myTemporaryHealth = health;
		var myDivisor = myTemporaryHealth / 100.0f;
		
		if (alwaysFullCapturePower)
			minPotential = myCaptureCode;			
		else
			minPotential = (int)(25 * myDivisor);
		
		if (snakeOilTurns > 0){
			minPotential *= 2;		
		}
		
		if (victim.buildingType == BuildingType.graveyard){
			minPotential = (int)(minPotential * graveyardCaptureBonus);
			
			if (victim.faction != 0){
				minPotential = (int)(minPotential * motherBrain.graveyardArmor[victim.faction-1]);
			}
		}
		
		if (minPotential <= 5) minPotential = 5;
		maxPotential = minPotential;
	}
	
	/// <summary>
	/// Same pipeline as damage, using the healing range for the target's type. alwaysDoFullHealing
	/// ignores the healer's own health, the result becomes points of the target's maxHealth,
	/// healingMod is applied, and floors of 1 and 5 hold. No werewolf swap is made here.
	/// </summary>
	public virtual void calculateHealing(Unit victim){
		AttackValue acode = attackValues[(int)victim.unitType];
	
		var myTemporaryHealth = health;
		float myDivisor;
		
		if (alwaysDoFullHealing)
			myDivisor = 1.0f;
		else
			myDivisor = myTemporaryHealth / 100.0f;		
		
		minPotential = (int)(acode.healing.x * myDivisor);
		maxPotential = (int)(acode.healing.y * myDivisor);
		
		minPotential = (int)((minPotential / victim.maxHealth) * 100);
		maxPotential = (int)((maxPotential / victim.maxHealth) * 100);
		
		minPotential = (int)(minPotential * healingMod);
		maxPotential = (int)(maxPotential * healingMod);
		
		if (minPotential <= 0) minPotential = 1;
		if (maxPotential <= 5) maxPotential = 5;
	}
	
	/// <summary>
	/// Returns the highest bonusDamageAura among units on the four tiles next to whichUnit that
	/// belong to this unit's faction, not whichUnit's. Starting at 1 means auras below 1 are
	/// ignored and no neighbor gives 1.
	/// </summary>
	public virtual float checkAuraBuffing(Unit whichUnit){
		var tempModifier = 1.0f;
		
		//start with north
		
		if (whichUnit.myTile.north && whichUnit.myTile.north.unit && whichUnit.myTile.north.unit.bonusDamageAura > tempModifier && whichUnit.myTile.north.unit.faction == faction)
			tempModifier = whichUnit.myTile.north.unit.bonusDamageAura;
		
		if (whichUnit.myTile.east && whichUnit.myTile.east.unit && whichUnit.myTile.east.unit.bonusDamageAura > tempModifier && whichUnit.myTile.east.unit.faction == faction)
			tempModifier = whichUnit.myTile.east.unit.bonusDamageAura;
			
		if (whichUnit.myTile.west && whichUnit.myTile.west.unit && whichUnit.myTile.west.unit.bonusDamageAura > tempModifier && whichUnit.myTile.west.unit.faction == faction)
			tempModifier = whichUnit.myTile.west.unit.bonusDamageAura;
			
		if (whichUnit.myTile.south && whichUnit.myTile.south.unit && whichUnit.myTile.south.unit.bonusDamageAura > tempModifier && whichUnit.myTile.south.unit.faction == faction)
			tempModifier = whichUnit.myTile.south.unit.bonusDamageAura;		
	
		
		
		return tempModifier;
	}
	
	/// <summary>
	/// Returns the lowest shielding factor around whichUnit from units and buildings of
	/// whichUnit's own faction, since lower means less damage taken. When called for a victim,
	/// that means the victim's allies next to it.
	/// </summary>
	public virtual float checkShielding(Unit whichUnit){
	
		// This local shadows the faction field, so neighbors are compared with whichUnit's
		// faction.
		var faction = whichUnit.faction;
		var temporaryModifier = 1.0f;
		
		//the logic used below is the "if(selection < currentBest) currentBest = selection" kind, because it makes bigger numbers worse, and more better
				
		if (whichUnit.myTile.north && whichUnit.myTile.north.unit && whichUnit.myTile.north.unit.neighborShielding < temporaryModifier && whichUnit.myTile.north.unit.faction == faction){
			temporaryModifier = whichUnit.myTile.north.unit.neighborShielding;
		}
		if (whichUnit.myTile.east && whichUnit.myTile.east.unit && whichUnit.myTile.east.unit.neighborShielding < temporaryModifier && whichUnit.myTile.east.unit.faction == faction){
			temporaryModifier = whichUnit.myTile.east.unit.neighborShielding;
		}
		if (whichUnit.myTile.west && whichUnit.myTile.west.unit && whichUnit.myTile.west.unit.neighborShielding < temporaryModifier && whichUnit.myTile.west.unit.faction == faction){
			temporaryModifier = whichUnit.myTile.west.unit.neighborShielding;
		}
		if (whichUnit.myTile.south && whichUnit.myTile.south.unit && whichUnit.myTile.south.unit.neighborShielding < temporaryModifier && whichUnit.myTile.south.unit.faction == faction){
			temporaryModifier = whichUnit.myTile.south.unit.neighborShielding;
		}
		
		// The faction's structure shield replaces the result only when it is lower than the best
		// unit shield and at least one adjacent building belongs to the same faction.
		if (motherBrain.structureShields[faction-1] != 1 && motherBrain.structureShields[faction-1] < temporaryModifier){
			if (whichUnit.myTile.north && whichUnit.myTile.north.building && whichUnit.myTile.north.building.faction == faction){
				temporaryModifier = motherBrain.structureShields[faction-1];
			}
			if (whichUnit.myTile.east && whichUnit.myTile.east.building && whichUnit.myTile.east.building.faction == faction){
				temporaryModifier = motherBrain.structureShields[faction-1];
			}
			if (whichUnit.myTile.west && whichUnit.myTile.west.building && whichUnit.myTile.west.building.faction == faction){
				temporaryModifier = motherBrain.structureShields[faction-1];
			}
			if (whichUnit.myTile.south && whichUnit.myTile.south.building && whichUnit.myTile.south.building.faction == faction){
				temporaryModifier = motherBrain.structureShields[faction-1];
			}
		}
		
		return temporaryModifier;
	}
	
	/// <summary>
	/// Adds the effects of legend whichLegend's perks to this unit's stats; a whichLegend of 999 or
	/// an off power setting for this faction skips everything. A perk applies if unlocked, if
	/// forceUnlock is set, or if the faction's setting is all. Global effects are skipped. Each
	/// effect targets all units, units of a matching type, or humans other than werewolves. Every
	/// case adds, subtracts or sets, so a second call for the same legend applies each effect
	/// again.
	/// </summary>
	public virtual void applyPerks(int whichLegend, bool forceUnlock){
		if (whichLegend != 999 && motherBrain.legendPowers[faction-1] != LegendPowerSetting.off){			
			for (var i=0; i<DB.legends[whichLegend].perkList.Length; i++){			
				if (DB.legends[whichLegend].perkList[i].unlocked || forceUnlock || motherBrain.legendPowers[faction-1]==LegendPowerSetting.all){				
					for (var j=0; j<DB.legends[whichLegend].perkList[i].effects.Length; j++){				
						if (!DB.legends[whichLegend].perkList[i].effects[j].globalEffect){								
							if (DB.legends[whichLegend].perkList[i].effects[j].effectAllUnits || 
								DB.legends[whichLegend].perkList[i].effects[j].unitType == unitType ||
								(DB.legends[whichLegend].perkList[i].effects[j].effectAllHumans && isHuman && unitType != UnitType.werewolf)){			
								switch (DB.legends[whichLegend].perkList[i].effects[j].buffType){
									case BuffType.damage: daytimeDamageMod += DB.legends[whichLegend].perkList[i].effects[j].power;
														  nightDamageMod += DB.legends[whichLegend].perkList[i].effects[j].power;
														  break;
									case BuffType.health: maxHealth += DB.legends[whichLegend].perkList[i].effects[j].power;
														  break;
									case BuffType.healing:healingMod += DB.legends[whichLegend].perkList[i].effects[j].power;
														  break;
									// Integer stats truncate the sum: range 4 with power 1.5
									// becomes 5.
									case BuffType.movementRange: movementRange = (int)(movementRange + DB.legends[whichLegend].perkList[i].effects[j].power);
															     baseMovementRange = (int)(baseMovementRange + DB.legends[whichLegend].perkList[i].effects[j].power);
															     break;
									case BuffType.attackRange:attackRange.y += DB.legends[whichLegend].perkList[i].effects[j].power;
														  	  break;
									case BuffType.hamedoChance:hamedoChance = (int)(hamedoChance + DB.legends[whichLegend].perkList[i].effects[j].power);
																  break;	
									case BuffType.maxDamage:maxDamageModifier += DB.legends[whichLegend].perkList[i].effects[j].power;
																  break;
									case BuffType.minDamage: minDamageModifier += DB.legends[whichLegend].perkList[i].effects[j].power;
																  break;
									// Armor and shielding values scale incoming damage, so their
									// perks subtract power where damage perks add it.
									case BuffType.shortRangeResist: shortRangeArmor -= DB.legends[whichLegend].perkList[i].effects[j].power;
																  break;
									case BuffType.longRangeResist: longRangeArmor -= DB.legends[whichLegend].perkList[i].effects[j].power;
																  break;
									case BuffType.ignoreDifficultTerrain:movementCosts[4] = movementCosts[0];
																		 movementCosts[5] = movementCosts[0];
																  break;
									case BuffType.moveAndAct:	canMoveAndAct = true;
																break;
									case BuffType.setMinimumRange:attackRange.x = DB.legends[whichLegend].perkList[i].effects[j].power;
																break;
									case BuffType.valentine:	valentine = true;
																break;
									case BuffType.fullHealthDamageBonus:fullHealthDamageModifier += DB.legends[whichLegend].perkList[i].effects[j].power;
																break;	
									case BuffType.neighborShielding:neighborShielding -= DB.legends[whichLegend].perkList[i].effects[j].power;
																break;
									case BuffType.bonusSelfHeal:bonusSelfHeal += DB.legends[whichLegend].perkList[i].effects[j].power;
																break;
									case BuffType.tenacity:	tenacity += DB.legends[whichLegend].perkList[i].effects[j].power;
																break;	
									case BuffType.bountyPower:	bountyValue = (int)(bountyValue + DB.legends[whichLegend].perkList[i].effects[j].power);
																break;
									case BuffType.counterImmune:isCounterable = false;
																break;
									case BuffType.snakeOilDuration:snakeOilBaseTurns = (int)(snakeOilBaseTurns + DB.legends[whichLegend].perkList[i].effects[j].power);
																break;	
									case BuffType.snakeOilPower:snakeOilBasePower += DB.legends[whichLegend].perkList[i].effects[j].power;
																break;
									case BuffType.snakeOilHealing:	snakeOilHealing = (int)(snakeOilHealing + DB.legends[whichLegend].perkList[i].effects[j].power);
																break;
																
									
																							
									case BuffType.moneyPower:	moneyModifier += DB.legends[whichLegend].perkList[i].effects[j].power;
																break;	
									case BuffType.alwaysFullCapturePower:	alwaysFullCapturePower = true;		
																break;	
									case BuffType.bonusMovementWhileOiled:bonusMovementWhileOiled = (int)(bonusMovementWhileOiled + DB.legends[whichLegend].perkList[i].effects[j].power);
																break;
									case BuffType.moneyOnHit:	moneyOnHit += DB.legends[whichLegend].perkList[i].effects[j].power;
																break;
									case BuffType.instantKillChance:	instantKillChance = (int)(instantKillChance + DB.legends[whichLegend].perkList[i].effects[j].power);
																		break;
									case BuffType.instantHealChance:	instantHealChance = (int)(instantHealChance + DB.legends[whichLegend].perkList[i].effects[j].power);
																break;
									case BuffType.stealMachines:	stealMachines = true;						
																break;
									case BuffType.machineArmor:	machineArmor -= DB.legends[whichLegend].perkList[i].effects[j].power;
																break;
									case BuffType.snakeOilOnHeal:	snakeOilOnHeal = true;
																break;
									case BuffType.explosiveDeath:	explosiveDeath = (int)(explosiveDeath + DB.legends[whichLegend].perkList[i].effects[j].power);
																break;
									case BuffType.passThroughEnemies:	ignoreEnemyUnitCollision = true;
																break;
									case BuffType.canCapture:	canCapture = true;																							
																break;
									case BuffType.airSuperiority:	airSuperiority += DB.legends[whichLegend].perkList[i].effects[j].power;
																break;
									case BuffType.airBountyValue:	airBountyValue = (int)(airBountyValue + DB.legends[whichLegend].perkList[i].effects[j].power);
																break;
									case BuffType.parachutes:	parachutes = true;
																break;
									case BuffType.passThroughBuildings:	ignoreEnemyBuildingCollision = true;
																break;
									case BuffType.multikill:	multikill = true;
																break;
									case BuffType.nightDamage:	nightDamageMod += DB.legends[whichLegend].perkList[i].effects[j].power;
																break;
									case BuffType.dayDamage:	daytimeDamageMod += DB.legends[whichLegend].perkList[i].effects[j].power;
																break;
									case BuffType.counterArmor:	counterArmor -= DB.legends[whichLegend].perkList[i].effects[j].power;
																break;
									case BuffType.regen:	regen = (int)(regen + DB.legends[whichLegend].perkList[i].effects[j].power);
																break;
									case BuffType.conversion:	conversion = (int)(conversion + DB.legends[whichLegend].perkList[i].effects[j].power);
																break;
									case BuffType.dayMovement:	bonusMoveDay = (int)(bonusMoveDay + DB.legends[whichLegend].perkList[i].effects[j].power);
																break;
									case BuffType.healOnKill:	healOnKill = (int)(healOnKill + DB.legends[whichLegend].perkList[i].effects[j].power);
																break;
									case BuffType.bonusDamageAura:	bonusDamageAura += DB.legends[whichLegend].perkList[i].effects[j].power;
																break;
									case BuffType.monsterArmor:	monsterArmor -= DB.legends[whichLegend].perkList[i].effects[j].power;
																break;
									case BuffType.graveyardCaptureBonus:	graveyardCaptureBonus += DB.legends[whichLegend].perkList[i].effects[j].power;
																break;
									case BuffType.immuneToUndeadCounters:	immuneToUndeadCounters = true;
																break;
									case BuffType.extraCoverBonus:	extraCoverBonus +=  DB.legends[whichLegend].perkList[i].effects[j].power;	
																break;
									case BuffType.gatheringPower:	gatheringPower = true;
																break;
									case BuffType.maxDamageAura:	buffAuraOnlyEffectsMaxDamage = true;
																break;
									case BuffType.bonusVsHumans:	bonusVsHumans += DB.legends[whichLegend].perkList[i].effects[j].power;
																break;
									case BuffType.humanArmor:	humanArmor -= DB.legends[whichLegend].perkList[i].effects[j].power;
																break;
									case BuffType.nightMovement:	bonusMoveAtNight = (int)(bonusMoveAtNight + DB.legends[whichLegend].perkList[i].effects[j].power);
																break;
									case BuffType.immuneToSlayerCounters:	immuneToSlayerCounters = true;
																break;
									
									// Rebuilds this unit's look: west-facing rest pose, night-only
									// werewolf art, fixed attack animation indices for three
									// facings, then redraws the art.
									case BuffType.patch:	facingDirection = FacingDirection.west;	
															restingFacing = FacingDirection.west;						
															restPoseAfterAttack = true;
															werewolfMode = WerewolfMode.nightOnly;
															facings[0].attackAnimation = 36;
															facings[1].attackAnimation = 38;
															facings[2].attackAnimation = 37;
															updateFacingArt();
															break;
									default:
										break;
								}								
							}									
						}																				
					}
				}
			}			
		}
	}

	/// <summary>
	/// Plays whichClip from the start on the jiggle animator and gives it one second before
	/// RemoteUpdate disables it; calling again resets the timer.
	/// </summary>
	public virtual void jiggle(string whichClip){
		myJiggler.enabled = true;
		myJiggler.Play(whichClip,0,0);
		turnOffJiggler = 1.0f;
	}
}
