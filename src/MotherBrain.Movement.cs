/*
 * Handles the player side of selecting units, showing movement and attack ranges, moving a unit
 * along a path and opening the attack, heal and cliff previews. calculateSteps and
 * calculateAttackDistance run a ring-by-ring search outward from selectedTile. The search uses the
 * shared tilesToTest and tilesToTestNext arrays and each tile's inTheList flag, and writes
 * moveCost or pureDistance onto the tiles. generatePath reads those moveCost values, so it must
 * run after calculateSteps and before clearSteps resets them; moveCommand keeps that order.
 * resolveMove runs when a walk ends and can chain straight into a preview through the autoCon
 * flags that AI-assisted commands set.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

public partial class MotherBrain : MonoBehaviour {
	/// <summary>
	/// Checks whether the cliff in selectedTile is reachable from the unit's own tile. If it is,
	/// the unit either moves to the chosen position or previews the cliff attack from where it
	/// stands; otherwise the selection is dropped.
	/// </summary>
	public virtual void attemptFastCliffAttack(){
		var t = selectedTile;
		selectedTile = selectedUnit.myTile;
		// Reachability is computed from the unit's own tile, so selectedTile is switched there
		// first and the target is kept in t.
		AIDetermineReachableTiles (selectedUnit.movementRange, 1, true);
		if (t.reachable) {
			bestCapture = t;
			AIFindBestCapturePosition (1);
			// bestTile is read as AIFindBestCapturePosition leaves it. A different tile means a
			// move is needed; autoConCliff makes resolveMove open the cliff preview on arrival,
			// using bestCapture as the target.
			if (bestTile != selectedUnit.myTile){
				autoConCliff = true;
				moveCommand (bestTile);
				// resolveMove later uses selectedTile as the arrival tile for glows and text
				// effects, so it must point at the destination.
				selectedTile = bestTile;
			} else{
			// Already in position: enter attack mode silently, put the cliff back as selectedTile
			// and open the preview at once.
			goToAttackMode(false, false);
			selectedTile = t;
			conCliff();
			}
		} else{
			deselect();
		}
	}
	public virtual void selectUnitInTile(bool triggerSound) {
		selectingEnemy = false;
			attackMode = false;
			attackTextEffect.Stop ();
			assistTextEffect.Stop ();
			moveTextEffect.Stop ();
			// The unit in selectedTile becomes the active unit, and selectedTile is recorded as
			// its tileOfOrigin. moveCommand empties that tile and the undo marker in resolveMove
			// is placed on it.
			selectedUnit = selectedTile.unit;

			updateInfoPanel (selectedUnit);

			if (triggerSound) {
				soundPool.Play (0);
				selectedUnit.jiggle ("pulse");
			}

			selectedUnit.tileOfOrigin = selectedTile;

			initialSelection ();

		// Reads each tile's reachable flag, so those flags must be current by this point.
		highlightInteractableUnits();


	}
	/// <summary>
	/// Shows an enemy's range for inspection only; selectingEnemy changes the colours
	/// calculateSteps uses for free tiles.
	/// </summary>
	public virtual void selectEnemyInTile() {
		selectingEnemy = true;
		selectedUnit = selectedTile.unit;
		updateInfoPanel (selectedUnit);
		soundPool.Play (0);
		selectedUnit.jiggle ("pulse");
		initialSelection ();
		highlightReachableTiles ();
		selectedTile.glow (1);
		// selectedUnit is cleared again so no command can act on the enemy unit that was
		// inspected.
		selectedUnit = null;
	}
	public virtual void goToAttackMode(bool playSound, bool lightAllTilesInRange) {
		attackMode = true;
		if(playSound) soundPool.Play(0);
		// Movement costs and glows are wiped before the attack range is drawn over them.
		clearSteps ();
		// A unit whose maximum attack range is 0 gets no range search, only the glow on its own
		// tile.
		if(selectedUnit.attackRange.y > 0)
			calculateAttackDistance((int) selectedUnit.attackRange.y, true, lightAllTilesInRange);
		selectedUnit.myTile.glow(1);
	}
	public virtual void goToMoveMode(){
	}
	/// <summary>
	/// Ends a selection: stops the text effects, plays the cancel sound (index 1) and clears both
	/// movement data and reachability.
	/// </summary>
	public virtual void deselect(){


		attackTextEffect.Stop ();
		moveTextEffect.Stop ();
		assistTextEffect.Stop ();
		soundPool.Play (1);
		selectedUnit = null;
		clearSteps ();
		clearReachable ();
		showBottomRight = false;
	}
	/// <summary>
	/// generatePath needs the moveCost values left by an earlier calculateSteps, so it runs before
	/// clearSteps wipes them.
	/// </summary>
	public virtual void moveCommand(Tile toWhichTile) {
		attackTextEffect.Stop ();

		moveInProgress = true;
		generatePath (toWhichTile, selectedUnit);
		selectedUnit.walkPath();
		selectedUnit.moveToTile = toWhichTile;
		// Tile ownership changes at once while the walk animation is still playing. If the
		// destination is the origin, clearing and then setting the same tile leaves the unit on
		// it.
		selectedUnit.tileOfOrigin.unit = null;
		toWhichTile.unit = selectedUnit;
		selectedUnit.myTile = toWhichTile;
		clearSteps();
	}
	/// <summary>
	/// moveCost -1 marks a tile as unvisited, and inTheList is reset so the next search can queue
	/// the tile again. Empty grid slots are skipped.
	/// </summary>
	public virtual void clearSteps() {
		for(var i = 0; i < grid.row.Length; i++){
			for(var j = 0; j < grid.row[i].column.Length; j++)
				if(grid.row[i].column[j]){
					grid.row[i].column[j].moveCost = -1;
					grid.row[i].column[j].validMoveTarget = false;
					grid.row[i].column[j].inTheList = false;
					grid.row[i].column[j].disableGlow();
				}
		}
	}
	/// <summary>
	/// For each tile the first matching rule decides the glow: an attackable enemy unit, an enemy
	/// building the unit can capture, an ally it can assist (human or mechanical, not itself), then
	/// an empty cliff. Allegiance is checked against activeFaction, and only tiles marked reachable
	/// are considered.
	/// </summary>
	public virtual void highlightInteractableUnits(){
		var isAlly = true;
		for(var i = 0; i < grid.row.Length; i++){
			for(var j = 0; j < grid.row[i].column.Length; j++)
				if(selectedUnit.canAttack && grid.row[i].column[j] && grid.row[i].column[j].reachable && grid.row[i].column[j].unit && !this.isAlly(grid.row[i].column[j].unit.faction, activeFaction) && validTarget(selectedUnit, grid.row[i].column[j].unit))
					grid.row[i].column[j].glow(2);
				else if(grid.row[i].column[j] && grid.row[i].column[j].reachable && grid.row[i].column[j].building && !this.isAlly(grid.row[i].column[j].building.faction, activeFaction) && (selectedUnit.canCapture))
					grid.row[i].column[j].glow(2);
				else if(selectedUnit.canAssistHumans && grid.row[i].column[j] && grid.row[i].column[j].reachable && grid.row[i].column[j].unit && grid.row[i].column[j].unit != selectedUnit && this.isAlly(grid.row[i].column[j].unit.faction, activeFaction) == isAlly && grid.row[i].column[j].unit.isHuman)
					grid.row[i].column[j].glow(4);
				else if(selectedUnit.canAssistMechanical && grid.row[i].column[j] && grid.row[i].column[j].reachable && grid.row[i].column[j].unit && grid.row[i].column[j].unit != selectedUnit && this.isAlly(grid.row[i].column[j].unit.faction, activeFaction) == isAlly && grid.row[i].column[j].unit.isMechanical)
					grid.row[i].column[j].glow(4);
				else if(selectedUnit.canAttackCliffs && grid.row[i].column[j] && grid.row[i].column[j].reachable && grid.row[i].column[j].unit == null && grid.row[i].column[j].terrain == TerrainType.cliffs)
					grid.row[i].column[j].glow(2);

		}
	}
	/// <summary>
	/// Attackers light every reachable tile with glow 2. Non-attackers light them with glow 4 only
	/// when they can assist humans; any other unit lights nothing.
	/// </summary>
	public virtual void highlightReachableTiles(){
		for(var i = 0; i < grid.row.Length; i++)
			for(var j = 0; j < grid.row[i].column.Length; j++){
			if(selectedUnit.canAttack && grid.row[i].column[j] && grid.row[i].column[j].reachable)
				grid.row[i].column[j].glow(2);
			else if(!selectedUnit.canAttack && grid.row[i].column[j] && grid.row[i].column[j].reachable && selectedUnit.canAssistHumans)
				grid.row[i].column[j].glow(4);
			}
	}	
	/// <summary>
	/// Resets only pureDistance and the queue flag, and leaves moveCost and glows alone.
	/// </summary>
	public virtual void clearPureDistance(){
		for(var i = 0; i < grid.row.Length; i++){
			for(var j = 0; j < grid.row[i].column.Length; j++)
				if(grid.row[i].column[j]){
					grid.row[i].column[j].pureDistance = -1;
					grid.row[i].column[j].inTheList = false;
				}
		}
	}
	/// <summary>
	/// Counts plain step distance from selectedTile, ignoring terrain, and marks tiles whose
	/// distance falls inside attackRange. For example, with range (2,3) a tile 1 step away is
	/// skipped and tiles 2 or 3 steps away are marked. The first ring is queued before the loop, so
	/// `iterations` rings reach exactly that many steps.
	/// </summary>
	public virtual void calculateAttackDistance(int iterations, bool highlightSteps, bool lightAllTilesInRange){
		var isAlly = true;
		clearPureDistance ();
		var i = 0;
		for (; i < tilesToTest.Length; i++) {
			tilesToTest[i] = null;
			tilesToTestNext[i] = null;
		}

		// The origin is not flagged inTheList, so it can be queued again. Its 0 is never replaced,
		// because any recomputed value is at least 1.
		selectedTile.pureDistance = 0;
		pushTileToList (selectedTile.north);
		pushTileToList (selectedTile.south);
		pushTileToList (selectedTile.east);
		pushTileToList (selectedTile.west);

		for(; iterations > 0; iterations--){

			for (i = 0; i < tilesToTest.Length; i++) {

				if(tilesToTest[i] != null){
				// 99 means no neighbour has a distance yet; a neighbour counts only when its value
				// is 0 or more.
				var leastReachable = 99;
				if(tilesToTest[i].south && tilesToTest[i].south.pureDistance < leastReachable && tilesToTest[i].south.pureDistance >= 0)
					leastReachable = tilesToTest[i].south.pureDistance;
				if(tilesToTest[i].west && tilesToTest[i].west.pureDistance < leastReachable && tilesToTest[i].west.pureDistance >= 0)
					leastReachable = tilesToTest[i].west.pureDistance;
				if(tilesToTest[i].east && tilesToTest[i].east.pureDistance < leastReachable && tilesToTest[i].east.pureDistance >= 0)
					leastReachable = tilesToTest[i].east.pureDistance;
				if(tilesToTest[i].north && tilesToTest[i].north.pureDistance < leastReachable && tilesToTest[i].north.pureDistance >= 0)
					leastReachable = tilesToTest[i].north.pureDistance;
				var newValue = leastReachable + 1;
				if(tilesToTest[i].pureDistance == -1 || tilesToTest[i].pureDistance > newValue){
					tilesToTest[i].pureDistance = newValue;	
					// The range check is inclusive at both ends, and the tile the unit started
					// from is never highlighted.
					if(!(tilesToTest[i].pureDistance < selectedUnit.attackRange.x) && !(tilesToTest[i].pureDistance > selectedUnit.attackRange.y)){
					if(highlightSteps && tilesToTest[i] != selectedUnit.tileOfOrigin){
						// With lightAllTilesInRange every in-range tile glows; otherwise only a
						// valid enemy, a capturable building or an empty cliff does. Glow 4 is
						// used when the unit cannot attack. The later else-if branches attach to
						// this outer condition, so assist targets are tested only when it fails.
						if(lightAllTilesInRange || (selectedUnit.canAttack && tilesToTest[i].unit && !this.isAlly(tilesToTest[i].unit.faction, activeFaction) && validTarget(selectedUnit, tilesToTest[i].unit) || selectedUnit.canCapture && tilesToTest[i].building && !this.isAlly(tilesToTest[i].building.faction, activeFaction) || selectedUnit.canAttackCliffs && tilesToTest[i].terrain == TerrainType.cliffs && tilesToTest[i].unit == null))
						if(!selectedUnit.canAttack)
								tilesToTest[i].glow(4);
							else
								tilesToTest[i].glow(2);
						else if(selectedUnit.canAssistHumans && tilesToTest[i].unit && this.isAlly(tilesToTest[i].unit.faction, activeFaction) == isAlly && tilesToTest[i].unit.isHuman)
							tilesToTest[i].glow(4);
						else if(selectedUnit.canAssistMechanical && tilesToTest[i].unit && this.isAlly(tilesToTest[i].unit.faction, activeFaction) == isAlly && tilesToTest[i].unit.isMechanical)
							tilesToTest[i].glow(4);						
					}
					}
				}
				// Neighbours go into the next ring. Tiles already queued in an earlier ring keep
				// inTheList set, so each tile is evaluated once per search.
				if(tilesToTest[i].north)
					pushTileToNextList(tilesToTest[i].north);
				if(tilesToTest[i].west)
					pushTileToNextList(tilesToTest[i].west);
				if(tilesToTest[i].south)
					pushTileToNextList(tilesToTest[i].south);
				if(tilesToTest[i].east)
					pushTileToNextList(tilesToTest[i].east);
				}
				else
					i = tilesToTest.Length;
			}
			for(i = 0; i < tilesToTest.Length; i++)
				tilesToTest[i] = null;
			// Moving the next ring through pushTileToList removes duplicates, because
			// pushTileToNextList does not set inTheList.
			for(i = 0; i < tilesToTestNext.Length; i++){
				if(tilesToTestNext[i] != null){
					pushTileToList(tilesToTestNext[i]);
					tilesToTestNext[i] = null;
				}
				else
					i = tilesToTestNext.Length;
			}
		}
	}
	/// <summary>
	/// Puts the tile into the first free slot and flags it. A tile that is already flagged, or
	/// arrives when no slot is free, is not queued.
	/// </summary>
	public virtual void pushTileToList(Tile whichTile){
		if(whichTile && !whichTile.inTheList){
			for(var i = 0; i < tilesToTest.Length; i++){
				if(tilesToTest[i] == null){
					whichTile.inTheList = true;
					tilesToTest[i] = whichTile;
					i = tilesToTest.Length;
				}
			}
		}
	}
	public virtual void pushTileToNextList(Tile whichTile){
		if(whichTile && !whichTile.inTheList){
			for(var i = 0; i < tilesToTestNext.Length; i++){
				if(tilesToTestNext[i] == null){
					tilesToTestNext[i] = whichTile;
					i = tilesToTestNext.Length;
				}
			}
		}
	}
	/// <summary>
	/// Walks backwards from the end tile, each time stepping to the neighbour with the smallest
	/// non-negative moveCost, and stops when that cost is 0. For example, with end cost 3 the walk
	/// visits neighbours costing 2, then 1, then finds the origin at 0. The origin itself is not
	/// stored, so animationPath becomes [cost-1 tile, cost-2 tile, end].
	/// </summary>
	public virtual void generatePath(Tile end, Unit whatUnit){
		int	i = 0;

		for(; i < tempPath.Length; i++)
			tempPath[i] = null;

		var remainingCost = end.moveCost;
		int stepCounter = 0;

		tempPath[stepCounter] = end;
		Tile nextTile;
		int moveCost;

		// An end tile with cost 0 or -1 skips the loop, and the path is just the end tile.
		while(remainingCost > 0){
			nextTile = null;

			moveCost = 99;
			nextTile = null;
			// Neighbours are tried north, east, west, south, and `<=` lets a later one win a tie.
			if(tempPath[stepCounter].north && tempPath[stepCounter].north.moveCost != -1 && tempPath[stepCounter].north.moveCost <= moveCost){
			moveCost = tempPath[stepCounter].north.moveCost;
			nextTile = tempPath[stepCounter].north;
			}
			if(tempPath[stepCounter].east && tempPath[stepCounter].east.moveCost != -1 && tempPath[stepCounter].east.moveCost <= moveCost){
				// On a tie the earlier pick is kept when it has no unit and the contender has one,
				// or when it has no building and the contender has one, so the path prefers
				// unoccupied tiles.
				if(nextTile != null && nextTile.moveCost == tempPath[stepCounter].east.moveCost && nextTile.unit == null && tempPath[stepCounter].east.unit)
				{ }
				else if(nextTile != null && nextTile.moveCost == tempPath[stepCounter].east.moveCost && nextTile.building == null && tempPath[stepCounter].east.building)
				{ }
				else{
					moveCost = tempPath[stepCounter].east.moveCost;
					nextTile = tempPath[stepCounter].east;
				}
			}
			if(tempPath[stepCounter].west && tempPath[stepCounter].west.moveCost != -1 && tempPath[stepCounter].west.moveCost <= moveCost){
				if(nextTile != null && nextTile.moveCost == tempPath[stepCounter].west.moveCost && nextTile.unit == null && tempPath[stepCounter].west.unit)
				{ }
				else if(nextTile != null && nextTile.moveCost == tempPath[stepCounter].west.moveCost && nextTile.building == null && tempPath[stepCounter].west.building)
				{ }
				else{
					moveCost = tempPath[stepCounter].west.moveCost;
					nextTile = tempPath[stepCounter].west;
				}
			}
			if(tempPath[stepCounter].south && tempPath[stepCounter].south.moveCost != -1 && tempPath[stepCounter].south.moveCost <= moveCost){
				if(nextTile != null && nextTile.moveCost == tempPath[stepCounter].south.moveCost && nextTile.unit == null && tempPath[stepCounter].south.unit)
				{ }
				else if(nextTile != null && nextTile.moveCost == tempPath[stepCounter].south.moveCost && nextTile.building == null && tempPath[stepCounter].south.building)
				{ }
				else{
					moveCost = tempPath[stepCounter].south.moveCost;
					nextTile = tempPath[stepCounter].south;
				}
			}
			remainingCost = moveCost;
			// Reaching cost 0 means the next tile is the origin, which is left out of the path.
			if(moveCost != 0){
			stepCounter++;
			tempPath[stepCounter] = nextTile;
			}
		}



		i = 0;
		for(; i < whatUnit.animationPath.Length; i++){
			whatUnit.animationPath[i] = null;
		}
		var j = 0;
		// tempPath runs from the end to the start, so it is copied in reverse to give
		// animationPath the walking order.
		for(; stepCounter >= 0; stepCounter--, j++){
			whatUnit.animationPath[j] = tempPath[stepCounter];
		}
	}
	/// <summary>
	/// Runs when a walk finishes, with branches for cinematic moves, purchase finalising (AI or
	/// human) and a normal human move. An AI move outside those cases only clears the move flags
	/// set above.
	/// </summary>
	public virtual void resolveMove(){



		moveInProgress = false;

		moveSoundFade = true;

		if (cinematicMode && cinematicMoveInProgress) {
			cinematicMoveInProgress = false;
			selectedUnit = null;
			selectedTile = null;
		} else if (players [activeFaction - 1] == PlayerStatus.AI && finalizingPurchase) {
			selectedUnit.turnDone = true;
			StartCoroutine (selectedUnit.freeze (0));
			finalizingPurchase = false;
			selectedUnit = null;
			selectedTile = null;
		} else if (players [activeFaction - 1] == PlayerStatus.player && finalizingPurchase) {
			finalizePurchaseTutorial = true;
			soundPool.Play (2);						
			selectedUnit.turnDone = true;
			StartCoroutine (selectedUnit.freeze (0));

			undoAvailable = false;
			selectedUnit = null;
			selectedTile = null;
			showBottomRight = false;
			lockInput = false;
			finalizingPurchase = false;
		}


			
		else if (players [activeFaction - 1] == PlayerStatus.player) {
			// After a human move, an undo marker is placed on the origin tile and a wait marker on
			// the destination. Units that can act after moving then get their attack range drawn
			// from the new tile.
			undoAvailable = true;
			selectedUnit.tileOfOrigin.glow (0);
			selectedTile.glow (1);

			waitTextEffect.Play (selectedTile.myTransform.position);
			undoTextEffect.Play (selectedUnit.tileOfOrigin.myTransform.position);
			if (selectedUnit.canMoveAndAct) {
				if (selectedUnit.attackRange.y > 0)
					calculateAttackDistance ((int)selectedUnit.attackRange.y, true, false);

			}
			// Only one auto-preview flag is handled per move. Each flag is cleared before its
			// preview opens, so it cannot fire again on the next move.
			if(autoCon){
				selectedTile = bestTarget.myTile;
				autoCon = false;
				conEnemy();
			}else if(autoConHeal){
				selectedTile = bestTarget.myTile;
				autoConHeal = false;
				conHeal();
			}else if(autoConBuff){
				selectedTile = bestTarget.myTile;
				autoConBuff = false;
				conBuff();
			}else if(autoConBuilding){
				selectedTile = bestCapture;
				autoConBuilding = false;
				conBuilding();
			}else if(autoConCliff){
				selectedTile = bestCapture;
				autoConCliff = false;
				conCliff();
			}
		}

	}
	/// <summary>
	/// Spreads movement costs outward from selectedTile: a tile's cost is its cheapest
	/// already-costed neighbour plus the unit's cost for that tile's terrain. For example, a cost-2
	/// tile beside the origin gets 2, and a cost-1 tile beyond it gets 3. With movementRange 3 both
	/// are valid, and a further cost-1 tile (4) is kept only when limitReach is false.
	/// </summary>
	public virtual void calculateSteps(int iterations, bool highlightSteps, bool limitReach){
		clearSteps ();
		var i = 0;
		for(; i < tilesToTest.Length; i++){
			tilesToTest[i] = null;
			tilesToTestNext[i] = null;
		}

		if(highlightSteps)
			selectedTile.glow(1);
		selectedTile.moveCost = 0;
		selectedTile.validMoveTarget = true;
		pushTileToList (selectedTile.north);
		pushTileToList (selectedTile.south);
		pushTileToList (selectedTile.east);
		pushTileToList (selectedTile.west);
		for(; iterations > 0; iterations--){
		bool captureFlagged;
			for(i = 0; i < tilesToTest.Length; i++){
				if(tilesToTest[i] != null){
					var type = (int) tilesToTest[i].terrain;
					captureFlagged = false;
					// Water with variant 2 uses cost slot 3 instead of the water index. It also
					// sets captureFlagged, so the impassable-terrain check below, which reads the
					// tile's own terrain index, does not mark it as blocked.
					if(tilesToTest[i].terrain == TerrainType.water && tilesToTest[i].variant == 2) {type = 3; captureFlagged = true;}
					var mCost = selectedTile.unit.movementCosts[type];
					// A tile outside the rectangle between worldBorderSW and worldBorderNE, on x
					// and z, gets 99, which this method treats as impassable.
					if(tilesToTest[i].myTransform.position.x < worldBorderSW.position.x || tilesToTest[i].myTransform.position.x > worldBorderNE.position.x || tilesToTest[i].myTransform.position.z < worldBorderSW.position.z || tilesToTest[i].myTransform.position.z > worldBorderNE.position.z)//world bounds check
						mCost = 99;

					// When reach is limited, flying units pay 1 per tile whatever the terrain. The
					// enemy checks below can still raise the cost to 99.
					if(selectedUnit.flyOverTerrain){
						if(limitReach)
						mCost = 1;
					}
					// Because && binds tighter than ||, either an enemy unit or an enemy building
					// blocks the tile unless the unit ignores that kind. A blocked tile keeps
					// moveCost -1 and does not spread to its neighbours.
					if(!selectedUnit.ignoreEnemyUnitCollision && tilesToTest[i].unit && !isAlly(tilesToTest[i].unit.faction, selectedUnit.faction) || !selectedUnit.ignoreEnemyBuildingCollision && tilesToTest[i].building && !isAlly(tilesToTest[i].building.faction, selectedUnit.faction))
						mCost = 99;
					if(mCost != 99) {
						var leastReachable = 99;
						if(tilesToTest[i].south && tilesToTest[i].south.moveCost < leastReachable && tilesToTest[i].south.moveCost >= 0)
							leastReachable = tilesToTest[i].south.moveCost;
						if(tilesToTest[i].west && tilesToTest[i].west.moveCost < leastReachable && tilesToTest[i].west.moveCost >= 0)
							leastReachable = tilesToTest[i].west.moveCost;
						if(tilesToTest[i].east && tilesToTest[i].east.moveCost < leastReachable && tilesToTest[i].east.moveCost >= 0)
							leastReachable = tilesToTest[i].east.moveCost;
						if(tilesToTest[i].north && tilesToTest[i].north.moveCost < leastReachable && tilesToTest[i].north.moveCost >= 0)
							leastReachable = tilesToTest[i].north.moveCost;
						var newValue = leastReachable + mCost;
	
						if(tilesToTest[i].moveCost == -1 || tilesToTest[i].moveCost > newValue){
							tilesToTest[i].moveCost = leastReachable + mCost;
							// Tiles beyond movementRange still store their cost but are not
							// highlighted or made valid, unless limitReach is false.
							if(tilesToTest[i].moveCost <= selectedTile.unit.movementRange || !limitReach){
							if(selectedUnit.movementCosts[(int) tilesToTest[i].terrain] == 99 && !captureFlagged){
								if(highlightSteps)
									tilesToTest[i].glow(3);
							}
							else if(tilesToTest[i].unit || tilesToTest[i].building){
								if(highlightSteps)
									tilesToTest[i].glow(3);
								if(!limitReach && tilesToTest[i].unit && considerOccupiedSlots)
									tilesToTest[i].validMoveTarget = true;
							}
							else{
								// When an enemy is being inspected, free tiles use the attack or
								// assist glow instead of the normal move glow.
								if(highlightSteps)
									if(selectingEnemy && selectedUnit.canAttack)
										tilesToTest[i].glow(2);										
									else if(selectingEnemy && !selectedUnit.canAttack && selectedUnit.canAssistHumans || selectingEnemy && !selectedUnit.canAttack && selectedUnit.canAssistMechanical)
										tilesToTest[i].glow(4);
									else
										tilesToTest[i].glow(0);
								tilesToTest[i].validMoveTarget = true;
							}
							}
						}
						if(tilesToTest[i].north)
							pushTileToNextList(tilesToTest[i].north);
						if(tilesToTest[i].west)
							pushTileToNextList(tilesToTest[i].west);
						if(tilesToTest[i].south)
							pushTileToNextList(tilesToTest[i].south);
						if(tilesToTest[i].east)
							pushTileToNextList(tilesToTest[i].east);
					}
				}
				else
					i = tilesToTest.Length;
			}
			for(i = 0; i < tilesToTest.Length; i++)
				tilesToTest[i] = null;
			for(i = 0; i < tilesToTestNext.Length; i++){
				if(tilesToTestNext[i] != null){
					pushTileToList(tilesToTestNext[i]);
					tilesToTestNext[i] = null;
				}
				else
					i = tilesToTestNext.Length;
			}
		}
	}
	/// <summary>
	/// Counts active-faction units that have not finished their turn, skipping empty slots, and
	/// shows the total.
	/// </summary>
	public virtual void updateAvailableUnitCount(){
		availableUnitCount = 0;
		for(var tallyLoop = 0; tallyLoop < masterUnitArray.Length; tallyLoop++){
			if(masterUnitArray[tallyLoop] && masterUnitArray[tallyLoop].faction == activeFaction && !masterUnitArray[tallyLoop].turnDone)
				availableUnitCount++;
		}
		unitCountText.text = availableUnitCount.ToString();
	}
	/// <summary>
	/// Sources are used in rotation, so each clip gets its own source and setting pitch for one
	/// call does not change the previous clip. Final volume is Volume × master × SFX × 0.85; for
	/// example 1 × 0.5 × 0.8 × 0.85 = 0.34.
	/// </summary>
	public virtual void PlaySound(AudioClip whichClip, float Volume, float Pitch){
	speakers[nextSpeaker].pitch = Pitch;
	speakers[nextSpeaker].PlayOneShot(whichClip, Volume * DB.masterVolume * DB.SFXVolume * 0.85f);
		nextSpeaker++;
		if(nextSpeaker >= speakers.Length)
			nextSpeaker = 0;
	}
	/// <summary>
	/// Opens the attack preview on the unit in selectedTile and shows the selected unit's damage
	/// range against it as "min-max", e.g. "3-5".
	/// </summary>
	public virtual void conEnemy(){
		conTutorial = true;
		attackingUnit = selectedTile.unit;
		assistTextEffect.Stop ();
		waitTextEffect.Stop ();
		undoTextEffect.Stop();
		moveTextEffect.Stop ();
		attackTextEffect.Play(selectedTile.myTransform.position);
		var centerPosition = damagePreviewTextCenter.localPosition;
		centerPosition.x = 0.035f;
		damagePreviewTextCenter.localPosition = centerPosition;
		damagePreviewTextCenter.localScale = new Vector3(1, 1, 1);

		soundPool.Play(2);

		damagePreviewWindow.position = selectedTile.myTransform.position;
		damagePreviewRenderer.sprite = damagePreviewBackdrops[0];
		damageNumberRenderers[0].material = damageNumberMaterials[0];
		damageNumberRenderers[1].material = damageNumberMaterials[2];
		damageNumberRenderers[2].material = damageNumberMaterials[4];

		var flipCheck = false;

		// The preview is mirrored when the target stands at or right of 80% of the view width,
		// measured at depth 10.
		var flipPoint = cameraLens.ViewportToWorldPoint(new Vector3(0.8f, 0, 10));
		if(attackingUnit.myTransform.position.x >= flipPoint.x)
			flipCheck = true;
		var windowScale = damagePreviewWindow.localScale;
		var groupScale = damagePreviewTextGroup.localScale;
		if(flipCheck){
			windowScale.x = -1;
			groupScale.x = -1;
		} else{
			windowScale.x = 1;
			groupScale.x = 1;
		}
		damagePreviewWindow.localScale = windowScale;
		damagePreviewTextGroup.localScale = groupScale;
		
	damagePreviewAnimator.Play("pulse", 0, 0);
		selectedUnit.calculateDamage(attackingUnit, false);
		damagePreviewText[0].text = selectedUnit.minPotential.ToString() + "-" + selectedUnit.maxPotential.ToString();
		damagePreviewText[1].text = damagePreviewText[0].text;
		damagePreviewText[2].text = damagePreviewText[0].text;
		damagePreviewFlashTimer = 0.3f;
	}
	/// <summary>
	/// Opens the cliff preview. The text is scaled to 0.92 and shows a fixed label instead of
	/// numbers. Because there is no unit here, the flip test uses the tile's position.
	/// </summary>
	public virtual void conCliff(){
		conningCliff = selectedTile;
		waitTextEffect.Stop ();
		undoTextEffect.Stop();
		moveTextEffect.Stop ();
		attackTextEffect.Play(selectedTile.myTransform.position);
		var centerPosition = damagePreviewTextCenter.localPosition;
		centerPosition.x = 0.02f;
		damagePreviewTextCenter.localPosition = centerPosition;
		damagePreviewTextCenter.localScale = new Vector3(0.92f, 0.92f, 0.92f);

		soundPool.Play(2);

		damagePreviewWindow.position = selectedTile.myTransform.position;
		damagePreviewRenderer.sprite = damagePreviewBackdrops[0];
		damageNumberRenderers[0].material = damageNumberMaterials[0];
		damageNumberRenderers[1].material = damageNumberMaterials[2];
		damageNumberRenderers[2].material = damageNumberMaterials[4];

		var flipCheck = false;

		var flipPoint = cameraLens.ViewportToWorldPoint(new Vector3(0.8f, 0, 10));
		if(selectedTile.myTransform.position.x >= flipPoint.x)
			flipCheck = true;
		var windowScale = damagePreviewWindow.localScale;
		var groupScale = damagePreviewTextGroup.localScale;
		if(flipCheck){
			windowScale.x = -1;
			// The mirrored x scale keeps the 0.92 size, so flipping does not change the text size.
			groupScale.x = -0.92f;
		} else{
			windowScale.x = 1;
			groupScale.x = 0.92f;
		}
		damagePreviewWindow.localScale = windowScale;
		damagePreviewTextGroup.localScale = groupScale;
		
	damagePreviewAnimator.Play("pulse", 0, 0);
		damagePreviewText[0].text = "Destroy";
		damagePreviewText[1].text = damagePreviewText[0].text;
		damagePreviewText[2].text = damagePreviewText[0].text;
		damagePreviewFlashTimer = 0.3f;
	}
	/// <summary>
	/// Same layout as the attack preview, but it uses backdrop 1 and materials 1, 3 and 5 instead
	/// of 0, 2 and 4, and shows the healing range from calculateHealing.
	/// </summary>
	public virtual void conHeal(){
		attackingUnit = selectedTile.unit;
		waitTextEffect.Stop ();
		undoTextEffect.Stop();
		moveTextEffect.Stop ();
		attackTextEffect.Stop ();
		
		assistTextEffect.Play(selectedTile.myTransform.position);
		var centerPosition = damagePreviewTextCenter.localPosition;
		centerPosition.x = 0.035f;
		damagePreviewTextCenter.localPosition = centerPosition;
		damagePreviewTextCenter.localScale = new Vector3(1, 1, 1);
		soundPool.Play(2);

		damagePreviewWindow.position = selectedTile.myTransform.position;
		damagePreviewRenderer.sprite = damagePreviewBackdrops[1];
		damageNumberRenderers[0].material = damageNumberMaterials[1];
		damageNumberRenderers[1].material = damageNumberMaterials[3];
		damageNumberRenderers[2].material = damageNumberMaterials[5];

		var flipCheck = false;

		var flipPoint = cameraLens.ViewportToWorldPoint(new Vector3(0.8f, 0, 10));
		if(attackingUnit.myTransform.position.x >= flipPoint.x)
			flipCheck = true;
		var windowScale = damagePreviewWindow.localScale;
		var groupScale = damagePreviewTextGroup.localScale;
		if(flipCheck){
			windowScale.x = -1;
			groupScale.x = -1;
		} else{
			windowScale.x = 1;
			groupScale.x = 1;
		}
		damagePreviewWindow.localScale = windowScale;
		damagePreviewTextGroup.localScale = groupScale;
	damagePreviewAnimator.Play("pulse", 0, 0);
		selectedUnit.calculateHealing(attackingUnit);
		damagePreviewText[0].text = selectedUnit.minPotential.ToString() + "-" + selectedUnit.maxPotential.ToString();
		damagePreviewText[1].text = damagePreviewText[0].text;
		damagePreviewText[2].text = damagePreviewText[0].text;
		damagePreviewFlashTimer = 0.3f;
	}
}
