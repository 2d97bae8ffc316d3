/*
 * Runs turn rotation and combat for the game controller as coroutines. endTurn moves activeFaction
 * through slots 1 to 4, skipping empty or defeated players and starting a new round on wrap, then
 * clears per-turn state, ages and thaws units and restores the camera. The three fight overloads
 * resolve an attack on a building, a unit or a tile. Each one raises combatInProgress, clears
 * steps and the damage preview, faces the attacker by angle, waits on animation delays, applies
 * the result, then ends the attacker's turn. AI-triggered calls pace the next AI unit through
 * nextUnitDelay; player calls refresh the available unit count instead.
 */
using System.Collections;
using UnityEngine;

public partial class MotherBrain : MonoBehaviour {
/// <summary>
/// When the AI ends its turn, turnEnding stays true for half a second before anything else is
/// reset.
/// </summary>
public IEnumerator endTurn (bool AItriggered) {
	//Start transition.
	if (AItriggered) {
		turnEnding = true;
		yield return new WaitForSeconds(0.5f);
		turnEnding = false;
	}
	
	//Reset lists, hide windows, etc
	purchaseDelay = 0;
	AIpurchaseMode = false;
	showTopLeft = false;
	// Saves the camera position of the outgoing faction before activeFaction changes, so it can be
	// restored when that faction plays again. Factions are 1-based, hence the -1 index.
	lastLook[activeFaction-1] = cameraTransform.position;
	roundStartAnimationPlaying = false;
	clearSteps();
	attackTextEffect.Stop();
	selectedUnit = null;
	selectedTile = null;
	soundPool.Play(3);
	// Delay handed to ageUnits. It stays 0.1 seconds unless a round wraps, where it becomes 2.1
	// seconds to outlast the crossFade.
	float delay = 0.1f;
	
	//Check for next faction. If you're at the end, go back to first faction and increase round counter.
	int priorActiveFaction = activeFaction;
	activeFaction++;
	// Factions run 1 to 4, so reaching 5 means the round is over. Example: faction 4 ends, the
	// counter becomes 5, wraps to 1 and currentRound rises by one.
	if (activeFaction == 5) {
		delay = 2.1f;
		StartCoroutine(crossFade());
		activeFaction = 1;
		currentRound++;
		currentRoundText.text = currentRound.ToString();
	}
	//check for defeated factions
	while (players[activeFaction-1] == PlayerStatus.empty || players[activeFaction-1] == PlayerStatus.defeated) {
		activeFaction++;
		if (activeFaction == 5) {
			delay = 2.1f;
			StartCoroutine(crossFade());
			activeFaction = 1;
			currentRound++;
			currentRoundText.text = currentRound.ToString();
		}
	}
	// For a human player, a time scale strictly between 1 and 2.6 drops back to 1. Values at 2.6
	// or above are left alone.
	if (players[activeFaction-1] == PlayerStatus.player) {
		if (Time.timeScale > 1 && Time.timeScale < 2.6f) {
			Time.timeScale = 1;
		}
	}
	
	//decay snake oil, give bonus turns back
	StartCoroutine(ageUnits(delay));
	
	//Initialize the new turn
	//set the new turn music
	if (legends[activeFaction-1] != LegendEnum.empty) if (DB.legends[(int)legends[activeFaction-1]].music != lastLoadedMusic) fadeMusic = true;
	//thaw all units
	GameObject[] units = GameObject.FindGameObjectsWithTag("Unit");
	foreach (GameObject unit in units) {
		Unit u = unit.GetComponent<Unit>();
		if (u) u.thaw();
	}
	//move cursor and camera back to last position
	if (players[activeFaction-1] != PlayerStatus.AI && lastLook[activeFaction-1] != new Vector3(-1,-1,-1)) cameraCenter(lastLook[activeFaction-1]);
	//reset aggroDefenders
	aggroDefenders = true;
	turnWarmup = true;
	turnWarmupTimer = 1.75f;
	nextUnitDelay = 1.5f;
}
/// <summary>
/// Building attack. AI calls first center the camera and compute capture damage; player calls skip
/// both.
/// </summary>
public IEnumerator fight (Unit attacker,Building defender,bool AItriggered) {
	combatTutorial = true;
	showBottomRight = false;
	if (AItriggered) {
		cameraCenter(attacker.myTransform.position);
		attacker.calculateCaptureDamage(defender);
	}
	combatInProgress = true;
	undoAvailable = false;
	clearSteps();
	attackTextEffect.Stop();
	// Parks the damage preview window at (-10,0,-10) while combat plays.
	damagePreviewWindow.position = new Vector3(-10,0,-10);
	
	//Visual effect on selectedUnit
	if (attacker.vampireTransformEffect != -1) globalEffects[attacker.vampireTransformEffect].Play(attacker.myTransform.position + new Vector3(0,3,0));
	
	//Animations
	attacker.popUp();
	// Picks facing from the angle between +Z and the direction to the target. 45 degrees or less
	// is north, up to 135 is east or west by the sign of x, and the rest is south. Example: a
	// target straight along +X gives 90 degrees with a larger x, so east.
	if (Vector3.Angle(defender.myTransform.position - attacker.myTransform.position, new Vector3(0,0,1)) <= 45) {
		attacker.jiggle("attackN");
		attacker.facingDirection = FacingDirection.north;
	}
	else if (Vector3.Angle(defender.myTransform.position - attacker.myTransform.position, new Vector3(0,0,1)) <= 135 && defender.myTransform.position.x > attacker.myTransform.position.x) {
		attacker.jiggle("attackE");
		attacker.facingDirection = FacingDirection.east;
	}
	else if (Vector3.Angle(defender.myTransform.position - attacker.myTransform.position, new Vector3(0,0,1)) <= 135 && defender.myTransform.position.x < attacker.myTransform.position.x) {
		attacker.jiggle("attackW");
		attacker.facingDirection = FacingDirection.west;
	}
	else {
		attacker.jiggle("attackS");
		attacker.facingDirection = FacingDirection.south;
	}
	attacker.updateFacingArt();
	
	//Damage building
	yield return new WaitForSeconds(0.3f);
	defender.jiggle("pulse");
	soundPool.Play(7);
	// Capture damage is always minPotential, with no roll. Example: minPotential 40 against a
	// 100-health building leaves 60.
	int damage = attacker.minPotential;
	defender.health -= damage;
	defender.updateHealthBar();
	// Both damage text entries get the same number before the effect plays at the target.
	damageNumbersText[0].text = damage.ToString();
	damageNumbersText[1].text = damage.ToString();
	damageNumbers.Play(defender.myTransform.position);
	yield return new WaitForSeconds(0.5f);
	attacker.popDown();
	
	//Conquer building if dead
	if (defender.health <= 0) {
		captureCompleteTutorial = true;
		yield return new WaitForSeconds(0.35f);
		defender.jiggle("pulse");
		defender.faction = attacker.faction;
		defender.updateFactionArt();
		// A captured building flips to the attacker's faction with health reset to 100 and its bar
		// hidden.
		defender.health = 100;
		defender.showHealthBar(false);
		captureEffect.Play(defender.myTransform.position);
		soundPool.Play(8);
		// AI capture waits 1 second before the next unit. Otherwise the floor at the end gives at
		// least 0.35 seconds.
		if (AItriggered) nextUnitDelay = 1;
	}
	combatInProgress = false;

	//reset facing pose.
	attacker.facingDirection = attacker.restingFacing;
	attacker.updateFacingArt();
	
	//Transform unit if that's related.
	if (attacker.vampireTransformEffect != -1) globalEffects[attacker.vampireTransformEffect].Play(attacker.myTransform.position + new Vector3(0,3,0));
	
	//Wrap up.
	attacker.turnDone = true;
	// The attacker's turn always ends after a building attack, whether or not the capture
	// succeeds.
	StartCoroutine(attacker.freeze(0));
	if (AItriggered) {
		selectedUnit = null;
		if (nextUnitDelay < 0.35f) nextUnitDelay = 0.35f;
	}
	else updateAvailableUnitCount();
}

/// <summary>
/// Unit-versus-unit combat, with optional first strike, counterattack, on-hit and on-kill effects
/// and bonus turns.
/// </summary>
public IEnumerator fight (Unit attacker,Unit defender,bool AItriggered) {
	//Check for missed attack by shocked attacker.
	if (AItriggered && !attacker.canAttack) {
		attacker.turnDone = true;
		StartCoroutine(attacker.freeze(0));
		selectedUnit = null;
		if (nextUnitDelay < 0.1f) nextUnitDelay = 0.1f;
	}
	
	//Set new combatant order.
	else {
		
		// Only AI calls compute the attacker's damage here.
		if (AItriggered) attacker.calculateDamage(defender,false);
		combatTutorial = true;
		showBottomRight = false;
		
		//check for counterattacks.
		bool counterattacked = false;
		// Hamedo check: when the roll passes, the defender strikes first. attacker and defender
		// are swapped for the whole exchange and swapped back further down, so every use of
		// "attacker" in between means whoever hits first. Random.Range(1,101) yields 1..100, so a
		// hamedoChance of 100 always triggers.
		if (defender.hamedoChance > 0 && Random.Range(1,101) <= defender.hamedoChance && defender.canCounter && attacker.isCounterable && validTarget(defender,attacker)) {
			defender.calculateDamage(attacker,false);
			Unit previousAttacker = attacker;
			attacker = defender;
			defender = previousAttacker;
			counterattacked = true;
		}
		// Hit effect sits 3.2 units above whichever unit takes the first blow.
		hitEffectPosition = defender.myTransform.position + new Vector3(0,3.2f,0);
		if (AItriggered) cameraCenter(attacker.myTransform.position);

		//Start the actual battle.
		bool isCaptureAttack = false;
		combatInProgress = true;
		undoAvailable = false;
		clearSteps();
		attackTextEffect.Stop();
		damagePreviewWindow.position = new Vector3(-10,0,-10);
		attacker.hideFacingArt();
		int displayedFaction;
		// An attackFactionArt of -1 means the animation uses the unit's own faction colors.
		if (attacker.attackFactionArt == -1) displayedFaction = attacker.faction; else displayedFaction = attacker.attackFactionArt;
		int attackIndex;
		if (Vector3.Angle(defender.myTransform.position - attacker.myTransform.position, new Vector3(0,0,1)) <= 45) {
			attacker.facingDirection = FacingDirection.north;
			// Facings index 1 is used for north, 2 for east and west (east passes true, west
			// false), and 0 for south.
			attackIndex = attacker.facings[1].attackAnimation;
			attackAnimationList[attackIndex].Play(attacker.myTransform.position,displayedFaction,false);
		}
		else if (Vector3.Angle(defender.myTransform.position - attacker.myTransform.position, new Vector3(0,0,1)) <= 135 && defender.myTransform.position.x > attacker.myTransform.position.x) {
			attacker.facingDirection = FacingDirection.east;
			attackIndex = attacker.facings[2].attackAnimation;
			attackAnimationList[attackIndex].Play(attacker.myTransform.position,displayedFaction,true);
		}
		else if (Vector3.Angle(defender.myTransform.position - attacker.myTransform.position, new Vector3(0,0,1)) <= 135 && defender.myTransform.position.x < attacker.myTransform.position.x) {
			attacker.facingDirection = FacingDirection.west;
			attackIndex = attacker.facings[2].attackAnimation;
			attackAnimationList[attackIndex].Play(attacker.myTransform.position,displayedFaction,false);
		}
		else {
			attacker.facingDirection = FacingDirection.south;
			attackIndex = attacker.facings[0].attackAnimation;
			attackAnimationList[attackIndex].Play(attacker.myTransform.position,displayedFaction,false);
		}
		// Damage waits for the animation's damageDelay so the hit lands in step with the swing.
		yield return new WaitForSeconds(attackAnimationList[attackIndex].damageDelay);
		
		//Deal damage
		defender.jiggle("pulse");
		// Random.Range on ints excludes its maximum, so the +1 makes maxPotential reachable.
		// Example: 20 and 30 give 20 through 30. An instant kill sets damage to exactly the
		// remaining health.
		int damage = Random.Range(attacker.minPotential, attacker.maxPotential+1);
		if (attacker.instantKillChance > 0 && Random.Range(1,101) <= attacker.instantKillChance) damage = defender.health;
		defender.health -= damage;
		if (attacker.moneyOnHit > 0) {
			// moneyOnHit scales the damage and truncates. Example: 25 damage at 0.5 gives 12 money
			// to the hitter's faction.
			int obtainedMoney = (int)(damage * attacker.moneyOnHit);
			money[attacker.faction - 1] += obtainedMoney;
		}
		if (attacker.healOnHit > 0) {
			// Healing uses the same truncated fraction of damage. Nothing here caps health.
			int healAmount = (int)(damage * attacker.healOnHit);
			attacker.health += healAmount;
			attacker.updateHealthBar();
		}
		// A unit that drops to 0 or below has its animations frozen before death handling runs.
		if (defender.health <= 0) defender.freezeAnimations();
		defender.updateHealthBar();
		damageNumbersText[0].text = damage.ToString();
		damageNumbersText[1].text = damage.ToString();
		damageNumbers.Play(defender.myTransform.position);
		yield return new WaitForSeconds(attackAnimationList[attackIndex].finishDelay);
		
		//End the turn
		attackAnimationList[attackIndex].Stop();	
		if (attacker.restPoseAfterAttack) attacker.facingDirection = attacker.restingFacing;
		attacker.updateFacingArt();
		// A counter needs the target alive, able to counter, the striker counterable, and both
		// validTarget and validCounter to pass. After a swapped first strike, the original
		// attacker is the one who counters here.
		if (defender.health > 0 && defender.canCounter && attacker.isCounterable && validTarget(defender,attacker) && validCounter(attacker,defender)) {
			hitEffectPosition = attacker.myTransform.position + new Vector3(0,3.2f,0);
			defender.calculateDamage(attacker,true);
			defender.hideFacingArt();
			if (defender.attackFactionArt == -1) displayedFaction = defender.faction; else displayedFaction = defender.attackFactionArt;
			if (Vector3.Angle(attacker.myTransform.position - defender.myTransform.position, new Vector3(0,0,1)) <= 45) {
				defender.facingDirection = FacingDirection.north;
				attackIndex = defender.facings[1].attackAnimation;
				attackAnimationList[attackIndex].Play(defender.myTransform.position,displayedFaction,false);
			}
			else if (Vector3.Angle(attacker.myTransform.position - defender.myTransform.position, new Vector3(0,0,1)) <= 135 && attacker.myTransform.position.x > defender.myTransform.position.x) {
				defender.facingDirection = FacingDirection.east;
				attackIndex = defender.facings[2].attackAnimation;
				attackAnimationList[attackIndex].Play(defender.myTransform.position,displayedFaction,true);
			}
			else if (Vector3.Angle(attacker.myTransform.position - defender.myTransform.position, new Vector3(0,0,1)) <= 135 && attacker.myTransform.position.x < defender.myTransform.position.x) {
				defender.facingDirection = FacingDirection.west;
				attackIndex = defender.facings[2].attackAnimation;
				attackAnimationList[attackIndex].Play(defender.myTransform.position,displayedFaction,false);
			}
			else {
				defender.facingDirection = FacingDirection.south;
				attackIndex = defender.facings[0].attackAnimation;
				attackAnimationList[attackIndex].Play(defender.myTransform.position,displayedFaction,false);
			}
	        yield return new WaitForSeconds(attackAnimationList[attackIndex].damageDelay);
			attacker.jiggle("pulse");
			// The counter rolls damage and instant kill the same way as the first blow.
			damage = Random.Range(defender.minPotential, defender.maxPotential+1);
			if (defender.instantKillChance > 0 && Random.Range(1,101) <= defender.instantKillChance) damage = attacker.health;
			attacker.health -= damage;
			if (defender.moneyOnHit > 0) {
				int obtainedMoney = (int)(damage * defender.moneyOnHit);
				money[defender.faction - 1] += obtainedMoney;
			}
			if (defender.healOnHit > 0) {
				int healAmount = (int)(damage * defender.healOnHit);
				defender.health += healAmount;
				defender.updateHealthBar();
			}
			if (attacker.health <= 0) attacker.freezeAnimations();
			attacker.updateHealthBar();
			damageNumbersText[0].text = damage.ToString();
			damageNumbersText[1].text = damage.ToString();
			damageNumbers.Play(attacker.myTransform.position);
			yield return new WaitForSeconds(attackAnimationList[attackIndex].finishDelay);
			attackAnimationList[attackIndex].Stop();
			defender.updateFacingArt();
			
			//Destroyed?
			if (attacker.health <= 0) {
				yield return new WaitForSeconds(0.35f);
				
				//Kill stat
				if (attacker.faction == 1) deathsByPlayer++; 
				else if (defender.faction == 1) killsByPlayer++;
				
				//Gathering Power
				if (defender.gatheringPower) defender.gatheringPowerStacks++;
				if (defender.healOnKill > 0) {
					defender.health += defender.healOnKill;
					defender.updateHealthBar();
				}
				if (defender.bountyValue > 0) StartCoroutine(gainMoney(defender.bountyValue,defender.faction));
				// Ghasts, warlocks or a passed conversion roll hand the killer to die; otherwise
				// die receives null.
				if (defender.unitType == UnitType.ghast || defender.unitType == UnitType.warlock || (defender.conversion > 0 && Random.Range(1,101) <= defender.conversion)) StartCoroutine(attacker.die(defender));
				else StartCoroutine(attacker.die(null));
				if (AItriggered) nextUnitDelay = 1.3f;
			}
		}
		else if (defender.health <= 0) {
			isCaptureAttack = true;
			
			//Kill stats
			if (attacker.faction == 1) killsByPlayer++; 
			else if (defender.faction == 1) deathsByPlayer++;
			
			// A machine-stealing attacker takes over a mechanical target at 30 health and thaws
			// the animations frozen earlier, instead of killing it. Kill stats are still counted,
			// but kill rewards are not.
			if (attacker.stealMachines && defender.isMechanical) {
				yield return new WaitForSeconds(0.35f);
				defender.faction = attacker.faction;
				defender.health = 30;
				defender.updateFactionArt();
				defender.updateHealthBar();
				defender.thawAnimations();
			}
			else {
			yield return new WaitForSeconds(0.35f);
			
			//Gathering Power
			if (attacker.gatheringPower) attacker.gatheringPowerStacks++;
			if (attacker.healOnKill > 0) {
				attacker.health += attacker.healOnKill;
				attacker.updateHealthBar();
			}
			if (attacker.bountyValue > 0) StartCoroutine(gainMoney(attacker.bountyValue,attacker.faction));
			// Air bounty is paid on top of the normal bounty for the listed flying types.
			if (attacker.airBountyValue > 0 && (defender.unitType == UnitType.biplane || defender.unitType == UnitType.zeppelin || defender.unitType == UnitType.gyrocopter || defender.unitType == UnitType.dutch)) StartCoroutine(gainMoney(attacker.airBountyValue,attacker.faction));
			if (attacker.unitType == UnitType.ghast || attacker.unitType == UnitType.warlock || (attacker.conversion > 0 && Random.Range(1,101) <= attacker.conversion)) StartCoroutine(defender.die(attacker));
			else StartCoroutine(defender.die(null));
			}
			if (AItriggered) nextUnitDelay = 1.3f;
		}
		combatInProgress = false;
		
		//Check for counterattack and restore new combatant order
		if (counterattacked) {
			Unit previousAttacker = attacker;
			attacker = defender;
			defender = previousAttacker;
		}
		
		//Show unit as used.
		if (attacker) {
			attacker.facingDirection = attacker.restingFacing;
			attacker.updateFacingArt();
			// A valentine with bonus turns keeps its turn but loses further attacks and all bonus
			// turns. A multikill unit that kills spends one bonus turn instead of ending its turn.
			if (attacker.valentine && attacker.bonusTurns > 0) {
				attacker.canAttack = false;
				attacker.bonusTurns = 0;
			}
			else if (isCaptureAttack && attacker.multikill == true && attacker.bonusTurns > 0) attacker.bonusTurns--;
			else {
				attacker.turnDone = true;
				StartCoroutine(attacker.freeze(0));
			}
		}
		if (defender) {
			defender.facingDirection = defender.restingFacing;
			defender.updateFacingArt();
		}
		if (AItriggered) {
			selectedUnit = null;
			if (nextUnitDelay < 0.35f) nextUnitDelay = 0.35f;
		}
		else updateAvailableUnitCount();
		// Runs for both AI and player, but only when the attack actually happened.
		showTurnEnd();
	}
}
/// <summary>
/// Tile attack deals no damage: the tile turns to rubble after damageDelay and the map is redrawn.
/// It always uses the unit's own faction art and always refreshes the available unit count.
/// </summary>
public IEnumerator fight (Unit attacker,Tile defender) {
	showBottomRight = false;
	hitEffectPosition = defender.myTransform.position + new Vector3(0,3.2f,0);
	combatInProgress = true;
	undoAvailable = false;
	clearSteps();
	attackTextEffect.Stop();
	damagePreviewWindow.position = new Vector3(-10,0,-10);
	attacker.hideFacingArt();
	int attackIndex;
	if (Vector3.Angle(defender.myTransform.position - attacker.myTransform.position, new Vector3(0,0,1)) <= 45) {
		attacker.facingDirection = FacingDirection.north;
		attackIndex = attacker.facings[1].attackAnimation;
		attackAnimationList[attackIndex].Play(attacker.myTransform.position,attacker.faction,false);
	}
	else if (Vector3.Angle(defender.myTransform.position - attacker.myTransform.position, new Vector3(0,0,1)) <= 135 && defender.myTransform.position.x > attacker.myTransform.position.x) {
		attacker.facingDirection = FacingDirection.east;
		attackIndex = attacker.facings[2].attackAnimation;
		attackAnimationList[attackIndex].Play(attacker.myTransform.position,attacker.faction,true);
	}
	else if (Vector3.Angle(defender.myTransform.position - attacker.myTransform.position, new Vector3(0,0,1)) <= 135 && defender.myTransform.position.x < attacker.myTransform.position.x) {
		attacker.facingDirection = FacingDirection.west;
		attackIndex = attacker.facings[2].attackAnimation;
		attackAnimationList[attackIndex].Play(attacker.myTransform.position,attacker.faction,false);
	}
	else {
		attacker.facingDirection = FacingDirection.south;
		attackIndex = attacker.facings[0].attackAnimation;
		attackAnimationList[attackIndex].Play(attacker.myTransform.position,attacker.faction,false);
	}
	yield return new WaitForSeconds(attackAnimationList[attackIndex].damageDelay);
	defender.terrain = TerrainType.rubble;
	drawTerrain();
	yield return new WaitForSeconds(attackAnimationList[attackIndex].finishDelay);
	attackAnimationList[attackIndex].Stop();
	if (attacker.restPoseAfterAttack) attacker.facingDirection = attacker.restingFacing;
	attacker.updateFacingArt();
	combatInProgress = false;
	
	//Show unit as used.
	if (attacker) {
		attacker.facingDirection = attacker.restingFacing;
		attacker.updateFacingArt();
		attacker.turnDone = true;
		StartCoroutine(attacker.freeze(0));
	}
	updateAvailableUnitCount();
}
}
