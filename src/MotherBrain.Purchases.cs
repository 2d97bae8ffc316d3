/*
 * Handles recruiting units for human and AI factions, along with helpers for targeting, legend
 * music, global legend perks, the unit info panel and a medic-style AI turn. For a human buyer,
 * considerPurchase prices the unit into truePrice and lays out the price label. confirmPurchase
 * then spawns the unit on selectedTile, and the finalizePurchase coroutine charges truePrice and
 * walks the unit out. For the AI, AIPurchaseUnits scores every prefab into
 * priceLists[activeFaction - 1].priority, blocks options by setting them to -1000, and picks a
 * tile through AIFindThreatsFromTile. It then charges the faction and starts finalizeAIPurchase.
 * Per-faction arrays are zero-based and indexed by activeFaction - 1, while prefab index, UnitType
 * value and buildPositions index are treated as the same number.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

public partial class MotherBrain : MonoBehaviour {

	/// <summary>
	/// A defender is attackable when the attacker's attackValues entry for the defender's unit type
	/// has a nonzero damage.y.
	/// </summary>
	public virtual bool validTarget(Unit attacker, Unit defender){
		return attacker.attackValues[(int)defender.unitType].damage.y != 0;	
	}

	public virtual bool validAssistTarget(Unit attacker, Unit defender){
		// && binds tighter than ||, so either pairing is enough: a human helper with a human
		// defender, or a mechanical helper with a mechanical defender.
		return attacker.canAssistHumans && defender.isHuman || attacker.canAssistMechanical && defender.isMechanical;
	}

	/// <summary>
	/// Plays the music of the active faction's legend; legends is zero-based while factions start
	/// at 1. The clip is swapped and restarted only when it differs from the current one, so
	/// repeated calls leave playing music alone.
	/// </summary>
	public virtual void startMusic(){
		fadeMusic = false;
		LegendEnum theLegend = legends[activeFaction - 1];

		if (theLegend != LegendEnum.empty){
			AudioClip newClip = (AudioClip) Resources.Load(DB.legends[(int)theLegend].music);
			if (musicSpeaker.clip != newClip){
				musicSpeaker.Stop();
				musicSpeaker.clip = newClip;
				// Kept so FadeMusic can fade at the same scale this clip was started with.
				mostRecentAdjust = DB.legends[(int)theLegend].musicVolumeAdjust;
				// For example, master 0.8, music 0.5 and legend adjust 1.2 give a starting volume
				// of 0.48.
				musicSpeaker.volume = 1.0f * DB.masterVolume * DB.musicVolume * DB.legends[(int)theLegend].musicVolumeAdjust;
				musicSpeaker.Play();
				lastLoadedMusic = DB.legends[(int)theLegend].music;
			}
		}
	}

	public virtual void FadeMusic(){
		if (fadeMusic){
			// Each call subtracts deltaTime times the same product used in startMusic, so a clip
			// started at 0.48 falls 0.48 per second of frames and reaches zero in about one second
			// if called every frame.
			musicSpeaker.volume = musicSpeaker.volume - Time.deltaTime * DB.masterVolume * DB.musicVolume * mostRecentAdjust;
		}
	}

	/// <summary>
	/// Adds every global effect from each faction's legend perks onto that faction's arrays. A perk
	/// counts when it is unlocked or forceUnlock is true, and factions whose legend power is off
	/// are skipped. Values are added to what the arrays already hold, so each call stacks on the
	/// current totals.
	/// </summary>
	public virtual void applyGlobalPerks(bool forceUnlock){
		for (int i = 0; i < legends.Length; i ++){
			// The legend enum value is used directly as the index into DB.legends.
			int countNum = (int) legends[i];
			if (countNum != (int)LegendEnum.empty){
				if (legendPowers[i] != LegendPowerSetting.off){
					for (int j = 0; j < DB.legends[countNum].perkList.Length; j ++){
						if (DB.legends[countNum].perkList[j].unlocked == true || forceUnlock == true){
							for (int k = 0; k < DB.legends[countNum].perkList[j].effects.Length; k ++){
								if (DB.legends[countNum].perkList[j].effects[k].globalEffect == true){
									if (DB.legends[countNum].perkList[j].effects[k].buffType == BuffType.wagonPower){
										// The int cast truncates the result: 10 plus a power of
										// 2.5 gives 12.
										wagonHealingPower[i] = (int) (wagonHealingPower[i] + DB.legends[countNum].perkList[j].effects[k].power);
									}
									else if (DB.legends[countNum].perkList[j].effects[k].buffType == BuffType.dayIncome){
										dayIncome[i] += DB.legends[countNum].perkList[j].effects[k].power;
									}
									else if (DB.legends[countNum].perkList[j].effects[k].buffType == BuffType.nightIncome){
										nightIncome[i] += DB.legends[countNum].perkList[j].effects[k].power;
									}
									else if (DB.legends[countNum].perkList[j].effects[k].buffType == BuffType.chuckBuildings){
										resupplyFromStructures[i] = true;
									}
									else if (DB.legends[countNum].perkList[j].effects[k].buffType == BuffType.structureShielding){
										// Shielding, graveyard armor and price effects subtract
										// power, while the income, healing and wagon effects add
										// it.
										structureShields[i] -= DB.legends[countNum].perkList[j].effects[k].power;
									}
									else if (DB.legends[countNum].perkList[j].effects[k].buffType == BuffType.healingGraveyards){
										graveyardHeals[i] = (int) (graveyardHeals[i] + DB.legends[countNum].perkList[j].effects[k].power);
									}
									else if (DB.legends[countNum].perkList[j].effects[k].buffType == BuffType.graveyardArmor){
										graveyardArmor[i] -= DB.legends[countNum].perkList[j].effects[k].power;
									}
									else if (DB.legends[countNum].perkList[j].effects[k].buffType == BuffType.price){
										if (DB.legends[countNum].perkList[j].effects[k].effectAllUnits == true){
											// considerPurchase multiplies the base price by
											// priceMod, so a power of 0.1 on a priceMod of 1.0
											// makes that unit cost 90% of its base.
											for (int m = 0; m < priceLists[i].priceMod.Length; m ++){											
												priceLists[i].priceMod[m] -= DB.legends[countNum].perkList[j].effects[k].power;
											}
										}
										else{
											// Without effectAllUnits, only the one unit type named
											// by the effect gets cheaper.
											UnitType theType = DB.legends[countNum].perkList[j].effects[k].unitType;
											priceLists[i].priceMod[(int)theType] -= DB.legends[countNum].perkList[j].effects[k].power;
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
	/// Shows the selected unit in the bottom-right panel. It first returns every preview to the
	/// panel root at z -2, then brings only the preview for this unit type forward to z 0, so the
	/// preview for that type must exist.
	/// </summary>
	public virtual void updateInfoPanel(Unit theSelectedUnit){
		showBottomRight = true;

		for (int i = 0; i < unitPreviews.Length; i ++){
			if (unitPreviews[i]){
				unitPreviews[i].myTransform.parent = infoPanelIconRoot;
				unitPreviews[i].myTransform.localPosition = new Vector3(0, 0.5f, -2);
				unitPreviews[i].stopAllAnimators();		
			}
		}

		// The snake oil badge and both arrows show only while turns remain, with the count as
		// text.
		if (theSelectedUnit.snakeOilTurns > 0){
			infoPanelSnakeOilAnimator.enabled = true;
			infoPanelSnakeOilArrow[0].enabled = true;
			infoPanelSnakeOilArrow[1].enabled = true;
			infoPanelSnakeOilText.text = theSelectedUnit.snakeOilTurns.ToString();
		}
		else{
			infoPanelSnakeOilAnimator.enabled = false;
			infoPanelSnakeOilArrow[0].enabled = false;
			infoPanelSnakeOilArrow[1].enabled = false;
		}


		Vector3 tempPos = unitPreviews[(int)theSelectedUnit.unitType].myTransform.localPosition;
		tempPos.z = 0.0f;
		unitPreviews[(int)theSelectedUnit.unitType].myTransform.localPosition = tempPos;
		// A mcgraw in nightOnly werewolf mode gets a west-facing preview in the same mode.
		if (theSelectedUnit.unitType == UnitType.mcgraw && theSelectedUnit.werewolfMode == WerewolfMode.nightOnly){
			unitPreviews[(int)theSelectedUnit.unitType].facingDirection = FacingDirection.west;
			unitPreviews[(int)theSelectedUnit.unitType].werewolfMode = WerewolfMode.nightOnly;
		}
		unitPreviews[(int)theSelectedUnit.unitType].faction = theSelectedUnit.faction;
		unitPreviews[(int)theSelectedUnit.unitType].updateFacingArt();
		unitPreviews[(int)theSelectedUnit.unitType].updateFactionArt();

		// Each label is written to two entries with identical text: 0 and 1 for the name, 2 and 3
		// for health.
		unitInfoText[0].text = theSelectedUnit.displayName;
		unitInfoText[1].text = unitInfoText[0].text;

		// Health is always shown out of a fixed 100.
		unitInfoText[2].text = "HP: " + theSelectedUnit.health + "/100";
		unitInfoText[3].text = unitInfoText[2].text;
	}

	/// <summary>
	/// Runs after the human chooses where the bought unit goes. It charges truePrice as computed in
	/// considerPurchase, frees the building tile the unit was parked on, and snaps the unit there.
	/// After 0.1 s it walks the unit to selectedTile. lockInput is set here and not cleared in this
	/// method.
	/// </summary>
	public virtual IEnumerator finalizePurchase (){
		clearSteps();
		money[activeFaction - 1] -= truePrice;
		soundPool.Play(39);
		selectedUnit.myTile.building.jiggle("pulse");
		selectedUnit.myTile.unit = null;
		lockInput = true;
		UpdateMasterUnitArray();

		selectedUnit.myTransform.position = selectedUnit.myTile.myTransform.position;

		yield return new WaitForSeconds(0.1f);
		moveInProgress = true;
		// A one-entry path, so walkPath moves the unit straight to the chosen tile. The unit's
		// tile links are updated only after the walk starts.
		selectedUnit.animationPath[0] = selectedTile;
		selectedUnit.walkPath();
		selectedTile.unit = selectedUnit;
		selectedUnit.myTile = selectedTile;
	}

	/// <summary>
	/// AIPurchaseUnits has already charged the faction and claimed the tile, so only the delayed
	/// walk is left here.
	/// </summary>
	public virtual IEnumerator finalizeAIPurchase (Unit theUnit, Tile tileToWalkTo){
		yield return new WaitForSeconds(0.1f);
		moveInProgress = true;
		theUnit.animationPath[0] = tileToWalkTo;
		theUnit.walkPath();
	}


	/// <summary>
	/// Spawns the considered unit for the active faction out of sight at (-10, 0, -10) and gives it
	/// legend perks unless in editor mode. It puts the unit on selectedTile, then calculateSteps(1,
	/// true, false) lists where it may step. Money is not taken until finalizePurchase.
	/// </summary>
	public virtual void confirmPurchase(){
		soundPool.Play(2);

		StartCoroutine(closeUnitPurchaseUI());


		tempGO = (GameObject) Instantiate(unitPrefabs[(int)consideringPurchase.unitType]);
		selectedUnit = (Unit) tempGO.GetComponent(typeof(Unit));
		selectedUnit.faction = activeFaction;
		selectedUnit.updateFactionArt();
		tempGO.transform.position = new Vector3(-10, 0, -10);
		if (editorMode == false){
			selectedUnit.applyPerks((int) legends[selectedUnit.faction - 1], DB.allUpgradesActive);		
		}
		evaluateDayNightEffects(false, selectedUnit);
		selectedUnit.myTile = selectedTile;
		selectedTile.unit = selectedUnit;
		calculateSteps(1, true, false);
		finalizingPurchase = true;
	}

	public virtual void deselectPurchase(){
		soundPool.Play(1);
		// Clearing consideringPurchase and thawing every preview undoes considerPurchase's freeze.
		consideringPurchase = null;
		for (int i = 0; i < unitPreviews.Length; i ++){
			if (unitPreviews[i]) unitPreviews[i].thaw();
		}

		recruitTextEffect.Stop();
		showUnitPrice = false;
		showDescriptionWindow = false;

	}

	/// <summary>
	/// Freezes every preview except the chosen one and shows its price. For example, a base price
	/// of 300 with priceMod 0.85 gives truePrice 255 after int truncation.
	/// </summary>
	public virtual void considerPurchase(Unit whichUnit){
		soundPool.Play(0);
		consideringPurchase = whichUnit;
		for (int i = 0; i < unitPreviews.Length; i ++){
			if (unitPreviews[i]) StartCoroutine(unitPreviews[i].freeze(0.0f));
		}

		whichUnit.thaw();

		showUnitPrice = true;
		showDescriptionWindow = true;

		truePrice = (int) (DB.baseUnitPrices[(int)whichUnit.unitType].price * priceLists[activeFaction - 1].priceMod[(int)whichUnit.unitType]);
		unitBuyNameText[0].text = whichUnit.displayName + ", $" + truePrice;
		// Measures the label with and without the " $price" part. The name is then shifted left of
		// the anchor by half the difference, so the combined name and price sit centred on it.
		float oldWidth = unitBuyNameTextRenderer.bounds.size.x;
		unitBuyNameText[0].text = whichUnit.displayName + ",";
		float newWidth = unitBuyNameTextRenderer.bounds.size.x;
		float widthDelta = (oldWidth - newWidth) * 0.5f;
		float newDeltaPosition = unitPurchaseAnchor.position.x - widthDelta;
		Vector3 tempPos = unitBuyName[0].position;
		tempPos.x = newDeltaPosition;
		unitBuyName[0].position = tempPos;
		float newBuy = unitBuyName[0].position.x;
		Vector3 updateBuy = unitBuyName[1].position;
		updateBuy.x = newBuy;
		unitBuyName[1].position = updateBuy;

		// Entries 1 and 3 repeat the text and x position of entries 0 and 2.
		unitBuyNameText[1].text = unitBuyNameText[0].text;
		unitBuyNameText[2].text = " $" + truePrice;
		unitBuyNameText[3].text = unitBuyNameText[2].text;


		// The price label starts at the right edge of the name text as measured after the shift.
		float newCostMin = unitBuyNameTextRenderer.bounds.max.x;
		Vector3 tempBuyPos = unitBuyName[2].position;
		tempBuyPos.x = newCostMin;
		unitBuyName[2].position = tempBuyPos;
		float newCostMax = unitBuyName[2].position.x;
		Vector3 newCost = unitBuyName[3].position;
		newCost.x = newCostMax;
		unitBuyName[3].position = newCost;

		// Affordable units get price material 0 and the recruit effect; unaffordable ones get
		// material 1 and no effect.
		if (truePrice <= money[activeFaction - 1]){
			priceTextRenderer.material = priceMaterials[0];
			recruitTextEffect.Play(whichUnit.myTransform.position);
		}
		else{
			priceTextRenderer.material = priceMaterials[1];
			recruitTextEffect.Stop();
		}

		dialogText.printText(whichUnit.description);
	}



	/// <summary>
	/// The shop runs as OpenPurchaseWindowGenerator (MotherBrain.Generators.cs): it claims a slot for each
	/// unit the building may make.
	/// </summary>
	public virtual IEnumerator openUnitPurchaseUI(Building whichBuilding){
		return new OpenPurchaseWindowGenerator(whichBuilding, this).GetEnumerator();
	}

	/// <summary>
	/// Puts the purchase anchor back to 0.8 scale, returns every preview thawed to the info panel
	/// root, and wipes every purchase slot.
	/// </summary>
	public virtual void releaseAllUnitPreviews(){
		unitPurchaseAnchor.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		for (int i = 0; i < unitPreviews.Length; i ++){
			if (unitPreviews[i]){
				unitPreviews[i].myTransform.parent = infoPanelIconRoot;
				unitPreviews[i].myTransform.localPosition = new Vector3(0, 0.5f, -2);
				unitPreviews[i].thaw();
				unitPreviews[i].stopAllAnimators();
			}
		}

		for (int i = 0; i < unitPurchaseSlots.Length; i ++){
			unitPurchaseSlots[i].wipe();
		}
	}

	/// <summary>
	/// Hides the window flags at once, and only after 0.15 s shrinks the anchor to a tiny non-zero
	/// scale and leaves purchase mode.
	/// </summary>
	public virtual IEnumerator closeUnitPurchaseUI(){
		soundPool.Play(1);
		recruitTextEffect.Stop();
		showCancelButton = false;
		showUnitPurchaseWindow = false;
		showUnitPrice = false;
		showDescriptionWindow = false;
		yield return new WaitForSeconds(0.15f);
		if (unitPurchaseAnchor.localScale.x > 0) unitPurchaseAnchor.localScale = new Vector3(0.0001f, 0.0001f, 0.0001f);
		unitPurchaseMode = false;
	}


	public virtual void AIPurchaseUnits(){
		// Counts the active faction's living units; the count drives both the adjustment rules and
		// the saving check further down.
		int theCount = 0;

		int i;
		for (i = 0; i < masterUnitArray.Length; i ++){
			if (masterUnitArray[i]){
				if (masterUnitArray[i].faction == activeFaction){
					theCount ++;
				}
			}
		}



		purchaseDelay = 0.8f;
		for (i = 0; i < unitPrefabs.Length; i ++){

			// Each prefab starts from its base priority. This index is also used as the UnitType
			// index for priority, priceMod and buildPositions.
			Unit tempUnit = (Unit) unitPrefabs[i].GetComponent(typeof(Unit));
			priceLists[activeFaction - 1].priority[i] = tempUnit.priorityInfo.basePriority;

			for (int j = 0; j < tempUnit.priorityInfo.adjustments.Length; j ++){
				// The unit-count adjustment sits inside the loop over masterUnitArray, so it is
				// added once per non-null entry. With 5 units, a limit of 8 and an adjustment of
				// 10, priority rises by 50.
				for (int k = 0; k < masterUnitArray.Length; k ++){
					if (masterUnitArray[k]){
						if (tempUnit.priorityInfo.adjustments[j].totalUnitCountLessThan > 0 && theCount < tempUnit.priorityInfo.adjustments[j].totalUnitCountLessThan){
							priceLists[activeFaction - 1].priority[i] += tempUnit.priorityInfo.adjustments[j].adjustment;
						}
						else if (tempUnit.priorityInfo.adjustments[j].whichUnit == masterUnitArray[k].unitType){
							// Groups as (enemyHas and the unit is not allied) or (alreadyHave and
							// the unit is ours), adding the adjustment once per matching unit.
							if (tempUnit.priorityInfo.adjustments[j].enemyHas == true && isAlly(masterUnitArray[k].faction, activeFaction) == false || tempUnit.priorityInfo.adjustments[j].alreadyHave == true && masterUnitArray[k].faction == activeFaction){
								priceLists[activeFaction - 1].priority[i] += tempUnit.priorityInfo.adjustments[j].adjustment;
							}								
						}
					}
				}
			}


			//never get an extra legend
			for (int j = 0; j < masterUnitArray.Length; j ++){
				if (masterUnitArray[j]){
					// Owning any legend blocks every legend prefab.
					if (masterUnitArray[j].legend == true && masterUnitArray[j].faction == activeFaction && tempUnit.legend == true){
						priceLists[activeFaction - 1].priority[i] = -1000;
					}
				}
			}
			if (legends[activeFaction - 1] != LegendEnum.empty && tempUnit.legend == true){
				// A faction with an assigned legend may only buy that legend's prefab.
				if (i != DB.legends[(int)legends[activeFaction - 1]].unitPrefab) priceLists[activeFaction - 1].priority[i] = -1000;
			}

			//purchase priority adjusted (increased) if we have a surplus of money
			if (money[activeFaction - 1] >= 2100){
				// Every prefab gains 30 priority once the faction holds 2100 or more.
				priceLists[activeFaction - 1].priority[i] += 30;
			}

		}

		for (i = 0; i < unitPermissions.Length; i ++){
			// Permission entries block a unit type. The LEGEND entry stands for whichever prefab
			// the faction's legend uses.
			if (unitPermissions[i].whichUnit != UnitType.LEGEND){
				if (unitPermissions[i].allowed[activeFaction - 1] == false){
					priceLists[activeFaction - 1].priority[(int)unitPermissions[i].whichUnit] = -1000;
				}
			}
			else{
				if (legends[activeFaction - 1] != LegendEnum.empty){
					if (unitPermissions[i].allowed[activeFaction - 1] == false){
						priceLists[activeFaction - 1].priority[DB.legends[(int)legends[activeFaction - 1]].unitPrefab] = -1000;
					}
				}
			}

		}

		for (i = 0; i < buildPositions.Length; i ++){
			for (int j = 0; j < buildPositions[i].validTiles.Length; j ++){
				// The build tile lists are rebuilt from scratch on each call.
				buildPositions[i].validTiles[j] = null;
			}
		}

		//check to see which unit-making buildings we have
		GameObject[] buildings = GameObject.FindGameObjectsWithTag("Building");
		bool hasSteam = false;

		// For every own building and every prefab built there, each empty and passable neighbour
		// is recorded. hasSteam becomes true when an own steamworks builds at least one prefab.
		for (i = 0; i < buildings.Length; i ++){
			Building tempBuilding = (Building) buildings[i].GetComponent(typeof(Building));
			if (tempBuilding){
				if (tempBuilding.faction == activeFaction){
					for (int j = 0; j < unitPrefabs.Length; j ++){
						Unit tempUnit = (Unit) unitPrefabs[j].GetComponent(typeof(Unit));
						if (tempUnit.buildsAt == tempBuilding.buildingType){
							if (tempBuilding.myTile.north){
								if (validStandingPosition(tempBuilding.myTile.north, tempUnit)){
									addBuildPosition(tempBuilding.myTile.north, tempUnit.unitType);
								}
							}
							if (tempBuilding.myTile.east){
								if (validStandingPosition(tempBuilding.myTile.east, tempUnit)){
									addBuildPosition(tempBuilding.myTile.east, tempUnit.unitType);
								}
							}
							if (tempBuilding.myTile.west){
								if (validStandingPosition(tempBuilding.myTile.west, tempUnit)){
									addBuildPosition(tempBuilding.myTile.west, tempUnit.unitType);
								}
							}
							if (tempBuilding.myTile.south){
								if (validStandingPosition(tempBuilding.myTile.south, tempUnit)){
									addBuildPosition(tempBuilding.myTile.south, tempUnit.unitType);
								}
							}
							if (tempBuilding.buildingType == BuildingType.steamworks) hasSteam = true;
						}
					}
				}
			}
		}



		for (i = 0; i < buildPositions.Length; i ++){
			// A type whose first slot is empty has no tile at all, so it cannot be bought.
			if (buildPositions[i].validTiles[0] == null){
				priceLists[activeFaction - 1].priority[i] = -1000;
			}
		}

		int bestPriority = -1;
		// Picks the highest positive priority, and ties keep the lower index because the test is
		// strict. Priorities [0, 40, 55, 55] select index 2.
		for (i = 0; i < priceLists[activeFaction - 1].priority.Length; i ++){
			if (priceLists[activeFaction - 1].priority[i] > 0){
				if (bestPriority == -1){
					bestPriority = i;
				}
				else if (priceLists[activeFaction - 1].priority[bestPriority] < priceLists[activeFaction - 1].priority[i]){
					bestPriority = i;
				}
			}
		}
		//if rich and open for evolution, conditionally consider masters
		bool incomingMaster = false;

		// With 8 or more units, a steamworks, and best index 5 or 6, this estimates next income.
		// That is own buildings plus handicap, times 100, times the current day or night rate. If
		// the faction cannot afford the unit now but could after that income, every option is
		// blocked so the money is saved. With 10 buildings, a rate of 1.0, 800 money and a cost of
		// 1500, the estimate is 1800, so it saves.
		if (theCount >= 8){		
			if (bestPriority != -1 && hasSteam == true){
				if (bestPriority == 5 || bestPriority == 6){
					int upVotePoints = 0;
					int treasuryCount = 0;
					buildings = GameObject.FindGameObjectsWithTag("Building");
					for (i = 0; i < buildings.Length; i ++){
						Building tempBuilding = (Building) buildings[i].GetComponent(typeof(Building));
						if (tempBuilding){
							if (tempBuilding.faction == activeFaction){
								treasuryCount ++;
							}
						}
					}
					treasuryCount += handicap[activeFaction - 1];
					if (treasuryCount > 0){
						if (day == true){
							upVotePoints = (int) (treasuryCount * 100 * dayIncome[activeFaction - 1]);
						}
						else{
							upVotePoints = (int) (treasuryCount * 100 * nightIncome[activeFaction - 1]);
						}
					}
					int evolutionCost = (int) (DB.baseUnitPrices[bestPriority].price * priceLists[activeFaction - 1].priceMod[bestPriority]);
					int tempMoney = money[activeFaction - 1] + upVotePoints;
					if (tempMoney >= evolutionCost && money[activeFaction - 1] < evolutionCost){
						incomingMaster = true;
					}
				}
			}
		}

		for (i = 0; i < unitPrefabs.Length; i ++){
			Unit tempUnit = (Unit) unitPrefabs[i].GetComponent(typeof(Unit));
			int tempCost = (int) (DB.baseUnitPrices[i].price * priceLists[activeFaction - 1].priceMod[i]);
			// Unaffordable prefabs are blocked, and when incomingMaster is set every prefab is
			// blocked.
			if (tempCost > money[activeFaction - 1] || incomingMaster == true){
				priceLists[activeFaction - 1].priority[i] = -1000;
			}
		}

		bestPriority = -1;
		for (i = 0; i < priceLists[activeFaction - 1].priority.Length; i ++){
			if (priceLists[activeFaction - 1].priority[i] > 0){
				if (bestPriority == -1){
					bestPriority = i;
				}
				else if (priceLists[activeFaction - 1].priority[bestPriority] < priceLists[activeFaction - 1].priority[i]){
					bestPriority = i;
				}
			}
		}
		// When nothing scores above zero, the AI buys nothing and ends the turn unless a turn end
		// is already under way.
		if (bestPriority != -1){
			tempGO = (GameObject) Instantiate(unitPrefabs[bestPriority]);
			selectedUnit = (Unit) tempGO.GetComponent(typeof(Unit));
			selectedUnit.faction = activeFaction;
			selectedUnit.updateFactionArt();
			tempGO.transform.position = new Vector3(-10, 0, -10);
			if (editorMode == false){
				selectedUnit.applyPerks((int) legends[selectedUnit.faction - 1], DB.allUpgradesActive);		
			}
			// Starting far below any expected score lets the first tile set the benchmark. Later
			// tiles replace it only by scoring strictly higher.
			bestStoredComparisonScore = -10000;
			Tile foundSpot = null;
			for (i = 0; i < buildPositions[bestPriority].validTiles.Length; i ++){
				if (buildPositions[bestPriority].validTiles[i] != null){
					if (foundSpot == null){
						foundSpot = buildPositions[bestPriority].validTiles[i];
						AIFindThreatsFromTile(foundSpot);
					}
					else if (AIFindThreatsFromTile(buildPositions[bestPriority].validTiles[i]) == true){
						foundSpot = buildPositions[bestPriority].validTiles[i];
					}
				}
			}
			// foundSpot is not null here, because a type with an empty first slot was blocked
			// earlier.
			cameraCenter(foundSpot.myTransform.position);

			// AIFindThreatsFromTile clears these links when it finishes, so they are set again for
			// the chosen tile.
			selectedUnit.myTile = foundSpot;
			foundSpot.unit = selectedUnit;
			// The unit starts its walk from the first own building of its build type, checked
			// north, east, west, then south.
			if (foundSpot.north && foundSpot.north.building && foundSpot.north.building.faction == activeFaction && foundSpot.north.building.buildingType == selectedUnit.buildsAt){
				foundSpot.north.building.jiggle("pulse");
				selectedUnit.myTransform.position = foundSpot.north.myTransform.position;
			}
			else if (foundSpot.east && foundSpot.east.building && foundSpot.east.building.faction == activeFaction && foundSpot.east.building.buildingType == selectedUnit.buildsAt){
				foundSpot.east.building.jiggle("pulse");
				selectedUnit.myTransform.position = foundSpot.east.myTransform.position;
			}
			else if (foundSpot.west && foundSpot.west.building && foundSpot.west.building.faction == activeFaction && foundSpot.west.building.buildingType == selectedUnit.buildsAt){
				foundSpot.west.building.jiggle("pulse");
				selectedUnit.myTransform.position = foundSpot.west.myTransform.position;
			}
			else if (foundSpot.south && foundSpot.south.building && foundSpot.south.building.faction == activeFaction && foundSpot.south.building.buildingType == selectedUnit.buildsAt){
				foundSpot.south.building.jiggle("pulse");
				selectedUnit.myTransform.position = foundSpot.south.myTransform.position;
			}

			// Charged with the same base price times priceMod used for the affordability check.
			money[activeFaction - 1] = (int) (money[activeFaction - 1] - DB.baseUnitPrices[(int)selectedUnit.unitType].price * priceLists[activeFaction - 1].priceMod[(int)selectedUnit.unitType]);
	
			finalizingPurchase = true;
			StartCoroutine(finalizeAIPurchase(selectedUnit, foundSpot));
			UpdateMasterUnitArray();
		}
		else if (!turnEnding) StartCoroutine(endTurn(true));
	}

	public virtual bool validStandingPosition(Tile theTile, Unit theUnit){
		// A movement cost of 99 rules the terrain out, as does any building or unit already on the
		// tile.
		return theUnit.movementCosts[(int)theTile.terrain] != 99 && !theTile.building && !theTile.unit;
	}

	/// <summary>
	/// Fills the first empty slot, and setting i to Length stops the loop. When every slot is full
	/// the tile is dropped. A tile next to two qualifying buildings is added once per building.
	/// </summary>
	public virtual void addBuildPosition(Tile theTile, UnitType unitType){
		for (int i = 0; i < buildPositions[(int)unitType].validTiles.Length; i ++){
			if (buildPositions[(int)unitType].validTiles[i] == null){
				buildPositions[(int)unitType].validTiles[i] = theTile;
				i = buildPositions[(int)unitType].validTiles.Length;
			}	
		}
	}

	/// <summary>
	/// Scores a spawn tile by placing selectedUnit there with canCapture forced on and attackRange
	/// (1,1). It runs a 40-step reach search and AIFindClosestAnything, which leaves its score in
	/// storedComparisonScore. The unit's capture flag and range are then restored and the tile
	/// links cleared. It returns true only when the score beats bestStoredComparisonScore, which it
	/// then raises.
	/// </summary>
	public virtual bool AIFindThreatsFromTile(Tile whichTile){
		selectedTile = whichTile;
		selectedUnit.myTile = whichTile;
		whichTile.unit = selectedUnit;


		bool initialCaptureStatus = selectedUnit.canCapture;
		selectedUnit.canCapture = true;
		Vector2 rangeBackUp = selectedUnit.attackRange;
		selectedUnit.attackRange = new Vector2(1, 1);
		//find the threat level (extra movement to "park" to the unit)
		AIDetermineReachableTiles(40, 1, false);

		AIFindClosestAnything();

		selectedUnit.canCapture = initialCaptureStatus;
		selectedUnit.attackRange = rangeBackUp;
		whichTile.unit = null;
		selectedUnit.myTile = null;
		selectedTile = null;
		if (storedComparisonScore > bestStoredComparisonScore){
			bestStoredComparisonScore = storedComparisonScore;
			return true;
		}
		else return false;
	}



	/// <summary>
	/// Runs one AI step for a healer, based on its state. Waiting units choose a heal target or a
	/// destination. Moving units that have finished walking heal, capture or end their turn.
	/// </summary>
	public virtual void doctorAI(){
		
		if (selectedUnit.state == AIState.waiting){


			//wounded units, search for healing first
			AIDetermineReachableTiles(selectedUnit.movementRange, (int) selectedUnit.attackRange.y, true);
			// Heal targets are searched within movement range plus attack range.
			AIFindBestHealTarget(true);
			if (bestTarget){
				selectedUnit.defending = false;
				selectedUnit.calculateHealing(bestTarget);
				// A unit that cannot both move and act heals from where it stands.
				if (!selectedUnit.canMoveAndAct){
					selectedUnit.state = AIState.acting;
					StartCoroutine(heal(selectedUnit, bestTarget, true));
					bestTarget = null;
				}
				else{
					AIFindBestAttackPosition(1, 3);
					if (bestTile == null) print("that bug showed up, bestTile was empty");
					// When no better tile exists, or it is the current tile, the unit heals in
					// place.
					if (bestTile && bestTile != selectedUnit.myTile){
						cameraCenter(bestTile.myTransform.position);
						generatePath(bestTile, selectedUnit);
						selectedUnit.walkPath();
						selectedUnit.state = AIState.moving;

						selectedUnit.myTile.unit = null;
						selectedUnit.myTile = bestTile;
						bestTile.unit = selectedUnit;
					}
					else{
						selectedUnit.state = AIState.acting;
						StartCoroutine(heal(selectedUnit, bestTarget, true));
						bestTarget = null;
					}
				}
			}
			else if (bestTarget == null){
				if (!selectedUnit.defending){
					// With no one to heal and not defending, the unit looks for a target within a
					// 40-step search to walk toward.
					AIDetermineReachableTiles(40, 1, false);
					AIFindBestTarget(true);
					if (bestTarget){
						bool pass = false;
						AIFindBestAttackPosition(1, 3);
						if (bestTile){
							// Targets more than 8 move cost away get a full path. The unit then
							// walks to whatever tile truncatePath returns, and ends its turn if
							// that is null.
							if (bestTile.moveCost > 8){
								generatePath(bestTile, selectedUnit);
								bestTile = selectedUnit.truncatePath();
								if (bestTile){
									cameraCenter(bestTile.myTransform.position);
									selectedUnit.walkPath();
									selectedUnit.state = AIState.moving;

									selectedUnit.myTile.unit = null;
									selectedUnit.myTile = bestTile;
									bestTile.unit = selectedUnit;
								}
								else{
									selectedUnit.turnDone = true;
									StartCoroutine(selectedUnit.freeze(0.0f));
									selectedUnit = null;
									if (nextUnitDelay < 0.1f) nextUnitDelay = 0.1f;
								}			
								bestTarget = null;
								bestCapture = null;
							}
							else{
								// Nearer targets take the second search below instead.
								pass = true;
							}
						}
						else{
							// No tile to stand on near the target: the turn ends here.
							selectedUnit.turnDone = true;
							StartCoroutine(selectedUnit.freeze(0.0f));
							selectedUnit = null;
							if (nextUnitDelay < 0.1f) nextUnitDelay = 0.1f;
							bestTarget = null;
						}
						if (pass){
							// attackRange.y is 5 only during this search and 1 after it.
							selectedUnit.attackRange.y = 5;
							AIFindBestAttackPosition(5, 3);
							selectedUnit.attackRange.y = 1;
							if (bestTile){
								generatePath(bestTile, selectedUnit);
								bestTile = selectedUnit.truncatePath();
							}
							if (bestTile){
								cameraCenter(bestTile.myTransform.position);
								selectedUnit.walkPath();
								selectedUnit.state = AIState.moving;

								selectedUnit.myTile.unit = null;
								selectedUnit.myTile = bestTile;
								bestTile.unit = selectedUnit;
							}
							else{
								selectedUnit.turnDone = true;
								StartCoroutine(selectedUnit.freeze(0.0f));
								selectedUnit = null;
								if (nextUnitDelay < 0.1f) nextUnitDelay = 0.1f;
							}			
							bestTarget = null;
							bestCapture = null;
						}
					}
					else{
						// Each way a turn ends marks it done, freezes the unit, drops the
						// selection, and makes nextUnitDelay at least 0.1.
						selectedUnit.turnDone = true;
						StartCoroutine(selectedUnit.freeze(0.0f));
						selectedUnit = null;
						if (nextUnitDelay < 0.1f) nextUnitDelay = 0.1f;
					}
				}
				else{
					selectedUnit.turnDone = true;
					StartCoroutine(selectedUnit.freeze(0.0f));
					selectedUnit = null;
					if (nextUnitDelay < 0.1f) nextUnitDelay = 0.1f;
				}
			}
		}
		else if (selectedUnit.state == AIState.moving && selectedUnit.walkingPath == false){
			// After the walk, a kept heal target comes before a kept capture; with neither, the
			// turn ends.
			if (bestTarget){
				selectedUnit.state = AIState.acting;
				StartCoroutine(heal(selectedUnit, bestTarget, true));
				bestTarget = null;
			}
			else if (bestCapture){
				selectedUnit.state = AIState.acting;
				StartCoroutine(capture(selectedUnit, bestCapture.building, true));
				bestCapture = null;
			}
			else{
				selectedUnit.turnDone = true;			
				StartCoroutine(selectedUnit.freeze(0.0f));
				selectedUnit = null;
				if (nextUnitDelay < 0.1f) nextUnitDelay = 0.1f;
			}
		}
	}
}
