/*
 * Runs the turn of each computer-controlled unit, handles the battle menu buttons and plays
 * scripted cinematics. Each per-type AI handler reads selectedUnit.state. In waiting, it marks
 * reachable tiles and lets a finder fill the shared fields bestTarget or bestCapture. It then lets
 * AIFindStandingTile, through the position helpers, fill bestTile, and either acts at once or
 * starts a walk and switches to moving. A later call in moving waits for walkingPath to clear,
 * then performs the action it kept. Every turn ending in these handlers sets turnDone, starts
 * freeze, clears selectedUnit and raises nextUnitDelay to at least 0.1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityScript.Lang;

public partial class MotherBrain : MonoBehaviour
{
	/// <summary>
	/// Snake oil handler: the unit's only action is buff. From waiting it first looks for the
	/// closest enemy or building anywhere. If the tile picked near that goal costs more than 6 to
	/// reach, it walks toward it. Otherwise it oils an ally in this turn's reach, or walks toward
	/// an ally further out. In the acting state it does nothing.
	/// </summary>
	public virtual void snakeOilAI ()
	{
		if (this.selectedUnit.state == AIState.waiting) {
			// The wide search with 40 lets goals beyond this turn's move be chosen, which is why
			// any long walk below goes through generatePath and truncatePath.
			this.AIDetermineReachableTiles (40, (int)this.selectedUnit.attackRange.y, false);
			// canCapture is forced true around AIFindClosestAnything so that buildings count as
			// goals too, then it is set to false whatever it was before. This handler has no
			// capture step, so a building only gives a tile to walk toward.
			this.selectedUnit.canCapture = true;
			this.AIFindClosestAnything ();
			this.selectedUnit.canCapture = false;
			// Cleared so that with neither goal found bestTile stays null, and actNearby then
			// stays true.
			this.bestTile = null;
			if (this.bestCapture) {
				this.AIFindBestCapturePosition (1);
			}
			else {
				if (this.bestTarget) {
					this.AIFindBestAttackPosition (1, 3);
				}
			}
			bool actNearby = true;
			// Example: a goal whose standing tile costs 9 to reach takes the long walk, while one
			// costing 4 leaves actNearby true and the unit looks for an ally to oil instead. A
			// null bestTile also acts nearby.
			if (this.bestTile && (this.bestTile.moveCost > 6)) {
				actNearby = false;
				this.generatePath (this.bestTile, this.selectedUnit);
				// truncatePath gives the tile where this turn's share of the route ends; when it
				// gives none the unit cannot advance and its turn ends in the else branch.
				this.bestTile = this.selectedUnit.truncatePath ();
				if (this.bestTile) {
					this.cameraCenter (this.bestTile.myTransform.position);
					this.selectedUnit.walkPath ();
					this.selectedUnit.state = AIState.moving;
					// Tile occupancy moves to the destination as soon as the walk starts, before
					// walkPath has finished.
					this.selectedUnit.myTile.unit = null;
					this.selectedUnit.myTile = this.bestTile;
					this.bestTile.unit = this.selectedUnit;
				}
				else {
					this.selectedUnit.turnDone = true;
					StartCoroutine (this.selectedUnit.freeze (0));
					this.selectedUnit = null;
					if (this.nextUnitDelay < 0.1f) {
						this.nextUnitDelay = 0.1f;
					}
				}
				// Both goals are cleared so that the moving-state call finds no bestTarget on
				// arrival and ends the turn instead of oiling anything.
				this.bestTarget = null;
				this.bestCapture = null;
			}
			if (actNearby) {
				// A fresh search with the unit's own movementRange and a reach of 1, since
				// AIFindBestBuffTarget needs the ally next to a tile the unit can stand on.
				this.AIDetermineReachableTiles (this.selectedUnit.movementRange, 1, true);
				this.AIFindBestBuffTarget ();
				if (this.bestTarget) {
					if (!this.selectedUnit.canMoveAndAct) {
						this.selectedUnit.state = AIState.acting;
						StartCoroutine (this.buff (this.selectedUnit, this.bestTarget, true));
						this.bestTarget = null;
					}
					else {
						// AIFindBestAttackPosition works from bestTarget, so here it picks the
						// tile beside the ally to oil. The threat weight of 3 steers away from
						// tiles that enemies can strike.
						this.AIFindBestAttackPosition (1, 3);
						if (this.bestTile == null) {
							print ("that bug showed up, bestTile was empty");
						}
						// When the best tile is the one the unit already stands on, it oils at
						// once. Otherwise bestTarget is kept for the arrival step.
						if (this.bestTile && (this.bestTile != this.selectedUnit.myTile)) {
							this.cameraCenter (this.bestTile.myTransform.position);
							this.generatePath (this.bestTile, this.selectedUnit);
							this.selectedUnit.walkPath ();
							this.selectedUnit.state = AIState.moving;
							this.selectedUnit.myTile.unit = null;
							this.selectedUnit.myTile = this.bestTile;
							this.bestTile.unit = this.selectedUnit;
						}
						else {
							this.selectedUnit.state = AIState.acting;
							StartCoroutine (this.buff (this.selectedUnit, this.bestTarget, true));
							this.bestTarget = null;
						}
					}
				}
				else {
					// No ally in this turn's reach: the bestCapture left from the first search is
					// dropped, and the ally search is widened to 40 so the unit can walk toward
					// one.
					if (this.bestTarget == null) {
						this.bestCapture = null;
						if (this.bestCapture == null) {
							this.AIDetermineReachableTiles (40, 1, false);
							this.AIFindBestBuffTarget ();
							if (this.bestTarget) {
								this.AIFindBestAttackPosition (1, 3);
								if (this.bestTile) {
									this.generatePath (this.bestTile, this.selectedUnit);
									this.bestTile = this.selectedUnit.truncatePath ();
								}
								if (this.bestTile) {
									this.cameraCenter (this.bestTile.myTransform.position);
									this.selectedUnit.walkPath ();
									this.selectedUnit.state = AIState.moving;
									this.selectedUnit.myTile.unit = null;
									this.selectedUnit.myTile = this.bestTile;
									this.bestTile.unit = this.selectedUnit;
								}
								else {
									this.selectedUnit.turnDone = true;
									StartCoroutine (this.selectedUnit.freeze (0));
									this.selectedUnit = null;
									if (this.nextUnitDelay < 0.1f) {
										this.nextUnitDelay = 0.1f;
									}
								}
								// Cleared after the long walk, so arrival ends the turn rather
								// than oiling an ally still out of reach.
								this.bestTarget = null;
								this.bestCapture = null;
							}
							else {
								// No ally to oil anywhere the wide search covers, so the unit
								// stays where it is.
								this.selectedUnit.turnDone = true;
								StartCoroutine (this.selectedUnit.freeze (0));
								this.selectedUnit = null;
								if (this.nextUnitDelay < 0.1f) {
									this.nextUnitDelay = 0.1f;
								}
							}
						}
					}
				}
			}
		}
		else {
			// Later calls do nothing until the walk is over.
			if (this.selectedUnit.state == AIState.moving) {
				if (!this.selectedUnit.walkingPath) {
					// A kept bestTarget means the walk ended beside the ally picked within reach,
					// so it is oiled now.
					if (this.bestTarget) {
						this.selectedUnit.state = AIState.acting;
						StartCoroutine (this.buff (this.selectedUnit, this.bestTarget, true));
						this.bestTarget = null;
					}
					else {
						this.selectedUnit.turnDone = true;
						StartCoroutine (this.selectedUnit.freeze (0));
						this.selectedUnit = null;
						if (this.nextUnitDelay < 0.1f) {
							this.nextUnitDelay = 0.1f;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Wagon handler: it has no action step and sets attackRange back to 0,0 after each temporary
	/// use. Far from every enemy, it walks toward the one whose adjacent tile is cheapest to reach.
	/// Close by, it settles on a tile one to five tiles from that enemy, weighing move cost against
	/// enemy threat. Arrival always ends its turn.
	/// </summary>
	public virtual void wagonAI ()
	{
		if (this.selectedUnit.state == AIState.waiting) {
			// attackRange is 1,1 only for these calls, so AIFindBestTarget(true), which scores any
			// enemy by move cost alone, picks the enemy with the cheapest adjacent tile.
			this.selectedUnit.attackRange = new Vector2 (1, 1);
			this.AIDetermineReachableTiles (40, 1, false);
			this.AIFindBestTarget (true);
			this.selectedUnit.attackRange = new Vector2 (0, 0);
			if (this.bestTarget) {
				bool closeEnough = false;
				this.selectedUnit.attackRange = new Vector2 (1, 1);
				this.AIFindBestAttackPosition (1, 3);
				this.selectedUnit.attackRange = new Vector2 (0, 0);
				if (this.bestTile) {
					// Example: an enemy whose best adjacent tile costs 12 gives a walk toward it
					// cut to this turn, while one costing 6 sets closeEnough.
					if (this.bestTile.moveCost > 8) {
						this.generatePath (this.bestTile, this.selectedUnit);
						this.bestTile = this.selectedUnit.truncatePath ();
						if (this.bestTile) {
							this.cameraCenter (this.bestTile.myTransform.position);
							this.selectedUnit.walkPath ();
							this.selectedUnit.state = AIState.moving;
							this.selectedUnit.myTile.unit = null;
							this.selectedUnit.myTile = this.bestTile;
							this.bestTile.unit = this.selectedUnit;
						}
						else {
							this.selectedUnit.turnDone = true;
							StartCoroutine (this.selectedUnit.freeze (0));
							this.selectedUnit = null;
							if (this.nextUnitDelay < 0.1f) {
								this.nextUnitDelay = 0.1f;
							}
						}
						this.bestTarget = null;
						this.bestCapture = null;
					}
					else {
						closeEnough = true;
					}
				}
				else {
					// No tile to stand on near the target: the turn ends here.
					this.selectedUnit.turnDone = true;
					StartCoroutine (this.selectedUnit.freeze (0));
					this.selectedUnit = null;
					if (this.nextUnitDelay < 0.1f) {
						this.nextUnitDelay = 0.1f;
					}
					this.bestTarget = null;
				}
				if (closeEnough) {
					// With attackRange 0,0 apart from this y of 5, AIFindStandingTile's minimum
					// range falls back to 1. Any tile 1 to 5 from the enemy then qualifies, scored
					// by move cost and, with weight 3, by the enemies able to reach it. Example: a
					// tile costing 2 with one threat and a terrain value of 1 scores -5.01. It
					// loses to a tile costing 4 with no threats, which scores -4.01.
					this.selectedUnit.attackRange.y = 5;
					this.AIFindBestAttackPosition (5, 3);
					this.selectedUnit.attackRange.y = 0;
					if (this.bestTile) {
						this.generatePath (this.bestTile, this.selectedUnit);
						this.bestTile = this.selectedUnit.truncatePath ();
					}
					if (this.bestTile) {
						this.cameraCenter (this.bestTile.myTransform.position);
						this.selectedUnit.walkPath ();
						this.selectedUnit.state = AIState.moving;
						this.selectedUnit.myTile.unit = null;
						this.selectedUnit.myTile = this.bestTile;
						this.bestTile.unit = this.selectedUnit;
					}
					else {
						this.selectedUnit.turnDone = true;
						StartCoroutine (this.selectedUnit.freeze (0));
						this.selectedUnit = null;
						if (this.nextUnitDelay < 0.1f) {
							this.nextUnitDelay = 0.1f;
						}
					}
					// Both are cleared because the wagon has nothing to do on arrival.
					this.bestTarget = null;
					this.bestCapture = null;
				}
			}
			else {
				this.selectedUnit.turnDone = true;
				StartCoroutine (this.selectedUnit.freeze (0));
				this.selectedUnit = null;
				if (this.nextUnitDelay < 0.1f) {
					this.nextUnitDelay = 0.1f;
				}
			}
		}
		else {
			if (this.selectedUnit.state == AIState.moving) {
				if (!this.selectedUnit.walkingPath) {
					// A wagon's arrival always ends its turn, since it never keeps a target.
					this.selectedUnit.turnDone = true;
					StartCoroutine (this.selectedUnit.freeze (0));
					this.selectedUnit = null;
					if (this.nextUnitDelay < 0.1f) {
						this.nextUnitDelay = 0.1f;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Engineer handler, in priority order. Below fleeThreshold health, it walks toward the closest
	/// allied healer. Otherwise it heals the wounded ally in this turn's reach that gains most.
	/// Failing that, it attacks an enemy in reach, or captures a building in reach when it can
	/// capture. Failing that, unless defending, it walks toward the closest enemy or building. On
	/// arrival it heals, fights or captures, whichever was kept.
	/// </summary>
	public virtual void engineerAI ()
	{
		if (this.selectedUnit.state == AIState.waiting) {			
			bool fleeing = false;
			if (this.selectedUnit.health < this.selectedUnit.fleeThreshold) {
				// Medics are looked for past this turn's move, with reach 1 because the medic must
				// end up next to the unit. If none is found, fleeing stays false and the normal
				// choices below run.
				this.AIDetermineReachableTiles (20, 1, false);
				this.AIFindMedic ();
				if (this.bestTarget) {
					fleeing = true;
					this.AIFindBestAttackPosition (1, 3);
					if (this.bestTile) {
						this.generatePath (this.bestTile, this.selectedUnit);
						this.bestTile = this.selectedUnit.truncatePath ();
					}
					if (this.bestTile) {
						this.cameraCenter (this.bestTile.myTransform.position);
						this.selectedUnit.walkPath ();
						this.selectedUnit.state = AIState.moving;
						this.selectedUnit.myTile.unit = null;
						this.selectedUnit.myTile = this.bestTile;
						this.bestTile.unit = this.selectedUnit;
					}
					else {
						this.selectedUnit.turnDone = true;
						StartCoroutine (this.selectedUnit.freeze (0));
						this.selectedUnit = null;
						if (this.nextUnitDelay < 0.1f) {
							this.nextUnitDelay = 0.1f;
						}
					}
					// Cleared so that arrival beside the medic ends the turn without any action.
					this.bestTarget = null;
					this.bestCapture = null;
				}
			}
			if (!fleeing) {
				bool healing = false;
				this.AIDetermineReachableTiles (this.selectedUnit.movementRange, 1, true);
				this.AIFindBestHealTarget (true);
				if (this.bestTarget) {
					healing = true;
					// Reruns the healing calculation for the chosen ally, since the scan ran it
					// for each candidate in turn.
					this.selectedUnit.calculateHealing (this.bestTarget);
					this.AIFindBestAttackPosition (1, 3);
					if (this.bestTile == null) {
						print ("that bug showed up, bestTile was empty");
					}
					if (this.bestTile && (this.bestTile != this.selectedUnit.myTile)) {
						this.cameraCenter (this.bestTile.myTransform.position);
						this.generatePath (this.bestTile, this.selectedUnit);
						this.selectedUnit.walkPath ();
						this.selectedUnit.state = AIState.moving;
						this.selectedUnit.myTile.unit = null;
						this.selectedUnit.myTile = this.bestTile;
						this.bestTile.unit = this.selectedUnit;
					}
					else {
						// The unit already stands on the best tile, so it heals at once rather
						// than walking.
						this.selectedUnit.state = AIState.acting;
						StartCoroutine (this.heal (this.selectedUnit, this.bestTarget, true));
						this.bestTarget = null;
					}
				}
				if (!fleeing && !healing) {
					// A new search with the unit's own attack reach, replacing the reach-1 search
					// used for healing.
					this.AIDetermineReachableTiles (this.selectedUnit.movementRange, (int)this.selectedUnit.attackRange.y, true);
					this.AIFindBestTarget (false);
					if (this.bestTarget) {
						// Choosing to attack clears defending.
						this.selectedUnit.defending = false;
						if (!this.selectedUnit.canMoveAndAct) {
							this.selectedUnit.state = AIState.acting;
							// A unit that cannot move and act in one turn attacks from where it
							// stands.
							StartCoroutine (this.combat (this.selectedUnit, this.bestTarget, true));
							this.bestTarget = null;
						}
						else {
							this.AIFindBestAttackPosition ((int)this.selectedUnit.attackRange.y, 3);
							if (this.bestTile == null) {
								print ("that bug showed up, bestTile was empty");
							}
							if (this.bestTile && (this.bestTile != this.selectedUnit.myTile)) {
								this.cameraCenter (this.bestTile.myTransform.position);
								this.generatePath (this.bestTile, this.selectedUnit);
								this.selectedUnit.walkPath ();
								this.selectedUnit.state = AIState.moving;
								this.selectedUnit.myTile.unit = null;
								this.selectedUnit.myTile = this.bestTile;
								this.bestTile.unit = this.selectedUnit;
							}
							else {
								this.selectedUnit.state = AIState.acting;
								StartCoroutine (this.combat (this.selectedUnit, this.bestTarget, true));
								this.bestTarget = null;
							}
						}
					}
					else {
						if (this.bestTarget == null) {
							this.bestCapture = null;
							// Capture needs a tile next to the building, so the reachable tiles
							// are redone with reach 1 when the attack search used a longer reach.
							if (this.selectedUnit.canCapture) {
								if (this.selectedUnit.attackRange.y > 1) {
									this.AIDetermineReachableTiles (this.selectedUnit.movementRange, 1, true);
								}
								this.AIFindBestCapture ();
							}
							if (this.bestCapture) {
								this.selectedUnit.defending = false;
								this.AIFindBestCapturePosition (1);
								if (this.bestTile && (this.bestTile != this.selectedUnit.myTile)) {
									this.cameraCenter (this.bestTile.myTransform.position);
									this.generatePath (this.bestTile, this.selectedUnit);
									this.selectedUnit.walkPath ();
									this.selectedUnit.state = AIState.moving;
									this.selectedUnit.myTile.unit = null;
									this.selectedUnit.myTile = this.bestTile;
									this.bestTile.unit = this.selectedUnit;
								}
								else {
									this.selectedUnit.state = AIState.acting;
									StartCoroutine (this.capture (this.selectedUnit, this.bestCapture.building, true));
									this.bestCapture = null;
								}
							}
							else {
								if (this.bestCapture == null) {
									// A defending unit skips the far search, so with nothing in
									// reach it keeps its tile and its turn ends below.
									if (!this.selectedUnit.defending) {
										this.AIDetermineReachableTiles (40, (int)this.selectedUnit.attackRange.y, false);
										this.AIFindClosestAnything ();
									}
									// AIFindClosestAnything leaves at most one of bestCapture and
									// bestTarget set, and it only sets bestCapture for a unit that
									// can capture. The building case is checked first.
									if (!this.selectedUnit.defending && this.bestCapture && this.selectedUnit.canCapture) {
										this.AIFindBestCapturePosition (1);
										if (this.bestTile) {
											this.generatePath (this.bestTile, this.selectedUnit);
											// The route to the building's neighbour tile is cut to
											// this turn's move.
											this.bestTile = this.selectedUnit.truncatePath ();
										}
										if (this.bestTile) {
											this.cameraCenter (this.bestTile.myTransform.position);
											this.selectedUnit.walkPath ();
											this.selectedUnit.state = AIState.moving;
											this.selectedUnit.myTile.unit = null;
											this.selectedUnit.myTile = this.bestTile;
											this.bestTile.unit = this.selectedUnit;
										}
										else {
											this.selectedUnit.turnDone = true;
											StartCoroutine (this.selectedUnit.freeze (0));
											this.selectedUnit = null;
											if (this.nextUnitDelay < 0.1f) {
												this.nextUnitDelay = 0.1f;
											}
										}
										// Cleared so arrival ends the turn, because the building
										// is still beyond this turn's reach.
										this.bestTarget = null;
										this.bestCapture = null;
									}
									else {
										if (!this.selectedUnit.defending && this.bestTarget) {
											this.AIFindBestAttackPosition ((int)this.selectedUnit.attackRange.y, 3);
											if (this.bestTile) {
												this.generatePath (this.bestTile, this.selectedUnit);
												this.bestTile = this.selectedUnit.truncatePath ();
											}
											if (this.bestTile) {
												this.cameraCenter (this.bestTile.myTransform.position);
												this.selectedUnit.walkPath ();
												this.selectedUnit.state = AIState.moving;
												this.selectedUnit.myTile.unit = null;
												this.selectedUnit.myTile = this.bestTile;
												this.bestTile.unit = this.selectedUnit;
											}
											else {
												this.selectedUnit.turnDone = true;
												StartCoroutine (this.selectedUnit.freeze (0));
												this.selectedUnit = null;
												if (this.nextUnitDelay < 0.1f) {
													this.nextUnitDelay = 0.1f;
												}
											}
											// Same as the building case: after a walk toward a far
											// enemy, nothing is kept for arrival.
											this.bestTarget = null;
											this.bestCapture = null;
										}
										else {
											this.selectedUnit.turnDone = true;
											StartCoroutine (this.selectedUnit.freeze (0));
											this.selectedUnit = null;
											if (this.nextUnitDelay < 0.1f) {
												this.nextUnitDelay = 0.1f;
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		else {
			if (this.selectedUnit.state == AIState.moving) {
				if (!this.selectedUnit.walkingPath) {
					if (this.bestTarget) {
						this.selectedUnit.state = AIState.acting;
						// bestTarget is either the ally picked for healing or the enemy picked for
						// attack, and isAlly tells which coroutine to start.
						if (this.isAlly (this.bestTarget.faction, this.activeFaction)) {
							StartCoroutine (this.heal (this.selectedUnit, this.bestTarget, true));
						}
						else {
							StartCoroutine (this.combat (this.selectedUnit, this.bestTarget, true));
						}
						this.bestTarget = null;
					}
					else {
						// A kept bestCapture means the walk ended beside the building picked
						// within reach.
						if (this.bestCapture) {
							this.selectedUnit.state = AIState.acting;
							StartCoroutine (this.capture (this.selectedUnit, this.bestCapture.building, true));
							this.bestCapture = null;
						}
						else {
							this.selectedUnit.turnDone = true;
							StartCoroutine (this.selectedUnit.freeze (0));
							this.selectedUnit = null;
							if (this.nextUnitDelay < 0.1f) {
								this.nextUnitDelay = 0.1f;
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Fighter AI, for a unit that attacks and captures. Priority order: flee to a medic when hurt,
	/// attack an enemy or capture a building in reach (preferCapture puts the building first when
	/// both are), then walk toward the closest enemy or building. Same states as engineerAI.
	/// </summary>
	public virtual void standardAI ()
	{
		// In waiting the whole choice is made in one call; only the moving state spans several
		// calls.
		if (this.selectedUnit.state == AIState.waiting) {
			bool fleeing = false;
			if (this.selectedUnit.health < this.selectedUnit.fleeThreshold) {
				// Looks for medics past this turn's move, with reach 1 since the medic must be
				// adjacent.
				this.AIDetermineReachableTiles (20, 1, false);
				this.AIFindMedic ();
				if (this.bestTarget) {
					fleeing = true;
					this.AIFindBestAttackPosition (1, 3);
					if (this.bestTile) {
						this.generatePath (this.bestTile, this.selectedUnit);
						this.bestTile = this.selectedUnit.truncatePath ();
					}
					if (this.bestTile) {
						this.cameraCenter (this.bestTile.myTransform.position);
						this.selectedUnit.walkPath ();
						this.selectedUnit.state = AIState.moving;
						this.selectedUnit.myTile.unit = null;
						this.selectedUnit.myTile = this.bestTile;
						this.bestTile.unit = this.selectedUnit;
					}
					else {
						this.selectedUnit.turnDone = true;
						StartCoroutine (this.selectedUnit.freeze (0));
						this.selectedUnit = null;
						if (this.nextUnitDelay < 0.1f) {
							this.nextUnitDelay = 0.1f;
						}
					}
					// Cleared so that arrival beside the medic ends the turn.
					this.bestTarget = null;
					this.bestCapture = null;
				}
			}
			if (!fleeing) {
				// Attack and capture candidates are both gathered before either is chosen.
				this.AIDetermineReachableTiles (this.selectedUnit.movementRange, (int)this.selectedUnit.attackRange.y, true);
				this.AIFindBestTarget (false);
				// Cleared first, so a unit that cannot capture never keeps a building from an
				// earlier search.
				this.bestCapture = null;
				if (this.selectedUnit.canCapture) {
					if (this.selectedUnit.attackRange.y > 1) {
						// The capture search needs reach 1, so reachable tiles are recomputed when
						// the attack search used more.
						this.AIDetermineReachableTiles (this.selectedUnit.movementRange, 1, true);
					}
					this.AIFindBestCapture ();
				}
				if (this.bestTarget && this.bestCapture) {
					if (this.selectedUnit.preferCapture) {
						this.bestTarget = null;
					}
					else {
						this.bestCapture = null;
					}
				}
				if (this.bestTarget) {
					this.selectedUnit.defending = false;
					// A unit that cannot move and act in the same turn attacks from where it stands.
					if (!this.selectedUnit.canMoveAndAct) {
						this.selectedUnit.state = AIState.acting;
						StartCoroutine (this.combat (this.selectedUnit, this.bestTarget, true));
						this.bestTarget = null;
					}
					else {
						// Picks the firing tile at up to the unit's full attack range, with threat
						// weight 3 favouring tiles fewer enemies can strike.
						this.AIFindBestAttackPosition ((int)this.selectedUnit.attackRange.y, 3);
						if (this.bestTile && (this.bestTile != this.selectedUnit.myTile)) {
							this.cameraCenter (this.bestTile.myTransform.position);
							this.generatePath (this.bestTile, this.selectedUnit);
							this.selectedUnit.walkPath ();
							this.selectedUnit.state = AIState.moving;
							this.selectedUnit.myTile.unit = null;
							this.selectedUnit.myTile = this.bestTile;
							this.bestTile.unit = this.selectedUnit;
						}
						else {
							this.selectedUnit.state = AIState.acting;
							StartCoroutine (this.combat (this.selectedUnit, this.bestTarget, true));
							this.bestTarget = null;
						}
					}
				}
				else {
					if (this.bestCapture) {
						this.selectedUnit.defending = false;
						// Capture uses reach 1, so the tile must be next to the building.
						this.AIFindBestCapturePosition (1);
						if (this.bestTile && (this.bestTile != this.selectedUnit.myTile)) {
							this.cameraCenter (this.bestTile.myTransform.position);
							this.generatePath (this.bestTile, this.selectedUnit);
							this.selectedUnit.walkPath ();
							this.selectedUnit.state = AIState.moving;
							this.selectedUnit.myTile.unit = null;
							this.selectedUnit.myTile = this.bestTile;
							this.bestTile.unit = this.selectedUnit;
						}
						else {
							this.selectedUnit.state = AIState.acting;
							StartCoroutine (this.capture (this.selectedUnit, this.bestCapture.building, true));
							this.bestCapture = null;
						}
					}
					else {
						// Nothing in reach: a unit that is not defending walks toward the closest
						// enemy or building, along a path cut to this turn's move.
						this.bestTile = null;
						if (!this.selectedUnit.defending) {
							this.AIDetermineReachableTiles (40, (int)this.selectedUnit.attackRange.y, false);
							this.AIFindClosestAnything ();
							if (this.bestCapture) {
								this.AIFindBestCapturePosition (1);
							}
							else {
								if (this.bestTarget) {
									this.AIFindBestAttackPosition ((int)this.selectedUnit.attackRange.y, 3);
								}
							}
						}
						// bestTile is still null for a defending unit or when nothing was found,
						// so the turn ends in the else branch below.
						if (this.bestTile) {
							this.generatePath (this.bestTile, this.selectedUnit);
							this.bestTile = this.selectedUnit.truncatePath ();
						}
						if (this.bestTile) {
							this.cameraCenter (this.bestTile.myTransform.position);
							this.selectedUnit.walkPath ();
							this.selectedUnit.state = AIState.moving;
							this.selectedUnit.myTile.unit = null;
							this.selectedUnit.myTile = this.bestTile;
							this.bestTile.unit = this.selectedUnit;
						}
						else {
							this.selectedUnit.turnDone = true;
							StartCoroutine (this.selectedUnit.freeze (0));
							this.selectedUnit = null;
							if (this.nextUnitDelay < 0.1f) {
								this.nextUnitDelay = 0.1f;
							}
						}
						// Nothing is kept for arrival after a walk toward a far goal.
						this.bestTarget = null;
						this.bestCapture = null;
					}
				}
			}
		}
		else {
			// On arrival the action planned in reach is carried out; a walk toward a far goal
			// kept none, and the turn ends.
			if (this.selectedUnit.state == AIState.moving) {
				if (!this.selectedUnit.walkingPath) {
					if (this.bestTarget) {
						this.selectedUnit.state = AIState.acting;
						StartCoroutine (this.combat (this.selectedUnit, this.bestTarget, true));
						this.bestTarget = null;
					}
					else {
						if (this.bestCapture) {
							this.selectedUnit.state = AIState.acting;
							StartCoroutine (this.capture (this.selectedUnit, this.bestCapture.building, true));
							this.bestCapture = null;
						}
						else {
							this.selectedUnit.turnDone = true;
							StartCoroutine (this.selectedUnit.freeze (0));
							this.selectedUnit = null;
							if (this.nextUnitDelay < 0.1f) {
								this.nextUnitDelay = 0.1f;
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// The tile the selected unit would best stand on to act on target: its own tile, or a valid
	/// move target of the last step search, at a plain distance from target within the unit's
	/// minimum range (1 when that does not fit) and range. A cheaper move scores higher; with a
	/// threatWeight above 0, each enemy able to strike the tile next turn costs that many steps,
	/// scaled by the damage the tile's terrain lets through. Null when no tile fits.
	/// </summary>
	public virtual Tile AIFindStandingTile (Tile target, int range, int threatWeight)
	{
		// Example: with attackRange 2,3 and range 3 the minimum stays 2; with range 1, 2 is above
		// it and the minimum drops to 1. A minimum of 0 also becomes 1, so the target's own tile
		// is never a candidate.
		int minRange = (int)this.selectedUnit.attackRange.x;
		if ((minRange < 1) || (minRange > range)) {
			minRange = 1;
		}
		// Other tiles count only when the last step search started from the unit's own tile; a
		// unit that cannot move and act gets no step search in reach, and the costs left are
		// another unit's.
		bool stepsFromHere = (this.selectedUnit.myTile.moveCost == 0);
		Tile bestSpot = null;
		float bestScore = 0;
		// The loops cover the square around target, and the distance test cuts it down to a
		// diamond. The bounds test checks i before grid.row[i] is read, so rows and columns off
		// the grid are skipped safely.
		for (int i = target.r - range; i <= target.r + range; i++) {
			for (int j = target.c - range; j <= target.c + range; j++) {
				int distance = Mathf.Abs (i - target.r) + Mathf.Abs (j - target.c);
				if ((i >= 0) && (i < this.grid.row.Length) && (j >= 0) && (j < this.grid.row [i].column.Length) && (distance >= minRange) && (distance <= range)) {
					Tile spot = this.grid.row [i].column [j];
					// A tile qualifies when it is the unit's own, or when the last step search
					// reached it at a positive cost and marked it a valid move target.
					if (spot && ((spot == this.selectedUnit.myTile) || (stepsFromHere && spot.validMoveTarget && (spot.moveCost > 0)))) {
						int cost = 0;
						if (spot != this.selectedUnit.myTile) {
							cost = spot.moveCost;
						}
						// The terrain-indexed value from defenseBonuses both scales the threat
						// penalty and breaks ties.
						float defence = this.selectedUnit.defenseBonuses [(int)spot.terrain];
						int threats = 0;
						if (threatWeight > 0) {
							for (int k = 0; k < this.masterUnitArray.Length; k++) {
								Unit enemy = this.masterUnitArray [k];
								if (enemy && enemy.myTile && enemy.canAttack && !this.isAlly (enemy.faction, this.activeFaction) && this.validTarget (enemy, this.selectedUnit)) {
									// Example: an enemy with attack range 1 and movementRange 4
									// that can move and act threatens tiles up to 5 away; one that
									// cannot threatens only 1 away.
									int reach = (int)enemy.attackRange.y;
									if (enemy.canMoveAndAct) {
										reach += enemy.movementRange;
									}
									if ((Mathf.Abs (enemy.myTile.r - spot.r) + Mathf.Abs (enemy.myTile.c - spot.c)) <= reach) {
										threats++;
									}
								}
							}
						}
						// Example with threatWeight 3: cost 4, two threats and a terrain value of
						// 0.8 score -4 - 4.8 - 0.008 = -8.808. Cost 6, no threats and a value of 1
						// score -6.01 and win. The 0.01 term only separates tiles equal in cost
						// and threats.
						float score = -cost - (threatWeight * threats * defence) - (defence * 0.01f);
						// The null check accepts the first candidate even though every score is 0
						// or below. Strict > keeps the earliest tile in row-then-column order on a
						// tie.
						if ((bestSpot == null) || (score > bestScore)) {
							bestSpot = spot;
							bestScore = score;
						}
					}
				}
			}
		}
		return bestSpot;
	}
	
	/// <summary>
	/// Sets bestTile to where the unit should stand to act on bestTarget from up to range tiles
	/// away (see AIFindStandingTile; the player's fast actions pass a threatWeight of 0).
	/// </summary>
	public virtual void AIFindBestAttackPosition (int range, int threatWeight)
	{
		this.bestTile = null;
		if (this.bestTarget) {
			// bestTarget's own tile is the centre of the search, so a target with no free tile in
			// range leaves bestTile null.
			this.bestTile = this.AIFindStandingTile (this.bestTarget.myTile, range, threatWeight);
		}
	}
	
	/// <summary>
	/// Sets bestTile to the cheapest tile within range of bestCapture (a building, or a cliff for
	/// the fast cliff attack).
	/// </summary>
	public virtual void AIFindBestCapturePosition (int range)
	{
		this.bestTile = null;
		if (this.bestCapture) {
			// Captures never weigh threats, passing 0 as threatWeight.
			this.bestTile = this.AIFindStandingTile (this.bestCapture, range, 0);
		}
	}
	
	/// <summary>
	/// Sets bestTarget to the best enemy on a reachable tile that the unit can get in range of. A
	/// fighter (anyEnemy false) takes only enemies it can attack, scored by its expected damage
	/// (capped at what the enemy has left) times AI_weight, plus AI_killincentive when the
	/// highest roll kills. A unit that does not fight (anyEnemy true: doctor, wagon) takes any
	/// enemy. A cheaper move counts for both. Null when none.
	/// </summary>
	public virtual void AIFindBestTarget (bool anyEnemy)
	{
		this.bestTarget = null;
		int bestScore = 0;
		for (int i = 0; i < this.grid.row.Length; i++) {
			for (int j = 0; j < this.grid.row [i].column.Length; j++) {
				Tile tile = this.grid.row [i].column [j];
				// anyEnemy skips the attack checks but still requires an enemy that is not allied
				// with activeFaction.
				if (tile && tile.reachable && tile.unit && !this.isAlly (tile.unit.faction, this.activeFaction) && (anyEnemy || (this.selectedUnit.canAttack && this.validTarget (this.selectedUnit, tile.unit)))) {
					Tile spot = this.AIFindStandingTile (tile, (int)this.selectedUnit.attackRange.y, 0);
					if (spot) {
						int score = 0;
						// Staying put costs nothing; any other standing tile subtracts its move
						// cost.
						if (spot != this.selectedUnit.myTile) {
							score = -spot.moveCost;
						}
						if (!anyEnemy) {
							AttackValue weights = this.selectedUnit.attackValues [(int)tile.unit.unitType];
							// The damage range is read from minPotential and maxPotential after
							// this call.
							this.selectedUnit.calculateDamage (tile.unit, false);
							// Example: potentials 30 and 45 give 37 with integer division. An
							// enemy with 35 health caps it at 35, and AI_weight 1.5 adds 52.
							// Because 45 reaches 35 the kill incentive is added too, and a move
							// cost of 3 takes away 3.
							int expected = (this.selectedUnit.minPotential + this.selectedUnit.maxPotential) / 2;
							if (expected > tile.unit.health) {
								expected = tile.unit.health;
							}
							score += (int)(expected * weights.AI_weight);
							if (this.selectedUnit.maxPotential >= tile.unit.health) {
								score += weights.AI_killincentive;
							}
						}
						// Strict > keeps the first enemy in scan order on a tie.
						if ((this.bestTarget == null) || (score > bestScore)) {
							this.bestTarget = tile.unit;
							bestScore = score;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Sets bestCapture to the tile of the best building on a reachable tile that is not allied,
	/// with a free tile next to it: a capture that completes this turn first, then the capture
	/// damage less the move cost. Null when none.
	/// </summary>
	public virtual void AIFindBestCapture ()
	{
		this.bestCapture = null;
		int bestScore = 0;
		for (int i = 0; i < this.grid.row.Length; i++) {
			for (int j = 0; j < this.grid.row [i].column.Length; j++) {
				Tile tile = this.grid.row [i].column [j];
				if (tile && tile.reachable && tile.building && !this.isAlly (tile.building.faction, this.activeFaction)) {
					// Range 1 means the building must have a free or own tile next to it.
					Tile spot = this.AIFindStandingTile (tile, 1, 0);
					if (spot) {
						this.selectedUnit.calculateCaptureDamage (tile.building);
						// Example: minPotential 40 against a building with 35 health, costing 5 to
						// reach, scores 40 - 5 + 1000 = 1035. A 60-damage partial capture from the
						// current tile scores only 60.
						int score = this.selectedUnit.minPotential;
						if (spot != this.selectedUnit.myTile) {
							score -= spot.moveCost;
						}
						// A capture that completes this turn outranks any partial one.
						if (this.selectedUnit.minPotential >= tile.building.health) {
							score += 1000;
						}
						if ((this.bestCapture == null) || (score > bestScore)) {
							this.bestCapture = tile;
							bestScore = score;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Sets bestTarget (an enemy the unit can fight, or any enemy when it does not attack) or
	/// bestCapture (a building not allied, when it can capture), whichever is the cheapest move
	/// from a reachable tile, the other null. With preferCapture a building wins a tie.
	/// storedComparisonScore is minus that move cost (-10000 when nothing is found), so a
	/// higher score means closer.
	/// </summary>
	public virtual void AIFindClosestAnything ()
	{
		this.bestTarget = null;
		this.bestCapture = null;
		this.storedComparisonScore = -10000;
		// -1 means no candidate yet; any real cost is 0 or more.
		int bestCost = -1;
		for (int i = 0; i < this.grid.row.Length; i++) {
			for (int j = 0; j < this.grid.row [i].column.Length; j++) {
				Tile tile = this.grid.row [i].column [j];
				if (tile && tile.reachable) {
					// A unit that cannot attack counts every enemy; one that can counts only valid
					// targets.
					if (tile.unit && !this.isAlly (tile.unit.faction, this.activeFaction) && (!this.selectedUnit.canAttack || this.validTarget (this.selectedUnit, tile.unit))) {
						Tile spot = this.AIFindStandingTile (tile, (int)this.selectedUnit.attackRange.y, 0);
						if (spot) {
							int cost = 0;
							if (spot != this.selectedUnit.myTile) {
								cost = spot.moveCost;
							}
							// Strict < keeps the earlier enemy when two cost the same.
							if ((bestCost == -1) || (cost < bestCost)) {
								this.bestTarget = tile.unit;
								this.bestCapture = null;
								bestCost = cost;
							}
						}
					}
					// A building on the same tile is checked after its unit, so it can take over
					// at an equal cost when preferCapture is set.
					if (this.selectedUnit.canCapture && tile.building && !this.isAlly (tile.building.faction, this.activeFaction)) {
						Tile spot = this.AIFindStandingTile (tile, 1, 0);
						if (spot) {
							int cost = 0;
							if (spot != this.selectedUnit.myTile) {
								cost = spot.moveCost;
							}
							// Example: an enemy reachable for 3 and a building for 3 give the
							// building only with preferCapture; a building for 2 wins either way.
							if ((bestCost == -1) || (cost < bestCost) || ((cost == bestCost) && this.selectedUnit.preferCapture)) {
								this.bestCapture = tile;
								this.bestTarget = null;
								bestCost = cost;
							}
						}
					}
				}
			}
		}
		// Example: a best cost of 7 stores -7, and with nothing found the score stays -10000.
		if (bestCost != -1) {
			this.storedComparisonScore = -bestCost;
		}
	}
	
	/// <summary>
	/// Sets bestTarget to the ally on a reachable tile, next to a free tile, that the unit can
	/// assist and gains most: the expected healing (capped at its missing health) times
	/// AI_weight, less the move cost. With woundedOnly, allies at full health are left out. Null
	/// when none.
	/// </summary>
	public virtual void AIFindBestHealTarget (bool woundedOnly)
	{
		this.bestTarget = null;
		int bestScore = 0;
		for (int i = 0; i < this.grid.row.Length; i++) {
			for (int j = 0; j < this.grid.row [i].column.Length; j++) {
				Tile tile = this.grid.row [i].column [j];
				// Health is taken as out of 100, so woundedOnly accepts only allies below 100.
				if (tile && tile.reachable && tile.unit && (tile.unit != this.selectedUnit) && this.isAlly (tile.unit.faction, this.activeFaction) && this.validAssistTarget (this.selectedUnit, tile.unit) && (!woundedOnly || (tile.unit.health < 100))) {
					Tile spot = this.AIFindStandingTile (tile, 1, 0);
					if (spot) {
						this.selectedUnit.calculateHealing (tile.unit);
						// Example: potentials 20 and 30 give 25, but an ally at 90 health can take
						// only 10. With AI_weight 2 that scores 20, and a move cost of 3 leaves
						// 17.
						int expected = (this.selectedUnit.minPotential + this.selectedUnit.maxPotential) / 2;
						if (expected > (100 - tile.unit.health)) {
							expected = 100 - tile.unit.health;
						}
						int score = (int)(expected * this.selectedUnit.attackValues [(int)tile.unit.unitType].AI_weight);
						if (spot != this.selectedUnit.myTile) {
							score -= spot.moveCost;
						}
						if ((this.bestTarget == null) || (score > bestScore)) {
							this.bestTarget = tile.unit;
							bestScore = score;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Sets bestTarget to the ally to oil: on a reachable tile next to a free tile, one the unit
	/// can assist, not oiled already (oiling again only refreshes it), with the highest
	/// snakeOilPriority, then the cheapest move. Null when none.
	/// </summary>
	public virtual void AIFindBestBuffTarget ()
	{
		this.bestTarget = null;
		int bestScore = 0;
		for (int i = 0; i < this.grid.row.Length; i++) {
			for (int j = 0; j < this.grid.row [i].column.Length; j++) {
				Tile tile = this.grid.row [i].column [j];
				// snakeOilTurns of 0 or less counts as not oiled.
				if (tile && tile.reachable && tile.unit && (tile.unit != this.selectedUnit) && this.isAlly (tile.unit.faction, this.activeFaction) && this.validAssistTarget (this.selectedUnit, tile.unit) && (tile.unit.snakeOilTurns <= 0)) {
					Tile spot = this.AIFindStandingTile (tile, 1, 0);
					if (spot) {
						// The priority counts first; the move cost only settles a tie.
						int score = tile.unit.snakeOilPriority * 1000;
						if (spot != this.selectedUnit.myTile) {
							score -= spot.moveCost;
						}
						// Example: priority 2 at cost 5 scores 1995 and beats priority 1 from the
						// current tile at 1000.
						if ((this.bestTarget == null) || (score > bestScore)) {
							this.bestTarget = tile.unit;
							bestScore = score;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Sets bestTarget to the closest ally healer on a reachable tile that can assist the selected
	/// unit, with a free tile next to it. Null when none.
	/// </summary>
	public virtual void AIFindMedic ()
	{
		this.bestTarget = null;
		int bestCost = 0;
		for (int i = 0; i < this.grid.row.Length; i++) {
			for (int j = 0; j < this.grid.row [i].column.Length; j++) {
				Tile tile = this.grid.row [i].column [j];
				// The arguments to validAssistTarget are reversed here: the check is whether the
				// healer can assist the selected unit.
				if (tile && tile.reachable && tile.unit && (tile.unit != this.selectedUnit) && tile.unit.healer && this.isAlly (tile.unit.faction, this.activeFaction) && this.validAssistTarget (tile.unit, this.selectedUnit)) {
					Tile spot = this.AIFindStandingTile (tile, 1, 0);
					if (spot) {
						int cost = 0;
						if (spot != this.selectedUnit.myTile) {
							cost = spot.moveCost;
						}
						// Strict < keeps the first medic in scan order when costs tie; a medic
						// already beside the unit costs 0.
						if ((this.bestTarget == null) || (cost < bestCost)) {
							this.bestTarget = tile.unit;
							bestCost = cost;
						}
					}
				}
			}
		}
	}
	
	public virtual IEnumerator hitEndTurn ()
	{
		// Input stays locked during the 0.3 s button press so no other command is taken before
		// endTurn starts.
		this.lockInput = true;
		this.soundPool.Play (0);
		this.menuButtons [0].press ();
		yield return new WaitForSeconds (0.3f);
		this.lockInput = false;
		StartCoroutine (this.endTurn (false));
		this.cornerMenuOpen = false;
		this.showObjectives = false;
	}
	
	public virtual IEnumerator hitSaveAndExit ()
	{
		this.lockInput = true;
		this.soundPool.Play (2);
		this.menuButtons [1].press ();
		this.fade = true;
		this.fadeMusic = true;
		// saveMap is started but not waited on; the 1.2 s wait and the fade run alongside it.
		StartCoroutine (this.saveMap ());
		yield return new WaitForSeconds (1.2f);
		// The suspend key records the game mode: a story chapter other than -1 wins, then a
		// challenge chapter, else a custom map. Its value is DB.editorMap.
		if (this.DB.activeStoryChapter != -1) {
			PlayerPrefs.SetString ("SuspendStory", this.DB.editorMap);
		}
		else {
			if (this.DB.activeChallengeChapter != -1) {
				PlayerPrefs.SetString ("SuspendChallenge", this.DB.editorMap);
			}
			else {
				PlayerPrefs.SetString ("SuspendCustom", this.DB.editorMap);
			}
		}
		// Writes the keys out before the scene change at the end.
		PlayerPrefs.Save ();
		yield return new WaitForSeconds (0.2f);
		SceneManager.LoadScene ("goToMain");
	}
	
	public virtual IEnumerator hitSurrender ()
	{
		// -1 in both chapter fields marks a custom map, which is left straight away, with the
		// SuspendCustom key written by hitSaveAndExit removed.
		if ((this.DB.activeStoryChapter == -1) && (this.DB.activeChallengeChapter == -1)) {
			this.menuButtons [2].press ();
			this.lockInput = true;
			this.soundPool.Play (2);
			this.fade = true;
			this.fadeMusic = true;
			this.cornerMenuOpen = false;
			this.showObjectives = false;
			PlayerPrefs.DeleteKey ("SuspendCustom");
			yield return new WaitForSeconds (1.1f);
			SceneManager.LoadScene ("goToMain");
		}
		else {
			this.lockInput = true;
			this.soundPool.Play (2);
			this.menuButtons [2].press ();
			// Story and challenge surrender only sets defeat and leaves input locked; this method
			// does nothing further with it.
			this.defeat = true;
			this.cornerMenuOpen = false;
			this.showObjectives = false;
		}
	}
	
	public virtual void startCinematic ()
	{
		// Only the first cinematic matching currentRound and activeFaction, and not flagged
		// onVictory, starts.
		for (int i = 0; i < Extensions.get_length(this.DB.maps [this.DB.levelToLoad].cinematics); i++) {
			if ((this.DB.maps [this.DB.levelToLoad].cinematics [i].round == this.currentRound) && (this.DB.maps [this.DB.levelToLoad].cinematics [i].faction == this.activeFaction) && !this.DB.maps [this.DB.levelToLoad].cinematics [i].onVictory) {
				this.cinematicMode = true;
				this.activeCinematic = this.DB.maps [this.DB.levelToLoad].cinematics [i].whichCinematic;
				// Setting i to the length ends the loop after the first match.
				i = Extensions.get_length(this.DB.maps [this.DB.levelToLoad].cinematics);
			}
		}
	}
	
	public virtual void executeCinematicStep ()
	{
		// Past the last step, cinematic mode ends, the dialog is hidden, every portrait slot is
		// emptied and deactivated, and the tile flash stops. The step counter is not advanced
		// anywhere in this method.
		if (this.currentCinematicStep >= Extensions.get_length(this.DB.cinematics [this.activeCinematic].steps)) {
			this.showDescriptionWindow = false;
			this.cinematicMode = false;
			for (int i = 0; i < Extensions.get_length(this.portraitSlots); i++) {
				this.portraitSlots [i].activePortrait = CharacterPortraitEnum.empty;
				this.portraitSlots [i].active = false;
			}
			this.tileSelectEffect.looping = false;
			this.tileSelectEffect.Stop ();
		}
		else {
			// A sound with no dialog plays here, while one with dialog plays after the text below,
			// so a step with a sound plays it once either way.
			if (this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].soundTrigger != -1 && this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].dialogString == string.Empty) {
				this.soundPool.Play (this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].soundTrigger);
			}
			// A step with text skips the tileAction chain and leaves cinematicDelay as it was.
			if (this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].dialogString != string.Empty) {
				this.showDescriptionWindow = true;
				this.dialogText.printText (this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].dialogString);
				if (this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].soundTrigger != -1) {
					this.soundPool.Play (this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].soundTrigger);
				}
			}
			else {
				if (this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].tileAction == TileAction.closeDialog) {
					this.showDescriptionWindow = false;
					for (int j = 0; j < Extensions.get_length(this.portraitSlots); j++) {
						this.portraitSlots [j].activePortrait = CharacterPortraitEnum.empty;
						this.portraitSlots [j].active = false;
					}
				}
				else {
					if (this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].tileAction == TileAction.centerCamera) {
						// cinematicTile.x indexes cinematicTiles, whose x and y hold the grid row
						// and column.
						int row = (int)this.cinematicTiles [(int)this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].cinematicTile.x].x;
						int column = (int)this.cinematicTiles [(int)this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].cinematicTile.x].y;
						this.cameraCenter (this.grid.row [row].column [column].myTransform.position);
					}
					else {
						if (this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].tileAction == TileAction.flashTile) {
							int row = (int)this.cinematicTiles [(int)this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].cinematicTile.x].x;
							int column = (int)this.cinematicTiles [(int)this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].cinematicTile.x].y;
							this.tileSelectEffect.looping = false;
							this.tileSelectEffect.Play (this.grid.row [row].column [column].myTransform.position);
						}
						else {
							if (this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].tileAction == TileAction.restrictInput) {
								// -1 in cinematicTile.x clears the restriction, stored as -1,-1.
								if (this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].cinematicTile.x == -1) {
									this.restrictInputToTile = new Vector2 (-1, -1);
								}
								else {
									int row = (int)this.cinematicTiles [(int)this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].cinematicTile.x].x;
									int column = (int)this.cinematicTiles [(int)this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].cinematicTile.x].y;
									this.restrictInputToTile = new Vector2 (row, column);
								}
							}
							else {
								if (this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].tileAction == TileAction.advanceCinematicOnFingerDown) {
									this.advanceCinematicOnFingerDown = true;
								}
								else {
									if (this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].tileAction == TileAction.tutorialArrow) {
										if (this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].cinematicTile.x == -1) {
											// -1 moves the arrow to the fixed position -10,0,-10
											// instead of onto a tile.
											this.tutorialArrow.position = new Vector3 (-10, 0, -10);
										}
										else {
											int row = (int)this.cinematicTiles [(int)this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].cinematicTile.x].x;
											int column = (int)this.cinematicTiles [(int)this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].cinematicTile.x].y;
											this.tutorialArrow.position = this.grid.row [row].column [column].myTransform.position;
										}
									}
									else {
										if (this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].tileAction == TileAction.constantFlash) {
											int row = (int)this.cinematicTiles [(int)this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].cinematicTile.x].x;
											int column = (int)this.cinematicTiles [(int)this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].cinematicTile.x].y;
											this.tileSelectEffect.looping = true;
											this.tileSelectEffect.Play (this.grid.row [row].column [column].myTransform.position);
										}
										else {
											if (this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].tileAction == TileAction.stopFlashing) {
												this.tileSelectEffect.looping = false;
												this.tileSelectEffect.Stop ();
											}
											else {
												// moveUnit reads both components through
												// cinematicTiles: x gives the tile of the unit to
												// move and y gives the destination. When no unit
												// stands on the tile, nothing moves.
												if (this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].tileAction == TileAction.moveUnit) {
													int row = (int)this.cinematicTiles [(int)this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].cinematicTile.x].x;
													int column = (int)this.cinematicTiles [(int)this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].cinematicTile.x].y;
													float targetRow = this.cinematicTiles [(int)this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].cinematicTile.y].x;
													float targetColumn = this.cinematicTiles [(int)this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].cinematicTile.y].y;
													if (this.grid.row [row].column [column].unit) {
														// The unit is selected as if picked, with its
														// current tile as tileOfOrigin, before steps are
														// calculated and moveCommand is issued.
														this.selectedUnit = this.grid.row [row].column [column].unit;
														this.selectedTile = this.grid.row [row].column [column];
														this.selectedUnit.tileOfOrigin = this.selectedTile;
														Tile targetTile = this.grid.row [(int)targetRow].column [(int)targetColumn];
														this.calculateSteps (40, false, false);
														this.moveCommand (targetTile);
														this.cinematicMoveInProgress = true;
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
				// A step delay of 0 or less becomes 0.01.
				if (this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].stepDelay > 0) {
					this.cinematicDelay = this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].stepDelay;
				}
				else {
					this.cinematicDelay = 0.01f;
				}
			}
			// Portrait commands run for every step, with or without dialog.
			for (int k = 0; k < Extensions.get_length(this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].portraitCommands); k++) {
				// An empty portrait clears only that slot's portrait, leaving its active flag and
				// renderer as they were.
				if (this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].portraitCommands [k].whichPortrait == CharacterPortraitEnum.empty) {
					int slot = (int)this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].portraitCommands [k].whichSlot;
					this.portraitSlots [slot].activePortrait = CharacterPortraitEnum.empty;
				}
				else {
					int slot = (int)this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].portraitCommands [k].whichSlot;
					// Only a change of portrait resets the texture and position; repeating the
					// same portrait still makes the slot the active one below.
					if (this.portraitSlots [slot].activePortrait != this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].portraitCommands [k].whichPortrait) {
						this.portraitSlots [slot].activePortrait = this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].portraitCommands [k].whichPortrait;
						this.portraitSlots [slot].rend.material.mainTexture = this.portraitTextures [(int)this.portraitSlots [slot].activePortrait];
						// The slot moves 1.5 from defaultPosition, in a direction set by the sign
						// of its x scale. With defaultPosition 2, a negative scale gives 3.5 and a
						// positive one gives 0.5.
						if (this.portraitSlots [slot].tran.localScale.x < 0) {
							float newX = this.portraitSlots [slot].defaultPosition + 1.5f;
							Vector3 position = this.portraitSlots [slot].tran.localPosition;
							position.x = newX;
							this.portraitSlots [slot].tran.localPosition = position;
						}
						else {
							float newX = this.portraitSlots [slot].defaultPosition - 1.5f;
							Vector3 position = this.portraitSlots [slot].tran.localPosition;
							position.x = newX;
							this.portraitSlots [slot].tran.localPosition = position;
						}
						// Slots 0 and 1, and slots 3 and 2, are handled as pairs. When this
						// portrait already shows in the partner slot, that slot is emptied, made
						// transparent and hidden. This slot then takes the opposite offset, so
						// with defaultPosition 2 and a negative scale it ends at 0.5, not 3.5, and
						// its colour is not reset.
						if ((slot == 0) && (this.portraitSlots [1].activePortrait == this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].portraitCommands [k].whichPortrait)) {
							this.portraitSlots [1].activePortrait = CharacterPortraitEnum.empty;
							Color color = this.portraitSlots [1].rend.material.color;
							color.a = 0;
							this.portraitSlots [1].rend.material.color = color;
							this.portraitSlots [1].rend.enabled = false;
							if (this.portraitSlots [slot].tran.localScale.x < 0) {
								float newX = this.portraitSlots [slot].defaultPosition - 1.5f;
								Vector3 position = this.portraitSlots [slot].tran.localPosition;
								position.x = newX;
								this.portraitSlots [slot].tran.localPosition = position;
							}
							else {
								float newX = this.portraitSlots [slot].defaultPosition + 1.5f;
								Vector3 position = this.portraitSlots [slot].tran.localPosition;
								position.x = newX;
								this.portraitSlots [slot].tran.localPosition = position;
							}
						}
						else {
							if ((slot == 3) && (this.portraitSlots [2].activePortrait == this.DB.cinematics [this.activeCinematic].steps [this.currentCinematicStep].portraitCommands [k].whichPortrait)) {
								this.portraitSlots [2].activePortrait = CharacterPortraitEnum.empty;
								Color color = this.portraitSlots [2].rend.material.color;
								color.a = 0;
								this.portraitSlots [2].rend.material.color = color;
								this.portraitSlots [2].rend.enabled = false;
								if (this.portraitSlots [slot].tran.localScale.x < 0) {
									float newX = this.portraitSlots [slot].defaultPosition - 1.5f;
									Vector3 position = this.portraitSlots [slot].tran.localPosition;
									position.x = newX;
									this.portraitSlots [slot].tran.localPosition = position;
								}
								else {
									float newX = this.portraitSlots [slot].defaultPosition + 1.5f;
									Vector3 position = this.portraitSlots [slot].tran.localPosition;
									position.x = newX;
									this.portraitSlots [slot].tran.localPosition = position;
								}
							}
							else {
								// Otherwise the new portrait's material starts white at alpha 0.
								this.portraitSlots [slot].rend.material.color = new Color (1, 1, 1, 0);
							}
						}
					}
					// Only the slot named by this command stays active, so the last non-empty
					// command that reaches here decides which slot is active.
					for (int j = 0; j < Extensions.get_length(this.portraitSlots); j++) {
						this.portraitSlots [j].active = false;
					}
					this.portraitSlots [slot].active = true;
				}
			}
		}
	}
}
