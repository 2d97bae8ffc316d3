using UnityEngine;

public partial class MotherBrain : MonoBehaviour{

 //
 // Camera functions
 //
 public virtual void cameraAnimation(){
  // Pan the camera toward its target

  if(editorMode == false){
   // AI turns, resupply and warm-up pan at speed factor 7; player input pans at 15 for snappier
   // response.
   if(players[activeFaction-1] == PlayerStatus.AI || resupplyActive || turnWarmup == true){
    cameraTransform.position = Vector3.Lerp(cameraTransform.position, cameraTargetPosition, Time.deltaTime * 7);
   }else{
    cameraTransform.position = Vector3.Lerp(cameraTransform.position, cameraTargetPosition, Time.deltaTime * 15);
   }
  }

  // Keep the cameraLens's viewable area within the world borders
  if(viewBorderSW.position.x < worldBorderSW.position.x){
   Vector3 pos = cameraTransform.position;
   pos.x = cameraTransform.position.x+(worldBorderSW.position.x-viewBorderSW.position.x);
   cameraTransform.position = pos;
  }
  if(viewBorderSW.position.z < worldBorderSW.position.z){
   Vector3 pos = cameraTransform.position;
   pos.z = cameraTransform.position.z+(worldBorderSW.position.z-viewBorderSW.position.z);
   cameraTransform.position = pos;
  }
  if(viewBorderNE.position.x > worldBorderNE.position.x){
   Vector3 pos = cameraTransform.position;
   pos.x = cameraTransform.position.x-(viewBorderNE.position.x-worldBorderNE.position.x);
   cameraTransform.position = pos;
  }
  if(viewBorderNE.position.z > worldBorderNE.position.z){
   Vector3 pos = cameraTransform.position;
   pos.z = cameraTransform.position.z-(viewBorderNE.position.z-worldBorderNE.position.z);
   cameraTransform.position = pos;
  }
 }

 public virtual void cameraCenter(Vector3 position){
  // Aim the camera over position at its own height; cameraAnimation pans to the target. The target
  // is held so the viewable area stays within the world borders, as cameraAnimation holds the
  // camera, with the view borders' offsets from the camera.
  cameraTargetPosition = new Vector3(position.x, cameraTransform.position.y, position.z);
  if(cameraTargetPosition.x+(viewBorderSW.position.x-cameraTransform.position.x) < worldBorderSW.position.x){
   cameraTargetPosition.x = worldBorderSW.position.x-(viewBorderSW.position.x-cameraTransform.position.x);
  }
  if(cameraTargetPosition.z+(viewBorderSW.position.z-cameraTransform.position.z) < worldBorderSW.position.z){
   cameraTargetPosition.z = worldBorderSW.position.z-(viewBorderSW.position.z-cameraTransform.position.z);
  }
  if(cameraTargetPosition.x+(viewBorderNE.position.x-cameraTransform.position.x) > worldBorderNE.position.x){
   cameraTargetPosition.x = worldBorderNE.position.x-(viewBorderNE.position.x-cameraTransform.position.x);
  }
  if(cameraTargetPosition.z+(viewBorderNE.position.z-cameraTransform.position.z) > worldBorderNE.position.z){
   cameraTargetPosition.z = worldBorderNE.position.z-(viewBorderNE.position.z-cameraTransform.position.z);
  }
 }

 public virtual void cameraConfig(){
  // Viewport corners (0,0) and (1,1) give the bottom-left and top-right world points; the border
  // markers move with the camera afterwards only if they are its children.
  viewBorderSW.position = cameraLens.ViewportToWorldPoint(new Vector3(0,0,0));
  viewBorderNE.position = cameraLens.ViewportToWorldPoint(new Vector3(1,1,0));
 }

 //
 // Grid/Gameboard Functions
 //

 public virtual void generateGrid(){ // Create a Tile for each slot in the grid
  // In play mode only tiles within the world borders are created; slots outside stay empty, so
  // later code must null check grid entries.
  var row = 0;
  var col = 0;
  for(row=0; row < grid.row.Length; row++){ // This for() loop generates the grid.
   for(col=0; col < grid.row[row].column.Length; col++){

    if(editorMode == false){
     // Borders are in grid units with x as column and z as row; a slot is kept when its column
     // lies within the border x positions and its row within the z positions.
     if(col <= worldBorderSW.position.x-1){continue;}
     if(row <= worldBorderSW.position.z-1){continue;}
     if(col >= worldBorderNE.position.x+1){continue;}
     if(row >= worldBorderNE.position.z+1){continue;}
    }

    // Tiles are placed at world (col, 0, row), one unit apart, so world position and grid index
    // match.
    tempGO = (GameObject)Instantiate(tilePrefab, new Vector3(col,0,row), Quaternion.identity);
    Tile t = tempGO.GetComponent<Tile>();
    t.motherBrain = this;
    grid.row[row].column[col] =  t;
    t.r = row;
    t.c = col;
   }
  }
  // This loop links all the tiles to their adjacent neighbors.
  // We have to do it in a separate loop because we need all the tiles fully instantiated first.
  row = 0;
  col = 0;
  for(row=0; row < grid.row.Length; row++){
   for(col=0; col < grid.row[row].column.Length; col++){
    // Skips slots left empty by the border check.
    if(grid.row[row].column[col]){
     grid.row[row].column[col].findNeighbors();
    }
   }
  } 
 }

 public virtual void PlayerInput(){
  bool justReleased = false;
  // Read before TouchCount is overwritten below, so it holds last frame's count.
  if(TouchCount > 0){justReleased = true;}

  previousFrameTouchCount = TouchCount;
  TouchCount = 0;

  // On macOS editor and player the mouse stands in for touch: left button held counts as exactly
  // one touch, and TouchPosition tracks the cursor every frame, even with no button down.
  if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer){
   if(Input.GetMouseButton(0)){
    TouchCount = 1;
   }
   TouchPosition = Input.mousePosition;
  }else{
   TouchCount = Input.touchCount;
  }

  var touchJustReleased = false;
  // A release is detected one frame late: justReleased reflects last frame's TouchCount, so this
  // is true only on the first frame with no touch after at least one frame of contact.
  if(justReleased == true && TouchCount == 0){
   touchJustReleased = true;
  }

  //
  // PRESS must be within release threshold to function
  // DRAG must be outside release threshold to function
  //

  // Handles dragging across the map to move around
  if(TouchCount > 0){
   // On other platforms the position is read only while touching, so after release TouchPosition
   // keeps the last touch point, which is what the release raycast uses.
   if(Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.OSXPlayer){
    TouchPosition = Input.GetTouch(0).position; // Use the first touch
   }
   // Runs only on the first frame of contact; contactPosition and cameraStartPosition anchor the
   // whole drag, so the camera target is computed from where the finger started, not accumulated
   // per frame.
   if(previousFrameTouchCount == 0){
    contactPosition = TouchPosition; // This is needed so that the camera doesn't jump to TouchPosition when dragging
    cameraStartPosition = cameraTransform.position;
    if(cinematicMode && advanceCinematicOnFingerDown){ // Cinematics with this set to true will scroll slower the longer a user holds the screen down.
     advanceCinematicOnFingerDown = false;
     currentCinematicStep++;
     executeCinematicStep();
    }
   }
   // If the cursor is outside the release threshold, enable dragMode.
   // This is disabled while player is picking units or during a cinematic
   // because it mucks up interaction.
   if((unitPurchaseMode == false && cinematicMode == false) && Vector2.Distance(TouchPosition,contactPosition) > draggingThreshold){
    dragMode = true;
   }

   if(dragMode == true){
    // Screen x maps to world x and screen y to world z; the subtraction makes the map follow the
    // finger. Example: a 100 pixel drag right with dragFactor 0.02 moves the target 2 units toward
    // negative x.
    var deltaTouch = TouchPosition-contactPosition;
    cameraTargetPosition = cameraStartPosition - new Vector3(deltaTouch.x,0,deltaTouch.y) * dragFactor;
   }
  }else if(TouchCount == 0){

   //
   // EVERYTHING BELOW HERE HAPPENS AFTER RELEASE
   //

   if(touchJustReleased){
    if(cinematicMode){
     currentCinematicStep++;
     executeCinematicStep();
     soundPool.Play(0); // Play a bell
    }else{
     //
     // DETECT INPUT
     //
     if(dragMode == true){ // If the player was dragging, don't allow anything else to happen after release!
      // The release that ends a drag is consumed here and does nothing else.
      dragMode = false;
     }else{
      // Taps arriving while a move or combat is animating are dropped, though a drag release above
      // still clears dragMode.
      if(moveInProgress || combatInProgress){
       return;
      }
      ray = cameraLens.ScreenPointToRay(TouchPosition);
       
      // Only one of these branches handles a tap; each returns or ends the chain, so corner menu,
      // purchase UI, side menu and board are mutually exclusive, in this order of priority.
      if(cornerMenuOpen){
       if(Physics.Raycast(ray,out hit,10,menuMask)){
        Transform t = hit.transform;
        if(t.name == "EndTurn"){
         StartCoroutine(hitEndTurn());
         menuButtons[1].reset();
         menuButtons[2].reset();
        }else if(t.name == "SaveAndExit"){
         // SaveAndExit and Surrender take two taps: the first primes the button and resets the
         // other, the second fires it. Priming one always un-primes the other, so at most one is
         // primed.
         if(menuButtons[1].state == ButtonState.ready){
          // Prime the button
          soundPool.Play(0); // Play a bell
          menuButtons[1].press();
          menuButtons[2].reset();
         }else if(menuButtons[1].state == ButtonState.primed){
          // Push the button
          StartCoroutine(hitSaveAndExit());
         }
        }else if(t.name == "Surrender"){
         if(menuButtons[2].state == ButtonState.ready){
          // Prime the button
          soundPool.Play(0); // Play a bell
          menuButtons[2].press();
          menuButtons[1].reset();
         }else if(menuButtons[2].state == ButtonState.primed){
          // Push the button
          StartCoroutine(hitSurrender());
         }
        }
       }else if(menuButtons[1].state == ButtonState.primed || menuButtons[2].state == ButtonState.primed){ // If the player primed a button and then clicked away, don't close the menu.
        soundPool.Play(1); // Play a thud
        menuButtons[1].reset();
        menuButtons[2].reset();
       }else{
        soundPool.Play(1); // Play a thud
        cornerMenuOpen = false;
        showObjectives = false;
       }
       return;
      }else if(unitPurchaseMode){
       // Unit purchase raycast select
       if(Physics.Raycast(ray, out hit, 10, unitPurchaseMask)){
        UnitPurchaseSlot slot = hit.transform.GetComponent<UnitPurchaseSlot>();
        slot.pulse();
        // First tap on a slot considers that unit, a second tap on the same slot buys it if money
        // for the active faction covers truePrice, otherwise it plays the refusal sound.
        if(consideringPurchase != slot.myUnit){
         considerPurchase(slot.myUnit);
        }else if(consideringPurchase == slot.myUnit && money[activeFaction-1] >= truePrice){
         purchaseTutorial = true;
         confirmPurchase();
        }else if(consideringPurchase == slot.myUnit){ // There is not enough to purchase
         soundPool.Play(40);
        }
       }else if(showCancelButton && Physics.Raycast(ray, out hit, 10, cancelMask)){ // Cancel purchasing process
        StartCoroutine(closeUnitPurchaseUI());
       }else if(consideringPurchase){
        deselectPurchase(); // If you're already considering a purchase, deselect it
       }else if(Physics.Raycast(ray,out hit,10,absorbMask)){
        // Do nothing! Just absorb the input (meaning.. don't deselect/cancel, don't execute purchase).
        // This prevents a sneaky input bug where the player can tap a unit in the dark menu area
        // cause that unit to become selected on the game board, and then cancel (de-focusing the unit).
       }else if(showCancelButton && consideringPurchase == null){
        StartCoroutine(closeUnitPurchaseUI());
       }
       return;
      }else if(!finalizingPurchase && !conningCliff && !attackingBuilding && !attackingUnit && !undoAvailable && Physics.Raycast(ray,out hit,10,menuMask)){
       Transform menuItem = hit.transform;
       // "next" with no available units does nothing and still returns, so the tap never reaches
       // the board.
       if(menuItem.name == "next" && availableUnitCount > 0){
        selectNextUnit();
       }else if(menuItem.name != "next"){
        if(selectedUnit){deselect();}
        if(endTurnHelper){
         // y of 2 moves the helper out of view while the menu is open; showTurnEnd sets it back to
         // 0.
         Vector3 helperPosition = endTurnHelper.localPosition;
         helperPosition.y = 2;
         endTurnHelper.localPosition = helperPosition;
        }
        soundPool.Play(2); // Open corner menu
        cornerMenuOpen = true;
        menuButtons[0].reset();
        menuButtons[1].reset();
        menuButtons[2].reset();
        // -1 is the value meaning no story or challenge chapter is active; any other value forces
        // the objectives panel open.
        if(DB.activeStoryChapter != -1 || DB.activeChallengeChapter != -1){ // Force show mission objectives
         showObjectives = true;
         updateObjectives();
        }
       }
       return;
      }else if(Physics.Raycast(ray,out hit,10,tileMask)){
       // Check if a restriction is in place. (restrictInputToTile)
       // This value is Vector2(-1,-1) or Vector2(row,column) of the single tile the player is allowed to select.
       bool inputRestricted = false;
       // restrictInputToTile holds (row, column), so x indexes the row and y the column. The tile
       // there must exist in the grid or this lookup fails.
       if(restrictInputToTile != new Vector2(-1,-1)){
        lastTappedTile = hit.transform.GetComponent<Tile>(); // We'll use this to determine which game object was tapped (if it matches our restrictInputToTile, it means the player tapped a tile we're allowing)
        if(grid.row[(int)restrictInputToTile.x].column[(int)restrictInputToTile.y] != lastTappedTile){
         inputRestricted = true;
        }
       }else{
        lastTappedTile = null;
       }
       if(!inputRestricted){ // If input is restricted and the player has tapped a restricted tile, do not process the tap.
        // Four mutually exclusive modes by pending state: a building targeted, a unit or cliff
        // targeted, undo offered after a move, or plain selection.
        if(attackingBuilding){ // Raycasted tile
         selectedTile = hit.transform.GetComponent<Tile>();
         tileSelectEffect.Play(selectedTile.myTransform.position);
         // A second tap on the targeted building confirms the capture; the other branches retarget
         // or cancel. The checks run in order, so an enemy unit in range wins over a building on
         // the same tile.
         if(selectedTile.building && selectedTile.building == attackingBuilding){
          StartCoroutine(capture(selectedUnit,attackingBuilding,false));
          selectedUnit = null;
          attackingBuilding = null;
         }else if(selectedUnit.canAttack && selectedTile.unit && selectedTile.unit != selectedUnit && selectedTile.unit != attackingUnit && isAlly(selectedTile.unit.faction,activeFaction) == false && selectedTile.pureDistance >= selectedUnit.attackRange.x && selectedTile.pureDistance <= selectedUnit.attackRange.y && validTarget(selectedUnit,selectedTile.unit)){ // If a unit is raycasted with a valid attack position, but not the current attacking unit
          attackingBuilding = null; // If the player rechooses a new enemy to attack, the previous enemy is no longer active
          conEnemy();
         }else if(selectedUnit.healer && selectedTile.unit && selectedTile.unit != selectedUnit && selectedTile.unit != attackingUnit && isAlly(selectedTile.unit.faction,activeFaction) == true && selectedTile.pureDistance >= selectedUnit.attackRange.x && selectedTile.pureDistance == 1 && validAssistTarget(selectedUnit,selectedTile.unit)){ // If a healer unit is raycasted with a valid heal position, but not the current attacking unit
          attackingBuilding = null; // If the player rechooses a new enemy to attack, the previous enemy is no longer active
          conHeal();
         }else if(selectedUnit.canCapture && selectedTile.building && selectedTile.building != attackingBuilding && isAlly(selectedTile.building.faction,activeFaction) == false && selectedTile.pureDistance == 1){ // If a unit is raycasted with a valid attack position, but not the current attacking unit
          attackingUnit = null; // If the player rechooses a new enemy to attack, the previous enemy is no longer active
          conBuilding();
         }else if(selectedUnit.canAttackCliffs && selectedTile.unit == null && selectedTile.pureDistance == 1 && selectedTile.terrain == TerrainType.cliffs){ // If a unit is raycasted with a valid attack position, but not the current attacking unit
          attackingUnit = null;
          attackingBuilding = null;
          conCliff();
         }else if(undoAvailable){ // If the user tapped a tile and the undo option is already out
          waitTextEffect.Play(selectedUnit.moveToTile.myTransform.position);
          undoTextEffect.Play(selectedUnit.tileOfOrigin.myTransform.position);
          attackTextEffect.Stop();
          damagePreviewWindow.position = new Vector3(-10,0,-10);
          soundPool.Play(1); // Throw out attack preview window. Undo has been selected
          // Glow is cleared because the origin tile may also be lit as a move target and would
          // otherwise stay highlighted.
          selectedUnit.tileOfOrigin.glow(0); // This is to prevent the tile from glowing white when the origin tile coincides with a move target tile
          attackingBuilding = null;
          attackingUnit = null;
         }else{ // Select other unit in tile
          attackTextEffect.Stop();
          damagePreviewWindow.position = new Vector3(-10,0,-10);
          soundPool.Play(1); // Throw out attack preview window. Chose a new unit.
          attackingBuilding = null;
          attackingUnit = null; // If the player rechooses a new enemy to attack, the previous enemy is no longer active
          // Reselecting from the unit's own tile redraws its options rather than selecting
          // whatever was tapped.
          selectedTile = selectedUnit.myTile;
          selectUnitInTile(false);                   
         }
        }else if(attackingUnit || conningCliff != null){ // Raycasted tile
         selectedTile = hit.transform.GetComponent<Tile>();
         tileSelectEffect.Play(selectedTile.myTransform.position);
         // Tapping the already targeted unit again confirms: enemies are fought, allies are healed
         // by healers and buffed by others. selectedUnit and the target are cleared at once so
         // later taps cannot reuse them while the coroutine runs.
         if(attackingUnit && selectedTile.unit && selectedTile.unit == attackingUnit && isAlly(selectedTile.unit.faction,activeFaction) == false){
          StartCoroutine(combat(selectedUnit,attackingUnit,false));
          selectedUnit = null;
          attackingUnit = null;
         }else if(attackingUnit && selectedUnit.healer && selectedTile.unit && selectedTile.unit == attackingUnit && isAlly(selectedTile.unit.faction,activeFaction) == true){
          StartCoroutine(heal(selectedUnit,attackingUnit,false));
          selectedUnit = null;
          attackingUnit = null;
         }else if(attackingUnit && !selectedUnit.healer && selectedTile.unit && selectedTile.unit == attackingUnit && isAlly(selectedTile.unit.faction,activeFaction) == true){
          StartCoroutine(buff(selectedUnit,attackingUnit,false));
          selectedUnit = null;
          attackingUnit = null;
         }else if(conningCliff && selectedTile == conningCliff){
          StartCoroutine(destroyCliff(selectedUnit,conningCliff));
          selectedUnit = null;
          conningCliff = null;
         }else if(selectedUnit.healer && selectedTile.unit && selectedTile.unit != selectedUnit && selectedTile.unit != attackingUnit && isAlly(selectedTile.unit.faction,activeFaction) == true && selectedTile.pureDistance >= selectedUnit.attackRange.x && selectedTile.pureDistance == 1 && validAssistTarget(selectedUnit,selectedTile.unit)){ // If a healer unit is raycasted with a valid heal position, but not the current attacking unit
          attackingBuilding = null; // If the player rechooses a new enemy to attack, the previous enemy is no longer active
          conningCliff = null;
          conHeal();
         }else if(!selectedUnit.healer && selectedTile.unit && selectedTile.unit != selectedUnit && selectedTile.unit != attackingUnit && isAlly(selectedTile.unit.faction,activeFaction) == true && selectedTile.pureDistance >= selectedUnit.attackRange.x && selectedTile.pureDistance == 1 && validAssistTarget(selectedUnit,selectedTile.unit)){ // If a unit is raycasted with a valid attack position, but not the current attacking unit
          attackingBuilding = null; // If the player rechooses a new enemy to attack, the previous enemy is no longer active
          conningCliff = null;
          conBuff();
         }else if(selectedUnit.canAttack && selectedTile.unit && selectedTile.unit != selectedUnit && selectedTile.unit != attackingUnit && isAlly(selectedTile.unit.faction,activeFaction) == false && selectedTile.pureDistance >= selectedUnit.attackRange.x && selectedTile.pureDistance <= selectedUnit.attackRange.y && validTarget(selectedUnit,selectedTile.unit)){ // If a unit is raycasted with a valid attack position, but not the current attacking unit
          attackingBuilding = null; // If the player rechooses a new enemy to attack, the previous enemy is no longer active
          conningCliff = null;
          conEnemy();
         }else if(selectedUnit.canCapture && selectedTile.building && selectedTile.building != attackingBuilding && isAlly(selectedTile.building.faction,activeFaction) == false && selectedTile.pureDistance == 1){ // If a unit is raycasted with a valid attack position, but not the current attacking unit
          conningCliff = null;
          attackingUnit = null; // If the player rechooses a new enemy to attack, the previous enemy is no longer active
          conBuilding();
         }else if(selectedUnit.canAttackCliffs && selectedTile.unit == null && selectedTile.pureDistance == 1 && selectedTile.terrain == TerrainType.cliffs){ // If a unit is raycasted with a valid attack position, but not the current attacking unit
          attackingUnit = null;
          attackingBuilding = null;
          conCliff();
         }else if(undoAvailable){ // If the user tapped a tile and the undo option is already out
          waitTextEffect.Play(selectedUnit.moveToTile.myTransform.position);
          undoTextEffect.Play(selectedUnit.tileOfOrigin.myTransform.position);
          attackTextEffect.Stop();
          assistTextEffect.Stop();
          damagePreviewWindow.position = new Vector3(-10,0,-10);
          soundPool.Play(1); // Throw out attack preview window. Undo has been selected
          selectedUnit.tileOfOrigin.glow(0); // This is to prevent the tile from glowing white when the origin tile coincides with a move target tile
          attackingUnit = null;
          attackingBuilding = null;
          conningCliff = null;
         }else{ // Select other unit in tile
          attackTextEffect.Stop();
          assistTextEffect.Stop();
          damagePreviewWindow.position = new Vector3(-10,0,-10);
          soundPool.Play(1); // Throw out attack preview window. Chose a new unit.
          attackingUnit = null; // If the player rechooses a new enemy to attack, the previous enemy is no longer active
          attackingBuilding = null;
          conningCliff = null;
          selectedTile = selectedUnit.myTile;
          selectUnitInTile(false);                   
         }
        }else if(undoAvailable){ // If the player taps anywhere and undo is active.. which means they do NOT wish to press "attack" and also don't want to undo
         selectedTile = hit.transform.GetComponent<Tile>();
         tileSelectEffect.Play(selectedTile.myTransform.position);
         if(selectedTile.unit && selectedTile.unit == selectedUnit){ // If we tapped on the unit, we want to treat this like we've tapped WAIT
          waitCommand();
         }else if(selectedUnit.canAttack && selectedUnit.canMoveAndAct && selectedTile.unit && selectedTile.unit != selectedUnit && isAlly(selectedTile.unit.faction,activeFaction) == false && selectedTile.pureDistance >= selectedUnit.attackRange.x && selectedTile.pureDistance <= selectedUnit.attackRange.y && validTarget(selectedUnit,selectedTile.unit)){
          conEnemy();
         }else if(selectedUnit.canCapture && selectedTile.building && isAlly(selectedTile.building.faction,activeFaction) == false && selectedTile.pureDistance == 1){
          conBuilding();
         }else if(selectedUnit.healer && selectedUnit.canMoveAndAct && selectedTile.unit && selectedTile.unit != selectedUnit && isAlly(selectedTile.unit.faction,activeFaction) == true && selectedTile.pureDistance == 1 && validAssistTarget(selectedUnit,selectedTile.unit)){ // Healer behavior
          conHeal();
         }else if(!selectedUnit.healer && selectedUnit.canMoveAndAct && selectedTile.unit && selectedTile.unit != selectedUnit && isAlly(selectedTile.unit.faction,activeFaction) == true && selectedTile.pureDistance == 1 && validAssistTarget(selectedUnit,selectedTile.unit)){ // Normal behavior
          conBuff();
         }else if(selectedUnit.canAttackCliffs && selectedTile.unit == null && selectedTile.pureDistance == 1 && selectedTile.terrain == TerrainType.cliffs){
          conCliff();
         }else{
          waitTextEffect.Stop();
          undoTextEffect.Stop();
          attackTextEffect.Stop();
          assistTextEffect.Stop();
          damagePreviewWindow.position = new Vector3(-10,0,-10);
          clearSteps();
          // Revert order matters: the unit is put back on tileOfOrigin and the destination's unit
          // cleared before moveToTile and tileOfOrigin are nulled, since both are read here.
          selectedUnit.myTransform.position = selectedUnit.tileOfOrigin.myTransform.position;
          selectedUnit.jiggle("pulse"); // Throw the unit back and resume normal behavior
          selectedUnit.moveToTile.unit = null;
          selectedUnit.tileOfOrigin.unit = selectedUnit;
          selectedUnit.myTile = selectedUnit.tileOfOrigin;
          selectedUnit.moveToTile = null;
          selectedUnit.tileOfOrigin = null;
          undoAvailable = false;
          // After undoing, tapping another ready friendly unit selects it directly instead of
          // needing a second tap.
          if(selectedTile.unit && selectedTile.unit.faction == activeFaction && selectedTile.unit.turnDone == false){
           selectUnitInTile(true);
          }else{
           soundPool.Play(1);
           selectedUnit = null;
           selectedTile = null;
           showBottomRight = false;
          }
         }
        }else{
         selectedTile = hit.transform.GetComponent<Tile>();
         tileSelectEffect.Play(selectedTile.myTransform.position);
         if(selectedUnit == null){ // The player has selected no units. They can view allied move range from the tile or enemy range as well.
          if(selectedTile.unit && selectedTile.unit.faction == activeFaction && selectedTile.unit.turnDone == false){
           selectUnitInTile(true);                          
          }else if(selectedTile.unit && selectedTile.unit.faction != activeFaction){
           selectEnemyInTile();
          }else if(selectedTile.building && selectedTile.building.faction == activeFaction && selectedTile.building.buildingType != BuildingType.settlement){
           StartCoroutine(openUnitPurchaseUI(selectedTile.building));
          }else if(selectingEnemy){
           soundPool.Play(1); // Close the enemy info by clicking the screen. (Play a low sound to avoid recursive weirdness)
           selectingEnemy = false;
           showBottomRight = false;
           clearSteps();
          }
         }else if(selectedUnit != null){
          // A valid drop tile must be empty of units and buildings and have moveCost between 1 and
          // movementRange; moveCost 0 is the unit's own tile.
          if(finalizingPurchase == true && selectedTile.validMoveTarget && selectedTile.unit == null && selectedTile.building == null && selectedTile.moveCost <= selectedUnit.movementRange && selectedTile.moveCost > 0){ // Finalize purchase
           StartCoroutine(finalizePurchase());
          }else if(finalizingPurchase == true){ // Cancel unit purchase - Remove the purchased unit
           soundPool.Play(1); // Close the enemy info by clicking the screen. (Play a low sound to avoid recursive weirdness)
           selectedUnit.myTile.unit = null;
           Destroy(selectedUnit.gameObject);
           finalizingPurchase = false;
           selectedUnit = null;
           selectedTile = null;
           clearSteps();
          }else if(selectedTile.validMoveTarget && selectedTile.unit == null && selectedTile.building == null && selectedTile.moveCost <= selectedUnit.movementRange && selectedTile.moveCost > 0){ // Move command
           moveCommand(selectedTile);
          }else if(selectedTile.unit && selectedTile.unit == selectedUnit && selectedUnit.attackRange.y > 0 && attackMode == false){ // Go to attack mode
           goToAttackMode(true,true);
          }else if(selectedTile.unit && selectedTile.unit == selectedUnit && selectedUnit.canAttack && attackMode == true){ // If unit selected is tapped, go back to move mode
           selectedTile = selectedUnit.myTile; // Set the selectedTile so that the player again sees the move target
           selectUnitInTile(true);
          }else if(selectedTile.unit && selectedUnit.canAttack && selectedTile.unit != selectedUnit && isAlly(selectedTile.unit.faction,activeFaction) == false && selectedTile.pureDistance >= selectedUnit.attackRange.x && selectedTile.pureDistance <= selectedUnit.attackRange.y && attackMode == true && validTarget(selectedUnit,selectedTile.unit)){ // Attack enemy
           conEnemy();
          }else if(selectedUnit.healer && selectedTile.unit && selectedTile.unit != selectedUnit && isAlly(selectedTile.unit.faction,activeFaction) == true && selectedTile.pureDistance == 1 && attackMode == true && validAssistTarget(selectedUnit,selectedTile.unit)){
           conHeal();
          }else if(!selectedUnit.healer && selectedTile.unit && selectedTile.unit != selectedUnit && isAlly(selectedTile.unit.faction,activeFaction) == true && selectedTile.pureDistance == 1 && attackMode == true && validAssistTarget(selectedUnit,selectedTile.unit)){
           conBuff();
          }else if(selectedUnit.canCapture && selectedTile.building && isAlly(selectedTile.building.faction,activeFaction) == false && selectedTile.pureDistance == 1 && attackMode == true){
           conBuilding();
          }else if(selectedUnit.canAttackCliffs && selectedTile.unit == null && selectedTile.terrain == TerrainType.cliffs && selectedTile.pureDistance == 1 && attackMode == true){
           conCliff();
          }else if(selectedUnit.canAttack && selectedTile.unit && selectedTile.unit != selectedUnit && isAlly(selectedTile.unit.faction,activeFaction) == false && validTarget(selectedUnit,selectedTile.unit)){ // Attack Fast!
           attemptFastAttack();
          }else if(selectedUnit.healer && selectedTile.unit && selectedTile.unit != selectedUnit && isAlly(selectedTile.unit.faction,activeFaction) == true && validAssistTarget(selectedUnit,selectedTile.unit)){ // Assist Fast!
           attemptFastHeal();
          }else if(!selectedUnit.healer && selectedTile.unit && selectedTile.unit != selectedUnit && isAlly(selectedTile.unit.faction,activeFaction) == true && validAssistTarget(selectedUnit,selectedTile.unit)){ // Assist Fast!
           attemptFastBuff();
          }else if(selectedUnit.canCapture && selectedTile.building && isAlly(selectedTile.building.faction,activeFaction) == false){ // Capture Fast!
           attemptFastCapture();
          }else if(selectedUnit.canAttackCliffs && selectedTile.unit == null && selectedTile.terrain == TerrainType.cliffs){ // Attack Cliff Fast!
           attemptFastCliffAttack();
          }else if(selectedTile.unit && selectedTile.unit.faction == activeFaction && selectedTile.unit.turnDone == false){ // The unit raycasted is on your team, and hasn't finished his turn.
           selectUnitInTile(true); // Call him back
          }else{ 
           deselect();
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

 /// <summary>
 /// Ends the selected unit's turn in place and clears the undo offer and selection.
 /// </summary>
 public virtual void waitCommand(){ // Make the selectedUnit wait in the place
  waitTextEffect.Stop();
  undoTextEffect.Stop();
  soundPool.Play(2);
  selectedUnit.turnDone = true;
  StartCoroutine(selectedUnit.freeze(0));
  undoAvailable = false;
  selectedUnit = null;
  selectedTile = null;
  showBottomRight = false;
  clearSteps();
  updateAvailableUnitCount();
  showTurnEnd();
 }

 public virtual void showTurnEnd(){
  // Raising the end-turn helper only for a human player once no units can act.
  if(players[activeFaction-1] == PlayerStatus.player && availableUnitCount == 0){
   if(endTurnHelper){
    Vector3 helperPosition = endTurnHelper.localPosition;
    helperPosition.y = 0;
    endTurnHelper.localPosition = helperPosition;
   }
  }
 }

 /// <summary>
 /// Moves the unit to the best tile from which the tapped enemy is in range, then attacks; if the
 /// target cannot be reached from any tile, selection is dropped.
 /// </summary>
 public virtual void attemptFastAttack(){
  Tile targetTile = selectedTile;
  // Reachability is computed from the unit's own tile; targetTile keeps the tap so it can be
  // restored.
  selectedTile = selectedUnit.myTile; // Population helper functions assume selectedTile is the genesis of their algorithm
  AIDetermineReachableTiles(selectedUnit.movementRange, (int)selectedUnit.attackRange.y, true);
  if(targetTile.reachable == true){
   bestTarget = targetTile.unit;
   // Units that cannot move and act are limited to attacking from where they stand.
   if(selectedUnit.canMoveAndAct == true){
    AIFindBestAttackPosition((int)selectedUnit.attackRange.y, 0);
   }else{
    bestTile = selectedUnit.myTile;
   }
   if(bestTile != selectedUnit.myTile){ // If there is a best tile to attack and it's not myTile, move there, then attack
    // autoCon makes the attack start once the move finishes, since moveCommand only begins the
    // move.
    autoCon = true;
    moveCommand(bestTile);
    selectedTile = bestTile;
   }else{ // If the unit is already in the optimal position to attack, directly perform attack w/o triggering movement
    goToAttackMode(false,false);
    selectedTile = targetTile;
    conEnemy();
   }
  }else{
   deselect();
  }
 }

 /// <summary>
 /// Same flow as attemptFastAttack with a fixed reach of 1, since healing needs adjacency.
 /// </summary>
 public virtual void attemptFastHeal(){
  Tile targetTile = selectedTile;
  selectedTile = selectedUnit.myTile; // Population helper functions assume selectedTile is the genesis of their algorithm
  AIDetermineReachableTiles(selectedUnit.movementRange, 1, true);
  if(targetTile.reachable == true){
   bestTarget = targetTile.unit;
   if(selectedUnit.canMoveAndAct == true){
    AIFindBestAttackPosition(1, 0);
   }else{
    bestTile = selectedUnit.myTile;
   }
   if(bestTile != selectedUnit.myTile){ // If there is a best tile to attack and it's not myTile, move there, then attack
    autoConHeal = true;
    moveCommand(bestTile);
    selectedTile = bestTile;
   }else{ // If the unit is already in the optimal position to attack, directly perform attack w/o triggering movement
    goToAttackMode(false,false);
    selectedTile = targetTile;
    conHeal();
   }
  }else{
   deselect();
  }
 }

 /// <summary>
 /// Same flow as attemptFastHeal, for units that buff allies instead of healing.
 /// </summary>
 public virtual void attemptFastBuff(){
  Tile targetTile = selectedTile;
  selectedTile = selectedUnit.myTile; // Population helper functions assume selectedTile is the genesis of their algorithm
  AIDetermineReachableTiles(selectedUnit.movementRange, 1, true);
  if(targetTile.reachable == true){
   bestTarget = targetTile.unit;
   if(selectedUnit.canMoveAndAct == true){
    AIFindBestAttackPosition(1, 0);
   }else{
    bestTile = selectedUnit.myTile;
   }
   if(bestTile != selectedUnit.myTile){ // If there is a best tile to attack and it's not myTile, move there, then attack
    autoConBuff = true;
    moveCommand(bestTile);
    selectedTile = bestTile;
   }else{ // If the unit is already in the optimal position to attack, directly perform attack w/o triggering movement
    goToAttackMode(false,false);
    selectedTile = targetTile;
    conBuff();
   }
  }else{
   deselect();
  }
 }

 /// <summary>
 /// Capture ignores canMoveAndAct, so any capturing unit may move and then capture in one tap.
 /// </summary>
 public virtual void attemptFastCapture(){
  Tile targetTile = selectedTile;
  selectedTile = selectedUnit.myTile; // Population helper functions assume selectedTile is the genesis of their algorithm
  AIDetermineReachableTiles(selectedUnit.movementRange, 1, true);
  if(targetTile.reachable == true){
   bestCapture = targetTile;
   AIFindBestCapturePosition(1);
   if(bestTile == null){ // No free tile beside the building: drop the selection as for a building out of reach
    deselect();
   }else if(bestTile != selectedUnit.myTile){ // If there is a best tile to attack and it's not myTile, move there, then attack
    autoConBuilding = true;
    moveCommand(bestTile);
    selectedTile = bestTile;
   }else{ // If the unit is already in the optimal position to attack, directly perform attack w/o triggering movement
    goToAttackMode(false,false);
    selectedTile = targetTile;
    conBuilding();
   }
  }else{
   deselect();
  }
 }

}
