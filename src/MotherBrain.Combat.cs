/*
 * Runs the combat side of a turn in the MotherBrain class. It shows the preview window for
 * assisting an ally or capturing a building. It runs capture, unit-versus-unit combat and cliff
 * destruction as coroutines paced by animation delays, and it drives the AI turn loop. These parts
 * share state: the preview methods read selectedTile and selectedUnit, and the coroutines hold
 * combatInProgress true while they run. AI-triggered actions clear selectedUnit and set
 * nextUnitDelay, so AI() waits before it picks the next unit. Reachability needs clearReachable
 * first, because radiateReachability skips tiles whose longDistanceRange already meets the reach.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class MotherBrain : MonoBehaviour
{
	/// <summary>
	/// Shows the assist preview over selectedTile, with the number of snake oil turns the acting
	/// selectedUnit would give. It uses backdrop 1 and materials 1, 3 and 5, where the capture
	/// preview uses backdrop 0 and materials 0, 2 and 4.
	/// </summary>
	public virtual void conBuff()
	{
		// The text centre gets offset 0.035 and scale 0.92 here, against 0.053 and 1 in the
		// capture preview, so each preview sets its own values before showing.
		Vector3 localPosition = damagePreviewTextCenter.localPosition;
		localPosition.x = 0.035f;
		damagePreviewTextCenter.localPosition = localPosition;
		damagePreviewTextCenter.localScale = new Vector3(0.92f, 0.92f, 1f);
		// attackingUnit is the unit on the target tile, while the turn count below comes from
		// selectedUnit, the unit doing the buffing.
		attackingUnit = selectedTile.unit;
		waitTextEffect.Stop();
		undoTextEffect.Stop();
		moveTextEffect.Stop();
		attackTextEffect.Stop();
		assistTextEffect.Play(selectedTile.myTransform.position);
		soundPool.Play(2);
		damagePreviewWindow.position = selectedTile.myTransform.position;
		damagePreviewRenderer.sprite = damagePreviewBackdrops[1];
		damageNumberRenderers[0].material = damageNumberMaterials[1];
		damageNumberRenderers[1].material = damageNumberMaterials[3];
		damageNumberRenderers[2].material = damageNumberMaterials[5];
		bool flipCheck = false;
		// flipPoint is the world point 80% of the way across the viewport at depth 10. A target at
		// or right of that x mirrors the window: with flipPoint.x 12, a target at x 12 is not
		// less, so it flips.
		Vector3 flipPoint = cameraLens.ViewportToWorldPoint(new Vector3(0.8f, 0f, 10f));
		if (!(attackingUnit.myTransform.position.x < flipPoint.x))
		{
			flipCheck = true;
		}
		if (flipCheck)
		{
			Vector3 windowScale = damagePreviewWindow.localScale;
			windowScale.x = -1f;
			damagePreviewWindow.localScale = windowScale;
			// The text group takes the same sign as the window but keeps its own 0.92 magnitude.
			Vector3 groupScale = damagePreviewTextGroup.localScale;
			groupScale.x = -0.92f;
			damagePreviewTextGroup.localScale = groupScale;
		}
		else
		{
			Vector3 windowScale = damagePreviewWindow.localScale;
			windowScale.x = 1f;
			damagePreviewWindow.localScale = windowScale;
			Vector3 groupScale = damagePreviewTextGroup.localScale;
			groupScale.x = 0.92f;
			damagePreviewTextGroup.localScale = groupScale;
		}
		// Restarts the pulse state from time 0 on layer 0, so a repeated selection replays it from
		// the start.
		damagePreviewAnimator.Play("pulse", 0, 0f);
		// All three text entries show the same string, such as "3 Turns".
		damagePreviewText[0].text = selectedUnit.snakeOilBaseTurns.ToString() + " Turns";
		damagePreviewText[1].text = damagePreviewText[0].text;
		damagePreviewText[2].text = damagePreviewText[0].text;
		damagePreviewFlashTimer = 0.3f;
	}

	/// <summary>
	/// Shows the capture preview for the building on selectedTile and sets conTutorial.
	/// calculateCaptureDamage fills selectedUnit.minPotential, which is shown as a percentage.
	/// </summary>
	public virtual void conBuilding()
	{
		conTutorial = true;
		Vector3 localPosition = damagePreviewTextCenter.localPosition;
		localPosition.x = 0.053f;
		damagePreviewTextCenter.localPosition = localPosition;
		damagePreviewTextCenter.localScale = new Vector3(1f, 1f, 1f);
		attackingBuilding = selectedTile.building;
		waitTextEffect.Stop();
		undoTextEffect.Stop();
		moveTextEffect.Stop();
		attackTextEffect.Play(selectedTile.myTransform.position);
		soundPool.Play(2);
		damagePreviewWindow.position = selectedTile.myTransform.position;
		damagePreviewRenderer.sprite = damagePreviewBackdrops[0];
		damageNumberRenderers[0].material = damageNumberMaterials[0];
		damageNumberRenderers[1].material = damageNumberMaterials[2];
		damageNumberRenderers[2].material = damageNumberMaterials[4];
		bool flipCheck = false;
		Vector3 flipPoint = cameraLens.ViewportToWorldPoint(new Vector3(0.8f, 0f, 10f));
		if (!(attackingBuilding.myTransform.position.x < flipPoint.x))
		{
			flipCheck = true;
		}
		if (flipCheck)
		{
			Vector3 windowScale = damagePreviewWindow.localScale;
			windowScale.x = -1f;
			damagePreviewWindow.localScale = windowScale;
			Vector3 groupScale = damagePreviewTextGroup.localScale;
			groupScale.x = -1f;
			damagePreviewTextGroup.localScale = groupScale;
		}
		else
		{
			Vector3 windowScale = damagePreviewWindow.localScale;
			windowScale.x = 1f;
			damagePreviewWindow.localScale = windowScale;
			Vector3 groupScale = damagePreviewTextGroup.localScale;
			groupScale.x = 1f;
			damagePreviewTextGroup.localScale = groupScale;
		}
		damagePreviewAnimator.Play("pulse", 0, 0f);
		// Must run before minPotential is read. A player-started capture uses this same
		// minPotential as its damage, so the shown value matches the capture.
		selectedUnit.calculateCaptureDamage(attackingBuilding);
		damagePreviewText[0].text = selectedUnit.minPotential.ToString() + "%";
		damagePreviewText[1].text = damagePreviewText[0].text;
		damagePreviewText[2].text = damagePreviewText[0].text;
		damagePreviewFlashTimer = 0.3f;
	}

	/// <summary>
	/// Coroutine for one capture hit on a building. An AI caller skipped the preview, so the camera
	/// is centred and the damage is calculated here. A player caller relies on minPotential from
	/// conBuilding.
	/// </summary>
	public virtual IEnumerator capture(Unit attacker, Building defender, bool AItriggered)
	{
		combatTutorial = true;
		showBottomRight = false;
		if (AItriggered)
		{
			cameraCenter(attacker.myTransform.position);
			attacker.calculateCaptureDamage(defender);
		}
		combatInProgress = true;
		undoAvailable = false;
		clearSteps();
		attackTextEffect.Stop();
		// Moving the preview window to (-10, 0, -10) takes it out of view for the rest of the
		// action.
		damagePreviewWindow.position = new Vector3(-10f, 0f, -10f);
		// A vampireTransformEffect of -1 means none. Otherwise that global effect plays 3 units
		// above the attacker, both before and after the hit.
		if (attacker.vampireTransformEffect != -1)
		{
			globalEffects[attacker.vampireTransformEffect].Play(attacker.myTransform.position + new Vector3(0f, 3f, 0f));
		}
		attacker.popUp();
		// Facing comes from the angle between the offset to the defender and +z. Up to 45° is
		// north; up to 135° is east or west by the sign of x; beyond that is south. For example, a
		// defender straight along +x is at 90° with a larger x, so the attacker faces east.
		if (Vector3.Angle(defender.myTransform.position - attacker.myTransform.position, new Vector3(0f, 0f, 1f)) <= 45f)
		{
			attacker.jiggle("attackN");
			attacker.facingDirection = FacingDirection.north;
		}
		else if (Vector3.Angle(defender.myTransform.position - attacker.myTransform.position, new Vector3(0f, 0f, 1f)) <= 135f && defender.myTransform.position.x > attacker.myTransform.position.x)
		{
			attacker.jiggle("attackE");
			attacker.facingDirection = FacingDirection.east;
		}
		else if (Vector3.Angle(defender.myTransform.position - attacker.myTransform.position, new Vector3(0f, 0f, 1f)) <= 135f && defender.myTransform.position.x < attacker.myTransform.position.x)
		{
			attacker.jiggle("attackW");
			attacker.facingDirection = FacingDirection.west;
		}
		else
		{
			attacker.jiggle("attackS");
			attacker.facingDirection = FacingDirection.south;
		}
		attacker.updateFacingArt();
		yield return new WaitForSeconds(0.3f);
		defender.jiggle("pulse");
		soundPool.Play(7);
		// Capture damage is fixed at minPotential, with no roll.
		int damageDone = attacker.minPotential;
		defender.health -= damageDone;
		defender.updateHealthBar();
		damageNumbersText[0].text = damageDone.ToString();
		damageNumbersText[1].text = damageDone.ToString();
		damageNumbers.Play(defender.myTransform.position);
		yield return new WaitForSeconds(0.5f);
		attacker.popDown();
		// At health 0 or below, the building passes to the attacker's faction after a 0.35 s
		// pause, and its health resets to 100 with the bar hidden.
		if (defender.health <= 0)
		{
			captureCompleteTutorial = true;
			yield return new WaitForSeconds(0.35f);
			defender.jiggle("pulse");
			defender.faction = attacker.faction;
			defender.updateFactionArt();
			defender.health = 100;
			defender.showHealthBar(false);
			captureEffect.Play(defender.myTransform.position);
			soundPool.Play(8);
			if (AItriggered)
			{
				// A completed capture by the AI waits 1 s before the next unit; the floor below
				// only lifts shorter delays.
				nextUnitDelay = 1f;
			}
		}
		combatInProgress = false;
		attacker.facingDirection = attacker.restingFacing;
		attacker.updateFacingArt();
		if (attacker.vampireTransformEffect != -1)
		{
			globalEffects[attacker.vampireTransformEffect].Play(attacker.myTransform.position + new Vector3(0f, 3f, 0f));
		}
		// Ends the attacker's turn whether or not the capture completed.
		attacker.turnDone = true;
		StartCoroutine(attacker.freeze(0f));
		if (AItriggered)
		{
			selectedUnit = null;
			// Raises nextUnitDelay to at least 0.35 s without shortening a longer delay set
			// earlier.
			if (nextUnitDelay < 0.35f)
			{
				nextUnitDelay = 0.35f;
			}
		}
		else
		{
			// A player action recounts the units still able to act instead.
			updateAvailableUnitCount();
		}
	}

	/// <summary>
	/// Factions are 1-based indexes into teams, and faction 0 is never an ally because the check
	/// stops before indexing. With teams {0, 0, 1}, factions 1 and 2 are allies and 3 is not.
	/// </summary>
	public virtual bool isAlly(int whichFaction, int myFaction)
	{
		return whichFaction != 0 && teams[whichFaction - 1] == teams[myFaction - 1];
	}

	/// <summary>
	/// Coroutine for one attack between units, with an optional first strike by the defender, a
	/// counterattack and the kill handling that follows.
	/// </summary>
	public virtual IEnumerator combat(Unit attacker, Unit defender, bool AItriggered)
	{
		// An AI unit that cannot attack just ends its turn with a 0.1 s minimum wait.
		if (AItriggered && !attacker.canAttack)
		{
			attacker.turnDone = true;
			StartCoroutine(attacker.freeze(0f));
			selectedUnit = null;
			if (nextUnitDelay < 0.1f)
			{
				nextUnitDelay = 0.1f;
			}
		}
		else
		{
			if (AItriggered)
			{
				// Only the AI path calculates damage here; a player attack uses the values already
				// set on the attacker.
				attacker.calculateDamage(defender, false);
			}
			combatTutorial = true;
			showBottomRight = false;
			bool hamedoTriggered = false;
			// Random.Range(1, 101) on ints yields 1..100, so a hamedoChance of 100 always triggers
			// and 1 triggers once in 100 rolls. When it triggers, the defender strikes first
			// and attacker and defender swap roles for the rest of the exchange.
			if (defender.hamedoChance > 0 && UnityEngine.Random.Range(1, 101) <= defender.hamedoChance && defender.canCounter && attacker.isCounterable && validTarget(defender, attacker))
			{
				// The defender's damage is worked out against the attacker with false, as an
				// opening strike, before the two swap roles.
				defender.calculateDamage(attacker, false);
				Unit tempUnit = attacker;
				attacker = defender;
				defender = tempUnit;
				hamedoTriggered = true;
			}
			// hitEffectPosition is set 3.2 above whichever unit is about to be hit, and is reset
			// to the other unit before a counter.
			hitEffectPosition = defender.myTransform.position + new Vector3(0f, 3.2f, 0f);
			if (AItriggered)
			{
				cameraCenter(attacker.myTransform.position);
			}
			bool weKilledSomeone = false;
			combatInProgress = true;
			undoAvailable = false;
			clearSteps();
			attackTextEffect.Stop();
			damagePreviewWindow.position = new Vector3(-10f, 0f, -10f);
			attacker.hideFacingArt();
			// attackFactionArt, when not -1, picks the animation art set in place of the unit's
			// own faction.
			int factionArtSet = ((attacker.attackFactionArt != -1) ? attacker.attackFactionArt : attacker.faction);
			int whichAttackAnimation;
			if (Vector3.Angle(defender.myTransform.position - attacker.myTransform.position, new Vector3(0f, 0f, 1f)) <= 45f)
			{
				attacker.facingDirection = FacingDirection.north;
				// facings[1] serves north, facings[2] both east and west, and facings[0] south.
				// Only the east case passes true to Play.
				whichAttackAnimation = attacker.facings[1].attackAnimation;
				attackAnimationList[whichAttackAnimation].Play(attacker.myTransform.position, factionArtSet, false);
			}
			else if (Vector3.Angle(defender.myTransform.position - attacker.myTransform.position, new Vector3(0f, 0f, 1f)) <= 135f && defender.myTransform.position.x > attacker.myTransform.position.x)
			{
				attacker.facingDirection = FacingDirection.east;
				whichAttackAnimation = attacker.facings[2].attackAnimation;
				attackAnimationList[whichAttackAnimation].Play(attacker.myTransform.position, factionArtSet, true);
			}
			else if (Vector3.Angle(defender.myTransform.position - attacker.myTransform.position, new Vector3(0f, 0f, 1f)) <= 135f && defender.myTransform.position.x < attacker.myTransform.position.x)
			{
				attacker.facingDirection = FacingDirection.west;
				whichAttackAnimation = attacker.facings[2].attackAnimation;
				attackAnimationList[whichAttackAnimation].Play(attacker.myTransform.position, factionArtSet, false);
			}
			else
			{
				attacker.facingDirection = FacingDirection.south;
				whichAttackAnimation = attacker.facings[0].attackAnimation;
				attackAnimationList[whichAttackAnimation].Play(attacker.myTransform.position, factionArtSet, false);
			}
			// Waits until the animation's hit moment, then applies damage.
			yield return new WaitForSeconds(attackAnimationList[whichAttackAnimation].damageDelay);
			defender.jiggle("pulse");
			// The integer Random.Range excludes its upper bound, so the +1 makes maxPotential
			// reachable. Min 40 and max 50 give 40 to 50.
			int damageDone = UnityEngine.Random.Range(attacker.minPotential, attacker.maxPotential + 1);
			if (attacker.instantKillChance > 0 && UnityEngine.Random.Range(1, 101) <= attacker.instantKillChance)
			{
				// An instant kill deals exactly the defender's remaining health, so health lands
				// on 0 and that number is shown.
				damageDone = defender.health;
			}
			defender.health -= damageDone;
			int tempMoneyGain;
			if (attacker.moneyOnHit > 0f)
			{
				// Money is truncated toward zero and credited at money[faction - 1]. With 45
				// damage and moneyOnHit 0.5, the faction gains 22.
				tempMoneyGain = (int)(damageDone * attacker.moneyOnHit);
				money[attacker.faction - 1] += tempMoneyGain;
			}
			int healAmount;
			if (attacker.healOnHit > 0f)
			{
				// Healing on hit is truncated the same way and is not capped here.
				healAmount = (int)(damageDone * attacker.healOnHit);
				attacker.health += healAmount;
				attacker.updateHealthBar();
			}
			if (defender.health <= 0)
			{
				// A lethal hit freezes the defender's animations before its bar updates.
				defender.freezeAnimations();
			}
			defender.updateHealthBar();
			damageNumbersText[0].text = damageDone.ToString();
			damageNumbersText[1].text = damageDone.ToString();
			damageNumbers.Play(defender.myTransform.position);
			yield return new WaitForSeconds(attackAnimationList[whichAttackAnimation].finishDelay);
			attackAnimationList[whichAttackAnimation].Stop();
			if (attacker.restPoseAfterAttack)
			{
				attacker.facingDirection = attacker.restingFacing;
			}
			attacker.updateFacingArt();
			// A counter needs the defender alive, able to counter, and passing both validTarget
			// and validCounter. After a first strike, this defender is the unit that started the
			// action, so it strikes back.
			if (defender.health > 0 && defender.canCounter && attacker.isCounterable && validTarget(defender, attacker) && validCounter(attacker, defender))
			{
				hitEffectPosition = attacker.myTransform.position + new Vector3(0f, 3.2f, 0f);
				// true marks this damage calculation as a counter.
				defender.calculateDamage(attacker, true);
				defender.hideFacingArt();
				factionArtSet = ((defender.attackFactionArt != -1) ? defender.attackFactionArt : defender.faction);
				if (Vector3.Angle(attacker.myTransform.position - defender.myTransform.position, new Vector3(0f, 0f, 1f)) <= 45f)
				{
					defender.facingDirection = FacingDirection.north;
					whichAttackAnimation = defender.facings[1].attackAnimation;
					attackAnimationList[whichAttackAnimation].Play(defender.myTransform.position, factionArtSet, false);
				}
				else if (Vector3.Angle(attacker.myTransform.position - defender.myTransform.position, new Vector3(0f, 0f, 1f)) <= 135f && attacker.myTransform.position.x > defender.myTransform.position.x)
				{
					defender.facingDirection = FacingDirection.east;
					whichAttackAnimation = defender.facings[2].attackAnimation;
					attackAnimationList[whichAttackAnimation].Play(defender.myTransform.position, factionArtSet, true);
				}
				else if (Vector3.Angle(attacker.myTransform.position - defender.myTransform.position, new Vector3(0f, 0f, 1f)) <= 135f && attacker.myTransform.position.x < defender.myTransform.position.x)
				{
					defender.facingDirection = FacingDirection.west;
					whichAttackAnimation = defender.facings[2].attackAnimation;
					attackAnimationList[whichAttackAnimation].Play(defender.myTransform.position, factionArtSet, false);
				}
				else
				{
					defender.facingDirection = FacingDirection.south;
					whichAttackAnimation = defender.facings[0].attackAnimation;
					attackAnimationList[whichAttackAnimation].Play(defender.myTransform.position, factionArtSet, false);
				}
				yield return new WaitForSeconds(attackAnimationList[whichAttackAnimation].damageDelay);
				attacker.jiggle("pulse");
				// The counter rolls damage and instant kill by the same rules as the first strike.
				damageDone = UnityEngine.Random.Range(defender.minPotential, defender.maxPotential + 1);
				if (defender.instantKillChance > 0 && UnityEngine.Random.Range(1, 101) <= defender.instantKillChance)
				{
					damageDone = attacker.health;
				}
				attacker.health -= damageDone;
				if (defender.moneyOnHit > 0f)
				{
					tempMoneyGain = (int)(damageDone * defender.moneyOnHit);
					money[defender.faction - 1] += tempMoneyGain;
				}
				if (defender.healOnHit > 0f)
				{
					healAmount = (int)(damageDone * defender.healOnHit);
					defender.health += healAmount;
					defender.updateHealthBar();
				}
				if (attacker.health <= 0)
				{
					attacker.freezeAnimations();
				}
				attacker.updateHealthBar();
				damageNumbersText[0].text = damageDone.ToString();
				damageNumbersText[1].text = damageDone.ToString();
				damageNumbers.Play(attacker.myTransform.position);
				yield return new WaitForSeconds(attackAnimationList[whichAttackAnimation].finishDelay);
				attackAnimationList[whichAttackAnimation].Stop();
				defender.updateFacingArt();
				// Stats count from faction 1's side: losing its own attacker adds a death, and
				// killing an enemy attacker adds a kill.
				if (attacker.health <= 0)
				{
					yield return new WaitForSeconds(0.35f);
					if (attacker.faction == 1)
					{
						deathsByPlayer++;
					}
					else if (defender.faction == 1)
					{
						killsByPlayer++;
					}
					if (defender.gatheringPower)
					{
						defender.gatheringPowerStacks++;
					}
					if (defender.healOnKill > 0)
					{
						defender.health += defender.healOnKill;
						defender.updateHealthBar();
					}
					if (defender.bountyValue > 0)
					{
						StartCoroutine(gainMoney(defender.bountyValue, defender.faction));
					}
					// Ghast and warlock kills always pass the killer to die; other units do so
					// only when the conversion roll succeeds. Otherwise die gets null.
					if (defender.unitType == UnitType.ghast || defender.unitType == UnitType.warlock || (defender.conversion > 0 && UnityEngine.Random.Range(1, 101) <= defender.conversion))
					{
						StartCoroutine(attacker.die(defender));
					}
					else
					{
						StartCoroutine(attacker.die(null));
					}
					if (AItriggered)
					{
						nextUnitDelay = 1.3f;
					}
				}
			}
			else if (defender.health <= 0)
			{
				// Reached when the first strike killed the defender. A defender still alive that
				// cannot counter falls into neither branch.
				weKilledSomeone = true;
				if (attacker.faction == 1)
				{
					killsByPlayer++;
				}
				else if (defender.faction == 1)
				{
					deathsByPlayer++;
				}
				// A machine-stealing attacker takes a mechanical defender instead of killing it:
				// the faction switches, health becomes 30 and animations thaw. The kill still
				// counts in the stats and in weKilledSomeone.
				if (attacker.stealMachines && defender.isMechanical)
				{
					yield return new WaitForSeconds(0.35f);
					defender.faction = attacker.faction;
					defender.health = 30;
					defender.updateFactionArt();
					defender.updateHealthBar();
					defender.thawAnimations();
				}
				else
				{
					yield return new WaitForSeconds(0.35f);
					if (attacker.gatheringPower)
					{
						attacker.gatheringPowerStacks++;
					}
					if (attacker.healOnKill > 0)
					{
						attacker.health += attacker.healOnKill;
						attacker.updateHealthBar();
					}
					if (attacker.bountyValue > 0)
					{
						StartCoroutine(gainMoney(attacker.bountyValue, attacker.faction));
					}
					// airBountyValue is paid on top of bountyValue, and only for the four air unit
					// types.
					if (attacker.airBountyValue > 0 && (defender.unitType == UnitType.biplane || defender.unitType == UnitType.zeppelin || defender.unitType == UnitType.gyrocopter || defender.unitType == UnitType.dutch))
					{
						StartCoroutine(gainMoney(attacker.airBountyValue, attacker.faction));
					}
					if (attacker.unitType == UnitType.ghast || attacker.unitType == UnitType.warlock || (attacker.conversion > 0 && UnityEngine.Random.Range(1, 101) <= attacker.conversion))
					{
						StartCoroutine(defender.die(attacker));
					}
					else
					{
						StartCoroutine(defender.die(null));
					}
				}
				if (AItriggered)
				{
					nextUnitDelay = 1.3f;
				}
			}
			combatInProgress = false;
			// Swaps the units back after a first strike, so the bookkeeping below applies to the
			// unit that started the action.
			if (hamedoTriggered)
			{
				Unit tempUnit = attacker;
				attacker = defender;
				defender = tempUnit;
			}
			// Unity's object test is false for a destroyed unit, which skips the resets for a unit
			// that is gone.
			if (attacker)
			{
				attacker.facingDirection = attacker.restingFacing;
				attacker.updateFacingArt();
				// A valentine unit with bonus turns loses its attack and its bonus turns but is
				// not marked turnDone.
				if (attacker.valentine && attacker.bonusTurns > 0)
				{
					attacker.canAttack = false;
					attacker.bonusTurns = 0;
				}
				else if (weKilledSomeone && attacker.multikill && attacker.bonusTurns > 0)
				{
					attacker.bonusTurns--;
				}
				else
				{
					attacker.turnDone = true;
					StartCoroutine(attacker.freeze(0f));
				}
			}
			if (defender)
			{
				defender.facingDirection = defender.restingFacing;
				defender.updateFacingArt();
			}
			if (AItriggered)
			{
				selectedUnit = null;
				if (nextUnitDelay < 0.35f)
				{
					nextUnitDelay = 0.35f;
				}
			}
			else
			{
				updateAvailableUnitCount();
			}
			// Runs on both player and AI paths.
			showTurnEnd();
		}
	}

	/// <summary>
	/// A counter is refused when an attacker immune to undead counters faces a ghoul, ghoulpack or
	/// vampire, or an attacker immune to slayer counters faces a slayer.
	/// </summary>
	public virtual bool validCounter(Unit attacker, Unit defender)
	{
		return !((attacker.immuneToUndeadCounters && defender.unitType == UnitType.ghoul) || (attacker.immuneToUndeadCounters && defender.unitType == UnitType.ghoulpack) || (attacker.immuneToUndeadCounters && defender.unitType == UnitType.vampire) || (attacker.immuneToSlayerCounters && defender.unitType == UnitType.slayer));
	}

	/// <summary>
	/// Coroutine that attacks a cliff tile. Facing works as in combat, but the art set is always
	/// the attacker's faction. At the hit moment the tile turns to rubble and the terrain is
	/// redrawn.
	/// </summary>
	public virtual IEnumerator destroyCliff(Unit attacker, Tile defender)
	{
		showBottomRight = false;
		hitEffectPosition = defender.myTransform.position + new Vector3(0f, 3.2f, 0f);
		combatInProgress = true;
		undoAvailable = false;
		clearSteps();
		attackTextEffect.Stop();
		damagePreviewWindow.position = new Vector3(-10f, 0f, -10f);
		attacker.hideFacingArt();
		int whichAttackAnimation;
		if (Vector3.Angle(defender.myTransform.position - attacker.myTransform.position, new Vector3(0f, 0f, 1f)) <= 45f)
		{
			attacker.facingDirection = FacingDirection.north;
			whichAttackAnimation = attacker.facings[1].attackAnimation;
			attackAnimationList[whichAttackAnimation].Play(attacker.myTransform.position, attacker.faction, false);
		}
		else if (Vector3.Angle(defender.myTransform.position - attacker.myTransform.position, new Vector3(0f, 0f, 1f)) <= 135f && defender.myTransform.position.x > attacker.myTransform.position.x)
		{
			attacker.facingDirection = FacingDirection.east;
			whichAttackAnimation = attacker.facings[2].attackAnimation;
			attackAnimationList[whichAttackAnimation].Play(attacker.myTransform.position, attacker.faction, true);
		}
		else if (Vector3.Angle(defender.myTransform.position - attacker.myTransform.position, new Vector3(0f, 0f, 1f)) <= 135f && defender.myTransform.position.x < attacker.myTransform.position.x)
		{
			attacker.facingDirection = FacingDirection.west;
			whichAttackAnimation = attacker.facings[2].attackAnimation;
			attackAnimationList[whichAttackAnimation].Play(attacker.myTransform.position, attacker.faction, false);
		}
		else
		{
			attacker.facingDirection = FacingDirection.south;
			whichAttackAnimation = attacker.facings[0].attackAnimation;
			attackAnimationList[whichAttackAnimation].Play(attacker.myTransform.position, attacker.faction, false);
		}
		yield return new WaitForSeconds(attackAnimationList[whichAttackAnimation].damageDelay);
		defender.terrain = TerrainType.rubble;
		drawTerrain();
		yield return new WaitForSeconds(attackAnimationList[whichAttackAnimation].finishDelay);
		attackAnimationList[whichAttackAnimation].Stop();
		if (attacker.restPoseAfterAttack)
		{
			attacker.facingDirection = attacker.restingFacing;
		}
		attacker.updateFacingArt();
		combatInProgress = false;
		// The resting facing is applied here whatever restPoseAfterAttack chose above.
		if (attacker)
		{
			attacker.facingDirection = attacker.restingFacing;
			attacker.updateFacingArt();
			attacker.turnDone = true;
			StartCoroutine(attacker.freeze(0f));
		}
		// Always recounts available units, since this path takes no AI flag.
		updateAvailableUnitCount();
	}

	public virtual IEnumerator heal(Unit attacker, Unit defender, bool AItriggered)
	{
		// The heal runs as HealGenerator (MotherBrain.Generators.cs).
		return new HealGenerator(attacker, defender, AItriggered, this).GetEnumerator();
	}

	public virtual IEnumerator buff(Unit attacker, Unit defender, bool AItriggered)
	{
		// An ally is buffed with snake oil (MotherBrain.Generators.cs).
		return new SnakeOilGenerator(attacker, defender, AItriggered, this).GetEnumerator();
	}

	/// <summary>
	/// Runs once each time aggroDefenders is set. Each defending unit of the active faction
	/// searches its reach for a target. If it finds one, it and every same-faction unit on a
	/// reachable tile stop defending. selectedUnit and selectedTile are borrowed for the search and
	/// cleared afterwards.
	/// </summary>
	public virtual void AggroDefenders()
	{
		if (aggroDefenders)
		{
			aggroDefenders = false;
			for (int i = 0; i < masterUnitArray.Length; i++)
			{
				if (masterUnitArray[i] && masterUnitArray[i].faction == activeFaction && masterUnitArray[i].defending)
				{
					selectedUnit = masterUnitArray[i];
					selectedTile = selectedUnit.myTile;
					// attackRange.y serves as the maximum attack distance, and true limits the
					// reach search to what the unit can really move.
					AIDetermineReachableTiles(selectedUnit.movementRange, (int)selectedUnit.attackRange.y, true);
					AIFindBestTarget(false);
					if (bestTarget)
					{
						selectedUnit.defending = false;
						for (int j = 0; j < grid.row.Length; j++)
						{
							for (int k = 0; k < grid.row[j].column.Length; k++)
							{
								if (grid.row[j].column[k] && grid.row[j].column[k].reachable && grid.row[j].column[k].unit && grid.row[j].column[k].unit.faction == selectedUnit.faction)
								{
									grid.row[j].column[k].unit.defending = false;
								}
							}
						}
					}
				}
			}
			selectedUnit = null;
			selectedTile = null;
		}
	}

	/// <summary>
	/// Called repeatedly. In purchase mode it buys once purchaseDelay runs out. Otherwise, with no
	/// unit selected and the delay used up, it picks a unit, and it switches to purchase mode when
	/// none is left.
	/// </summary>
	public virtual void AI()
	{
		if (AIpurchaseMode)
		{
			if (!(purchaseDelay > 0f))
			{
				AIPurchaseUnits();
			}
			else
			{
				purchaseDelay -= Time.deltaTime;
			}
		}
		else if (selectedUnit == null && !(nextUnitDelay > 0f))
		{
			AISelectUnit();
			if (selectedUnit == null)
			{
				AIpurchaseMode = true;
			}
		}
		// The delay counts down only while no unit is selected, and stops once it goes below zero.
		// A delay of 0.35 s lasts about 21 frames at 60 fps.
		if (selectedUnit == null && !(nextUnitDelay < 0f))
		{
			nextUnitDelay -= Time.deltaTime;
		}
		if (AIpurchaseMode || !selectedUnit)
		{
			return;
		}
		// Hands the selected unit to the routine for its AI type. Any other type ends the unit's
		// turn at once.
		if (selectedUnit.AI == AIType.standard)
		{
			standardAI();
			return;
		}
		if (selectedUnit.AI == AIType.doctor)
		{
			doctorAI();
			return;
		}
		if (selectedUnit.AI == AIType.snakeoil)
		{
			snakeOilAI();
			return;
		}
		if (selectedUnit.AI == AIType.wagon)
		{
			wagonAI();
			return;
		}
		if (selectedUnit.AI == AIType.engineer)
		{
			engineerAI();
			return;
		}
		selectedUnit.turnDone = true;
		StartCoroutine(selectedUnit.freeze(0f));
		selectedUnit = null;
	}

	/// <summary>
	/// Picks the first active-faction unit tagged "Unit" that has not acted and whose AIPriority
	/// equals currentAIPass. When none matches, the pass number rises. If units with priorities 0
	/// and 3 remain, all priority 0 units go first, then the pass climbs to 3. Reaching 20 resets
	/// the pass to 0 and leaves selectedUnit null.
	/// </summary>
	public virtual void AISelectUnit()
	{
		selectedUnit = null;
		GameObject[] unitObjects = GameObject.FindGameObjectsWithTag("Unit");
		bool searching = true;
		while (searching)
		{
			for (int i = 0; i < unitObjects.Length; i++)
			{
				Unit unit = (Unit)unitObjects[i].GetComponent(typeof(Unit));
				if (!unit || unit.faction != activeFaction || unit.turnDone || unit.AIPriority != currentAIPass)
				{
					continue;
				}
				selectedUnit = unit;
				searching = false;
				break;
			}
			if (selectedUnit == null)
			{
				currentAIPass++;
			}
			if (currentAIPass >= 20)
			{
				searching = false;
				currentAIPass = 0;
			}
		}
		if (selectedUnit)
		{
			selectedTile = selectedUnit.myTile;
			// The chosen unit starts in the waiting state for its AI routine.
			selectedUnit.state = AIState.waiting;
		}
	}

	/// <summary>
	/// A unit that can move and act, or any unit when limitReach is false, reaches maxDistanceCheck
	/// from its own tile plus its attack range from every valid move target. Any other unit reaches
	/// only its attack range from where it stands.
	/// </summary>
	public virtual void AIDetermineReachableTiles(int walkingDistance, int maxDistanceCheck, bool limitReach)
	{
		clearReachable();
		if (selectedUnit.canMoveAndAct || !limitReach)
		{
			calculateSteps(walkingDistance, false, limitReach);
			radiateReachability(selectedUnit.myTile, maxDistanceCheck);
			for (int i = 0; i < grid.row.Length; i++)
			{
				for (int j = 0; j < grid.row[i].column.Length; j++)
				{
					if (grid.row[i].column[j] && grid.row[i].column[j].validMoveTarget)
					{
						radiateReachability(grid.row[i].column[j], (int)selectedUnit.attackRange.y);
					}
				}
			}
		}
		else
		{
			radiateReachability(selectedUnit.myTile, (int)selectedUnit.attackRange.y);
		}
	}

	/// <summary>
	/// Builds the reach shown when a unit is selected. Inspecting an enemy passes false as the
	/// second argument to calculateSteps, where an own unit passes true. A rifleman selection sets
	/// riflemanTutorial.
	/// </summary>
	public virtual void initialSelection()
	{
		if (selectedUnit.unitType == UnitType.rifleman)
		{
			riflemanTutorial = true;
		}
		clearReachable();
		if (selectingEnemy)
		{
			calculateSteps(selectedUnit.movementRange, false, true);
		}
		else
		{
			calculateSteps(selectedUnit.movementRange, true, true);
		}
		if (selectedUnit.canMoveAndAct)
		{
			// Its own tile spreads by movementRange here, where the AI version uses
			// maxDistanceCheck.
			radiateReachability(selectedUnit.myTile, selectedUnit.movementRange);
			for (int i = 0; i < grid.row.Length; i++)
			{
				for (int j = 0; j < grid.row[i].column.Length; j++)
				{
					if (grid.row[i].column[j] && grid.row[i].column[j].validMoveTarget)
					{
						radiateReachability(grid.row[i].column[j], (int)selectedUnit.attackRange.y);
					}
				}
			}
		}
		else
		{
			radiateReachability(selectedUnit.myTile, (int)selectedUnit.attackRange.y);
		}
	}

	public virtual void radiateReachability(Tile fromTile, int reach)
	{
		// Marks every tile within reach steps of fromTile as reachable, through the four neighbours
		// and whatever their terrain or units, as attack range is counted. longDistanceRange keeps
		// the most reach left that a tile was met with, so a tile already met with as much left is
		// not spread from again.
		if (!fromTile || fromTile.longDistanceRange >= reach)
		{
			return;
		}
		fromTile.reachable = true;
		fromTile.longDistanceRange = reach;
		// A tile met with reach 0 is marked but spreads no further, so reach 2 marks every tile
		// within two orthogonal steps.
		if (reach > 0)
		{
			radiateReachability(fromTile.north, reach - 1);
			radiateReachability(fromTile.south, reach - 1);
			radiateReachability(fromTile.east, reach - 1);
			radiateReachability(fromTile.west, reach - 1);
		}
	}

	/// <summary>
	/// Resets every tile before a new reach search. longDistanceRange -1 lets even a reach of 0
	/// mark a tile, since 0 is greater than -1.
	/// </summary>
	public virtual void clearReachable()
	{
		for (int i = 0; i < grid.row.Length; i++)
		{
			for (int j = 0; j < grid.row[i].column.Length; j++)
			{
				if (grid.row[i].column[j])
				{
					grid.row[i].column[j].reachable = false;
					grid.row[i].column[j].longDistanceRange = -1;
				}
			}
		}
	}
}
