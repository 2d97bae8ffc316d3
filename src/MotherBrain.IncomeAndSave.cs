/*
 * Runs the active faction's start-of-turn upkeep, switches between day and night behind a
 * two-second camera capture, advances per-turn unit effects, and turns the whole board into one
 * string. giveGold pays income for owned buildings plus handicap. It then visits every unit and
 * applies graveyard, regen and wagon or structure healing one unit at a time with camera pauses.
 * For a human player it ends by starting saveMap and storing DB.editorMap in PlayerPrefs under a
 * key chosen by game mode. Factions are numbered from 1, so per-faction arrays are indexed with
 * activeFaction-1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class MotherBrain:MonoBehaviour
{
    IEnumerator giveGold()
    {
    	resupplyActive = true;
    	// Both cash labels are set to the faction's stored money before the gainMoney coroutine is
    	// started.
    	cashDisplayCurrent = money[activeFaction-1];
        cashText[0].text = "$"+cashDisplayCurrent.ToString();
    	cashText[1].text = cashText[0].text; 
    	
    	int townCount = 0;
    	GameObject[] buildings = null;
		buildings = GameObject.FindGameObjectsWithTag("Building");
		for (int i = 0; i < buildings.Length; i++)
		{
			Building building = buildings[i].GetComponent<Building>();
			if (building)
				if (building.faction == activeFaction)
					townCount++;
		}
        // Handicap counts as extra towns, and it can lower the total; if the sum is zero or less,
        // no income is paid this turn.
        townCount += handicap[activeFaction-1];
		if (townCount > 0)
		{
			// Income is towns × 100 × the day or night multiplier, truncated by the int cast; for
			// example, 3 buildings plus handicap 1 at a day multiplier of 1.5 gives 4×100×1.5 =
			// 600.
			int cash;
			if (day)
				cash = (int)(townCount * 100 * dayIncome[activeFaction-1]);
			else
				cash = (int)(townCount * 100 * nightIncome[activeFaction-1]);
			// gainMoney is started but not awaited, so it runs alongside the healing pass below.
			StartCoroutine(gainMoney(cash, activeFaction));
		}
	
		GameObject[] units = null;
		units = GameObject.FindGameObjectsWithTag("Unit");
		for (int i = 0; i < units.Length; i++)
		{
			Unit unit = units[i].GetComponent<Unit>();
      
			if (unit)
			{
				// Graveyard healing is for the active faction's own units and needs an adjacent
				// graveyard owned by that faction in one of the four orthogonal directions.
				if (unit && unit.health < 100 && graveyardHeals[activeFaction-1] > 0 && unit.faction == activeFaction)
				{
					// The flag is only ever set to true, so any one of the four neighbours being a
					// friendly graveyard is enough; the null checks on tempTile cover units at the
					// map edge.
					bool inGrave = false;
				
					tempTile = unit.myTile.north;
					if (tempTile && tempTile.building && tempTile.building.faction == activeFaction && tempTile.building.buildingType == BuildingType.graveyard)
						inGrave = true;
				
					tempTile = unit.myTile.south;
					if (tempTile && tempTile.building && tempTile.building.faction == activeFaction && tempTile.building.buildingType == BuildingType.graveyard)
						inGrave = true;
				
					tempTile = unit.myTile.east;
					if (tempTile && tempTile.building && tempTile.building.faction == activeFaction && tempTile.building.buildingType == BuildingType.graveyard)
						inGrave = true;
				
					tempTile = unit.myTile.west;
					if (tempTile && tempTile.building && tempTile.building.faction == activeFaction && tempTile.building.buildingType == BuildingType.graveyard)
						inGrave = true;
				
					if (inGrave)
					{
						// Each heal centres the camera and waits 0.25 s before and after it, so
						// every healed unit adds half a second to the upkeep pass.
						cameraCenter(unit.myTransform.position);
						yield return new WaitForSeconds(0.25f);
						soundPool.Play(9);
						globalEffects[12].Play(unit.myTransform.position);
						unit.jiggle("pulse");
						unit.health += graveyardHeals[activeFaction-1];
						unit.updateHealthBar();
						yield return new WaitForSeconds(0.25f);
					}
				}
				// Regen is checked separately from the graveyard and rereads health, so a unit can
				// get both heals in one turn, but a graveyard heal that lifts it to 100 or more
				// blocks regen.
				if (unit && unit.health < 100 && unit.regen > 0 && unit.faction == activeFaction)
				{
					cameraCenter(unit.myTransform.position);
					yield return new WaitForSeconds(0.25f);
					soundPool.Play(9);
					globalEffects[12].Play(unit.myTransform.position);
					unit.jiggle("pulse");
					unit.health += unit.regen;
					unit.updateHealthBar();
					yield return new WaitForSeconds(0.25f);
				}
				//
				// WAGONS
				//
				bool canHeal = false;
				if (unit && unit.isHuman && unit.faction == activeFaction)
				{
					tempTile = null;
					tempTile = unit.myTile.north;
					// Because && binds tighter than ||, this reads as: an adjacent friendly wagon,
					// or (structure resupply is on for this faction and there is an adjacent
					// friendly building of any type).
					if (tempTile && tempTile.unit && tempTile.unit.faction == activeFaction && tempTile.unit.unitType == UnitType.wagon || resupplyFromStructures[activeFaction-1] && tempTile && tempTile.building && tempTile.building.faction == activeFaction)
						canHeal = true;
					tempTile = unit.myTile.south;
					if (tempTile && tempTile.unit && tempTile.unit.faction == activeFaction && tempTile.unit.unitType == UnitType.wagon || resupplyFromStructures[activeFaction-1] && tempTile && tempTile.building && tempTile.building.faction == activeFaction)
						canHeal = true;
					tempTile = unit.myTile.east;
					if (tempTile && tempTile.unit && tempTile.unit.faction == activeFaction && tempTile.unit.unitType == UnitType.wagon || resupplyFromStructures[activeFaction-1] && tempTile && tempTile.building && tempTile.building.faction == activeFaction)
						canHeal = true;
					tempTile = unit.myTile.west;
					if (tempTile && tempTile.unit && tempTile.unit.faction == activeFaction && tempTile.unit.unitType == UnitType.wagon || resupplyFromStructures[activeFaction-1] && tempTile && tempTile.building && tempTile.building.faction == activeFaction)
						canHeal = true;
				
					// Health is checked again because the graveyard and regen heals above may
					// already have raised it to 100 or more.
					if (canHeal && unit.health < 100)
					{
						cameraCenter(unit.myTransform.position);
						yield return new WaitForSeconds(0.25f);
						soundPool.Play(9);
						globalEffects[12].Play(unit.myTransform.position);
						unit.jiggle("pulse");
						unit.health += wagonHealingPower[activeFaction-1];
						unit.updateHealthBar();
						yield return new WaitForSeconds(0.25f);
					}
				}	
			}
		}
	
    	// These flags are cleared before the autosave wait, so they are already reset while the
    	// save runs.
    	resupplyActive = false;
    	turnWarmup = false;
    	triggeredCinematicAlready = false;
    	if (players[activeFaction-1] == PlayerStatus.player)
    	{
    		// The three branches are identical except for the PlayerPrefs key: story mode is
    		// tested first, then challenge, and -1 means that mode is not active; anything else is
    		// stored as a custom game.
    		if (DB.activeStoryChapter != -1)
    		{
    			yield return new WaitForSeconds(1.5f);
        		// saveMap waits 0.05 s before building its string in one frame, so the 0.1 s wait
        		// lets DB.editorMap hold the new snapshot before it is stored.
        		StartCoroutine(saveMap());
        		yield return new WaitForSeconds(0.1f);
        		PlayerPrefs.SetString("SuspendStory", DB.editorMap);
        		PlayerPrefs.Save();
			}
			else if (DB.activeChallengeChapter != -1)
			{
				yield return new WaitForSeconds(1.5f);
	    		StartCoroutine(saveMap());
        		yield return new WaitForSeconds(0.1f);
        		PlayerPrefs.SetString("SuspendChallenge", DB.editorMap);
        		PlayerPrefs.Save();
			}
			else
			{
				yield return new WaitForSeconds(1.5f);
	    		StartCoroutine(saveMap());
        		yield return new WaitForSeconds(0.1f);
        		PlayerPrefs.SetString("SuspendCustom", DB.editorMap);
        		PlayerPrefs.Save();
			}
    	}
    }
    
    /// <summary>
    /// Does nothing while transitionsOff is true, and sets it true during the 2 s capture, so a
    /// second call made during a switch is skipped.
    /// </summary>
    IEnumerator switchDayNight()
    {
    	if (transitionsOff == false)
    	{
    		fadeAlpha = 1.0f;
         	if (renderTex == null)
         		renderTex = new RenderTexture(Screen.width,Screen.height,24); 
         	// Day to night routes cameraLens into the texture and enables both lenses; the branch
         	// below does the same with cameraLensNight, and the water animation is toggled on each
         	// side of the wait.
         	if (day)
         	{
         		toggleWaterAnimation(false, true);
    			transitionsOff = true;
         		cameraLens.targetTexture = renderTex;
         		tex = renderTex;
         		cameraLensNight.enabled = true;
         		cameraLens.enabled = true;
         		yield return new WaitForSeconds(2.0f);
         		// day flips only after the wait, and evaluateDayNightEffects runs after the flip.
         		day = false;
         		evaluateDayNightEffects(true, null);
    			transitionsOff = false;
         		cameraLens.enabled = false;
         		cameraLens.targetTexture = null;
         		renderTex.Release();
         		toggleWaterAnimation(true, false);
         	}
         	else if (!day)
         	{
         		toggleWaterAnimation(true, true);
    			transitionsOff = true;
         		cameraLensNight.targetTexture = renderTex;
         		tex = renderTex;
         		cameraLensNight.enabled = true;
         		cameraLens.enabled = true;
         		yield return new WaitForSeconds(2.0f);
         		day = true;
         		evaluateDayNightEffects(true, null);
    			transitionsOff = false;
         		cameraLensNight.enabled = false;
         		cameraLensNight.targetTexture = null;
         		renderTex.Release();
         		toggleWaterAnimation(false, false);
         	}
        }
    }
    
    /// <summary>
    /// Runs after timeDelay and touches only units of the active faction.
    /// </summary>
    IEnumerator ageUnits(float timeDelay)
    {
    	yield return new WaitForSeconds(timeDelay);
  		GameObject[] units = null;
		units = GameObject.FindGameObjectsWithTag("Unit");
		for (int i = 0; i < units.Length; i++)
		{
	    	Unit unit = units[i].GetComponent<Unit>();
	    	if (unit && unit.faction == activeFaction)
	    	{
	    		if (unit.snakeOilTurns > 0)
	    		{
	    			// The countdown happens before the bonus check, so a unit with 2 turns drops
	    			// to 1 and gets bonusMovementWhileOiled added to movementRange, while a unit
	    			// with 1 turn drops to 0 and gets no bonus.
	    			unit.snakeOilTurns -= 1;
	    			if (unit.snakeOilTurns > 0)
	    			{
	    				if (unit.bonusMovementWhileOiled > 0)
	    					unit.movementRange += unit.bonusMovementWhileOiled;
	    			}
	    		}
	    		// bonusTurns is assigned rather than added, so a unit with both multikill and
	    		// valentine still gets 1.
	    		if (unit.multikill == true)
	    			unit.bonusTurns = 1;
	    		if (unit.valentine == true)
	    		{
	    			unit.bonusTurns = 1;
	        		unit.canAssistHumans = true;
	        		unit.canAttack = true;
	        		unit.healer = true;
	    		}
	    	}
	    }
    }
    
    /// <summary>
    /// Builds one string of '*'-terminated sections in fixed order: tile terrain, borders, doodads,
    /// buildings, units, day flag, cinematic tiles, defending units, snake oil, per-faction data,
    /// then a header; anything reading it must use the same order and field counts.
    /// </summary>
    public virtual IEnumerator saveMap()
    {
		yield return new WaitForSeconds(0.05f);
		string chunkTerrain = string.Empty;
      for (int h = 0; h < grid.row.Length; h++)
      {
          for (int w = 0; w < grid.row[h].column.Length; w++)
    		{
    			if (grid.row[h].column[w])
    			{
    				tempTile = grid.row[h].column[w];
			    	int terrainNumber = (int)tempTile.terrain;
					// Each tile writes its terrain number followed by its variant, and an empty
					// grid slot writes "01", so positions follow row-major grid order.
					chunkTerrain = chunkTerrain+terrainNumber.ToString();
					chunkTerrain = chunkTerrain+tempTile.variant;
				}
				else
				{
					chunkTerrain = chunkTerrain+"01";
				}
    		}
    	}
    	chunkTerrain = chunkTerrain+"*";
    	
    	string borders = string.Empty;
    	// Only the x and z of the south-west and north-east border corners are saved; y is not
    	// stored.
    	borders = borders+worldBorderSW.position.x+"|"+worldBorderSW.position.z+"|"+worldBorderNE.position.x+"|"+worldBorderNE.position.z;
    	chunkTerrain = chunkTerrain+borders;
    	chunkTerrain = chunkTerrain+"*";
    	
		GameObject[] doodads = null;
		doodads = GameObject.FindGameObjectsWithTag("Doodad");
    	string chunkDoodads = string.Empty;
		for (int i = 0; i < doodads.Length; i++)
		{
			// Each doodad adds name, x and z, with '|' between doodads but none after the last.
			chunkDoodads = chunkDoodads+doodads[i].transform.name+"|"+doodads[i].transform.position.x+"|"+doodads[i].transform.position.z;
			if (i != doodads.Length-1)
			{
	     		chunkDoodads = chunkDoodads+"|";
			}
		}
    	chunkTerrain = chunkTerrain+chunkDoodads;
    	chunkTerrain = chunkTerrain+"*";
      
    	string chunkBuildings = string.Empty;
     	for (int h = 0; h < grid.row.Length; h++)
        {
	        for (int w = 0; w < grid.row[h].column.Length; w++)
    		{
    			if (grid.row[h].column[w])
    			{
    				tempTile = grid.row[h].column[w];
					if (tempTile.building)
					{
						int buildingTypeNumber = (int)tempTile.building.buildingType;
						// The separator goes before every entry except the first; each building
						// adds row, column, type, faction and health, for example "2|5|3|1|100".
						if (chunkBuildings != string.Empty)
							chunkBuildings = chunkBuildings+"|";
						chunkBuildings = chunkBuildings+h.ToString()+"|"+w.ToString()+"|"+buildingTypeNumber.ToString()+"|"+tempTile.building.faction.ToString()+"|"+tempTile.building.health.ToString();
					}
				}
    		}
	    }
    	chunkTerrain = chunkTerrain+chunkBuildings;
    	chunkTerrain = chunkTerrain+"*";
    	
    	string chunkUnits = string.Empty;
    	string chunkDefending = string.Empty;
    	string chunkSOil = string.Empty;
    	for (int h = 0; h < grid.row.Length; h++)
        {
	        for (int w = 0; w < grid.row[h].column.Length; w++)
    		{
    			if (grid.row[h].column[w])
    			{
    				tempTile = grid.row[h].column[w];
					if (tempTile.unit)
					{
						int unitTypeNumber = (int)tempTile.unit.unitType;
						if (chunkUnits != string.Empty)
							chunkUnits = chunkUnits+"|";
						// Each unit adds six fields: row, column, type, faction, health and a
						// turn-done flag of 1 or 0.
						string tapped = "0";
						if (tempTile.unit.turnDone == true)
							tapped = "1";
						chunkUnits = chunkUnits+h.ToString()+"|"+w.ToString()+"|"+unitTypeNumber.ToString()+"|"+tempTile.unit.faction.ToString()+"|"+tempTile.unit.health.ToString()+"|"+tapped;
						if (tempTile.unit.defending)
						{
							if (chunkDefending != string.Empty)
								chunkDefending = chunkDefending+"|";
							chunkDefending = chunkDefending+h.ToString()+"|"+w.ToString();
						}
						if (tempTile.unit.snakeOilTurns > 0)
						{
							if (chunkSOil != string.Empty)
								chunkSOil = chunkSOil+"|";
							chunkSOil = chunkSOil+h.ToString()+"|"+w.ToString()+"|"+tempTile.unit.snakeOilTurns.ToString()+"|"+tempTile.unit.snakeOilPower.ToString();
						}
					}
				}
    		}
	    }
    	chunkTerrain = chunkTerrain+chunkUnits;
    	// The day flag gets its own separators, so it forms a one-character section between units
    	// and cinematic tiles.
    	if (day)
    		chunkTerrain = chunkTerrain+"*1*";
    	else if (!day)
    		chunkTerrain = chunkTerrain+"*0*";
    	
    	string chunkCinematic = string.Empty;
    	for (int i = 0; i < cinematicTiles.Length; i++)
    	{
    		// A (-1,-1) entry is skipped, and the slot index is written so sparse entries can be
    		// matched back to their slots.
    		if (cinematicTiles[i] != new Vector2(-1,-1))
    		{
    			if (chunkCinematic != string.Empty)
					chunkCinematic = chunkCinematic+"|";
				chunkCinematic = chunkCinematic+i.ToString()+"|"+cinematicTiles[i].x.ToString()+"|"+cinematicTiles[i].y.ToString();
    		}
    	}
    	chunkTerrain = chunkTerrain+chunkCinematic;
    	chunkTerrain = chunkTerrain+"*";
    	
    	chunkTerrain = chunkTerrain+chunkDefending;
    	chunkTerrain = chunkTerrain+"*";
    	chunkTerrain = chunkTerrain+chunkSOil;
    	chunkTerrain = chunkTerrain+"*";
    	
    	string partialData = string.Empty;
    	// Writes five '|'-separated values for each of four factions, 20 in all, with enum values
    	// cast to int.
    	for (int i = 0; i < 4; i++) 
			{
				int temp = (int)legends[i];
				partialData = partialData+temp.ToString()+"|";
				temp = money[i];
				partialData = partialData+temp.ToString()+"|";
				temp = teams[i];
				partialData = partialData+temp.ToString()+"|";
				temp = (int)players[i];
				partialData = partialData+temp.ToString()+"|";
				temp = handicap[i];
				partialData = partialData+temp.ToString();
				if (i != 3)
				{
					partialData = partialData+"|";
				}
			}
    	chunkTerrain = chunkTerrain+partialData;
    	chunkTerrain = chunkTerrain+"*";
    	// The final section holds level, round, active faction, player kills and deaths, and both
    	// chapter indices, followed by a closing '*'.
    	chunkTerrain = chunkTerrain+DB.levelToLoad+"|"+currentRound.ToString()+"|"+activeFaction.ToString()+"|"+killsByPlayer.ToString()+"|"+deathsByPlayer.ToString()+"|"+DB.activeStoryChapter.ToString()+"|"+DB.activeChallengeChapter.ToString()+"*";
    	
    	// The result goes only into DB.editorMap; giveGold is what copies it into PlayerPrefs.
    	DB.editorMap = chunkTerrain; 	
    }
}
