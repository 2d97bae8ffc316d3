using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public partial class MotherBrain : MonoBehaviour
{
    /// <summary>
    /// Faction numbers are 1-based; money is indexed by whichFaction - 1. Only the active faction
    /// gets the pulse. Its total changes after about 1.1 s of waits, while other factions' totals
    /// change at once.
    /// </summary>
    public virtual IEnumerator gainMoney(int howMuch, int whichFaction)
    {
        if (whichFaction == activeFaction)
        {
            yield return new WaitForSeconds(0.5f);
            soundPool.Play(39);
            cashText[2].text = "+$" + howMuch;
            cashText[3].text = cashText[2].text;
            // Renderers 0 and 1 show the normal cash readout and 2 and 3 show the "+$" gain text.
            // The two pairs are swapped in and out so only one readout is visible at a time.
            cashRenderers[0].enabled = false;
            cashRenderers[1].enabled = false;
            cashRenderers[2].enabled = true;
            cashRenderers[3].enabled = true;
            cashAnimator.Play("pulse", 0, 0);
            yield return new WaitForSeconds(0.6f);
            cashRenderers[0].enabled = true;
            cashRenderers[1].enabled = true;
            cashRenderers[2].enabled = false;
            cashRenderers[3].enabled = false;
        }
        else
        {
            soundPool.Play(39);
        }
        // This line runs after the pulse, so any code that reads money during the animation still
        // sees the old total.
        money[whichFaction - 1] = money[whichFaction - 1] + howMuch;
    }

    /// <summary>
    /// Heals and refills the active faction's units that stand on a factory, carrier, income
    /// building or silo, one step every 0.1 s.
    /// </summary>
    public virtual IEnumerator resupply()
    {
        int i;
        // Waits 30 physics steps before starting. At Unity's default fixed step of 0.02 s, that is
        // about 0.6 s.
        for (i = 0; i < 30; i++)
        {
            yield return new WaitForFixedUpdate();
        }
        // Units are collected before any yield, so the lists reflect the state at the start of the
        // turn.
        List<Unit> potentialRepairUnits = new List<Unit>();
        List<Unit> potentialResupplyUnits = new List<Unit>();
        foreach (var unit in this.allUnits)
        {
            if (unit.faction == activeFaction)
            {
                if (unit.health < unit.maxHealth)
                {
                    potentialRepairUnits.Add(unit);
                }
                if ((unit.fuel < unit.maxFuel) || (unit.primaryAmmo < unit.maxPrimaryAmmo) || (unit.secondaryAmmo < unit.maxSecondaryAmmo))
                {
                    potentialResupplyUnits.Add(unit);
                }
            }
        }

        for (i = 0; i < potentialRepairUnits.Count; i++)
        {
            Unit aUnit = potentialRepairUnits[i];
            // Every unit in the list is expected to stand on a tile whose building is set.
            Building suppliedBuilding = aUnit.myTile.building;
            if ((suppliedBuilding.buildingType == BuildingType.factory) || (suppliedBuilding.buildingType == BuildingType.carrier) || (suppliedBuilding.buildingType == BuildingType.incomeBuilding) || (suppliedBuilding.buildingType == BuildingType.silo))
            {
                if (aUnit.unitType == UnitType.transport)
                {
                    // A transport's cargo is healed before the transport itself. The cargo is
                    // found as the first Unit component under the tile's object.
                    Unit loadedUnit = aUnit.myTile.myTransform.gameObject.GetComponentInChildren(typeof(Unit)) as Unit;
                    while (loadedUnit.health < 100)
                    {
                        aUnit.soundPool.Play(28);
                        loadedUnit.health += 10;
                        if (loadedUnit.health > 100)
                        {
                            loadedUnit.health = 100;
                        }
                        loadedUnit.updateHealthBar();
                        yield return new WaitForSeconds(0.1f);
                    }
                }
                // Repairs 10 health per tick, capped at 100. For example, 35 health takes 7 ticks
                // (45, 55, ... 95, 100), which is about 0.7 s.
                while (aUnit.health < 100)
                {
                    aUnit.soundPool.Play(28);
                    // The loop target is a fixed 100, not maxHealth.
                    aUnit.health += 10;
                    if (aUnit.health > 100)
                    {
                        aUnit.health = 100;
                    }
                    aUnit.updateHealthBar();
                    yield return new WaitForSeconds(0.1f);
                }
            }
        }

        for (i = 0; i < potentialResupplyUnits.Count; i++)
        {
            Unit aUnit = potentialResupplyUnits[i];
            Building suppliedBuilding = aUnit.myTile.building;
            if ((suppliedBuilding.buildingType == BuildingType.factory) || (suppliedBuilding.buildingType == BuildingType.carrier) || (suppliedBuilding.buildingType == BuildingType.incomeBuilding) || (suppliedBuilding.buildingType == BuildingType.silo))
            {
                // Fuel refills by 10 per tick and ammo by 1 per tick, each clamped to its maximum.
                // Refilling from 0 to a primary ammo maximum of 9 takes 0.9 s.
                while (aUnit.fuel < aUnit.maxFuel)
                {
                    aUnit.soundPool.Play(28);
                    aUnit.fuel += 10;
                    if (aUnit.fuel > aUnit.maxFuel)
                    {
                        aUnit.fuel = aUnit.maxFuel;
                    }
                    yield return new WaitForSeconds(0.1f);
                }
                while (aUnit.primaryAmmo < aUnit.maxPrimaryAmmo)
                {
                    aUnit.soundPool.Play(28);
                    aUnit.primaryAmmo += 1;
                    if (aUnit.primaryAmmo > aUnit.maxPrimaryAmmo)
                    {
                        aUnit.primaryAmmo = aUnit.maxPrimaryAmmo;
                    }
                    yield return new WaitForSeconds(0.1f);
                }
                while (aUnit.secondaryAmmo < aUnit.maxSecondaryAmmo)
                {
                    aUnit.soundPool.Play(28);
                    aUnit.secondaryAmmo += 1;
                    if (aUnit.secondaryAmmo > aUnit.maxSecondaryAmmo)
                    {
                        aUnit.secondaryAmmo = aUnit.maxSecondaryAmmo;
                    }
                    yield return new WaitForSeconds(0.1f);
                }
            }
        }
    }

    /// <summary>
    /// Runs the per-frame fades, the speed keys and the damage-preview flash.
    /// </summary>
    public virtual void misc()
    {
        if (fade)
        {
            if (!fader.enabled)
            {
                fader.enabled = true;
            }
            // Alpha rises by fadeSpeed per second until it reaches 1. It may overshoot 1 by up to
            // one frame's step.
            if (fader.material.color.a < 1)
            {
                float newAlpha = fader.material.color.a + (Time.deltaTime * fadeSpeed);
                Color newColor = fader.material.color;
                newColor.a = newAlpha;
                fader.material.color = newColor;
            }
        }
        else
        {
            // On fade-out the fader renderer is turned off only once alpha reaches 0 or below.
            // This keeps a fully clear overlay from being drawn.
            if (fader.material.color.a > 0)
            {
                float newAlpha = fader.material.color.a - (Time.deltaTime * fadeSpeed);
                Color newColor = fader.material.color;
                newColor.a = newAlpha;
                fader.material.color = newColor;
                if (fader.material.color.a <= 0)
                {
                    fader.enabled = false;
                }
            }
        }
        
        for (int i = 0; i < movementSound.Length; i++)
        {
            if (moveSoundFade)
            {
                if (movementSound[i].volume > 0)
                {
                    // The fade rate scales with the master and SFX volumes, so a louder setting
                    // fades out just as fast relative to its own level.
                    movementSound[i].volume = movementSound[i].volume - (Time.deltaTime * 5 * DB.masterVolume * DB.SFXVolume);
                    if (movementSound[i].volume <= 0)
                    {
                        movementSound[i].Stop();
                    }
                }
            }
        }

        // "-" drops from 2.6x speed back to normal. From any other speed it slows the game to
        // 0.1x. "=" goes from normal to 2.6x, and otherwise back to normal.
        if (Input.GetKeyDown("-"))
        {
            // The check is an exact float comparison against the value that "=" itself assigns.
            if (Time.timeScale == 2.6f)
            {
                Time.timeScale = 1;
            }
            else
            {
                Time.timeScale = 0.1f;
            }
        }
        else if (Input.GetKeyDown("="))
        {
            if (Time.timeScale == 1)
            {
                Time.timeScale = 2.6f;
            }
            else
            {
                Time.timeScale = 1;
            }
        }

        if (damagePreviewFlashTimer > 0)
        {

            // Alpha falls by 5 per second, so it fades out within the 0.3 s cycle.
            float newAlpha = damagePreviewFlash.material.color.a - (5 * Time.deltaTime);
            Color newColor = damagePreviewFlash.material.color;
            newColor.a = newAlpha;
            damagePreviewFlash.material.color = newColor;
            damagePreviewFlashTimer -= Time.deltaTime;
            // When the timer runs out it restarts at 0.3 s and alpha jumps back to 1. The flash
            // therefore repeats for as long as the timer is kept above 0.
            if (damagePreviewFlashTimer <= 0)
            {
                damagePreviewFlashTimer = 0.3f;
                newAlpha = 1;
                newColor = damagePreviewFlash.material.color;
                newColor.a = newAlpha;
                damagePreviewFlash.material.color = newColor;
            }
        }
    }

    /// <summary>
    /// Draws the captured frame of the outgoing lighting over the whole screen while fadeAlpha is
    /// above 0.
    /// </summary>
    public virtual void OnGUI()
    {
        if (fadeAlpha > 0)
        {
            // A very negative depth puts this GUI above other OnGUI drawing.
            GUI.depth = -9999999;
            float newAlpha = fadeAlpha;
            Color newColor = GUI.color;
            newColor.a = newAlpha;
            GUI.color = newColor;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), tex);
        }
    }

    /// <summary>
    /// Swaps between day and night. The outgoing camera is rendered into a texture, and OnGUI draws
    /// that texture over the incoming camera while crossFadeAnimation lowers fadeAlpha.
    /// </summary>
    public virtual IEnumerator crossFade()
    {
        if (!transitionsOff)
        {
            // Alpha falls by 0.5 per second, so going from 1 to 0 takes 2 s. This matches the wait
            // below.
            fadeAlpha = 1;
            if (!renderTex)
            {
                renderTex = new RenderTexture(Screen.width, Screen.height, 24);
            }
            if (day)
            {
                toggleWaterAnimation(false, true);
                // transitionsOff is raised during the fade, so a second call made before the 2 s
                // end does nothing.
                transitionsOff = true;
                cameraLens.targetTexture = renderTex;
                tex = renderTex;
                cameraLensNight.enabled = true;
                cameraLens.enabled = true;
                // The day flag flips only after the fade, so unit bonuses change when the new
                // lighting is fully shown.
                yield return new WaitForSeconds(2f);
                day = false;
                evaluateDayNightEffects(true, null);
                transitionsOff = false;
                cameraLens.enabled = false;
                cameraLens.targetTexture = null;
                // The render texture is released but kept as a reference. Later fades reuse it,
                // and it stays at the screen size of its first creation.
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
                yield return new WaitForSeconds(2f);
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
    /// Sets movement from the base range plus the day or night bonus. Values are recomputed, never
    /// added on, so repeated calls do not stack. Werewolves can attack, counter and capture only at
    /// night.
    /// </summary>
    public virtual void evaluateDayNightEffects(bool playPoofs, Unit specificUnit)
    {
        // With a unit given, only that unit is updated, and no effect plays.
        if (specificUnit != null)
        {
            Unit specificUnit2 = specificUnit as Unit;
            if (day)
            {
                specificUnit2.movementRange = specificUnit2.baseMovementRange + specificUnit2.bonusMoveDay;
                if (specificUnit2.unitType == UnitType.werewolf)
                {
                    specificUnit2.canAttack = false;
                    specificUnit2.canCounter = false;
                    specificUnit.canCapture = false;
                }
            }
            else if (!day)
            {
                specificUnit2.movementRange = specificUnit2.baseMovementRange + specificUnit2.bonusMoveAtNight;
                if (specificUnit2.unitType == UnitType.werewolf)
                {
                    specificUnit2.canAttack = true;
                    specificUnit2.canCounter = true;
                    specificUnit2.canCapture = true;
                }
            }
        }
        else
        {
            // Without a unit, every object tagged "Unit" that carries a Unit component is updated.
            var units = GameObject.FindGameObjectsWithTag("Unit");
            for (int i = 0; i < units.Length; i++)
            {
                Unit indieUnit = units[i].GetComponent(typeof(Unit)) as Unit;
                if (indieUnit)
                {
                    if (indieUnit.transformEffect)
                    {
                        if (playPoofs)
                        {
                            // The effect spawns 3 units above the unit and slightly toward +z.
                            indieUnit.transformEffect.Play(indieUnit.myTransform.position + new Vector3(0, 3, 0.07f));
                            indieUnit.updateFacingArt();
                        }
                    }
                    if (day)
                    {
                        indieUnit.movementRange = indieUnit.baseMovementRange + indieUnit.bonusMoveDay;
                        if (indieUnit.unitType == UnitType.werewolf)
                        {
                            indieUnit.canAttack = false;
                            indieUnit.canCounter = false;
                            indieUnit.canCapture = false;
                        }
                    }
                    else if (!day)
                    {
                        indieUnit.movementRange = indieUnit.baseMovementRange + indieUnit.bonusMoveAtNight;
                        if (indieUnit.unitType == UnitType.werewolf)
                        {
                            indieUnit.canAttack = true;
                            indieUnit.canCounter = true;
                            indieUnit.canCapture = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts down snake oil on every unit except those of faction activeFaction + 1. Effects are
    /// removed when the count reaches 0. Nothing decays in round 1.
    /// </summary>
    public virtual IEnumerator oilDecay(float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);
        if (currentRound != 1)
        {
            for (int i = 0; i < allUnits.Length; i++)
            {
                Unit aUnit = allUnits[i] as Unit;
                if ((aUnit.snakeOilTurns > 0) && (aUnit.faction != (activeFaction + 1)))
                {
                    aUnit.snakeOilTurns--;
                    if (aUnit.snakeOilTurns <= 0)
                    {
                        aUnit.removeOilEffects();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Drives the cross-fade. It is called each frame and lowers fadeAlpha by 0.5 per second.
    /// </summary>
    public virtual void crossFadeAnimation()
    {
        if (fadeAlpha > 0)
        {
            fadeAlpha -= Time.deltaTime * 0.5f;
        }
    }

    /// <summary>
    /// The map string is split on '*'. Fields: 0 terrain, 1 borders, 2 doodads, 3 buildings, 4
    /// units, 5 day flag, 6 cinematic tiles, 7 defenders, 8 snake oil. Suspended games add field 9,
    /// faction setup, and field 10, game state.
    /// </summary>
    public virtual void loadMap(int whichMap, bool suspendedMap)
    {
        string[] strs;
        string[] mapData;
        string terrainData;
        float xPos;
        float zPos;

        if (suspendedMap)
        {
            DB.loadingSuspendedMap = false;
            resuming = true;
            strs = DB.suspendedMap.Split('*');
            // Game state order: level, round, active faction, kills, deaths, story chapter,
            // challenge chapter.
            mapData = strs[10].Split('|');
            DB.levelToLoad = int.Parse(mapData[0]);
            currentRound = int.Parse(mapData[1]);
            currentRoundText.text = currentRound.ToString();
            activeFaction = int.Parse(mapData[2]);
            killsByPlayer = int.Parse(mapData[3]);
            deathsByPlayer = int.Parse(mapData[4]);
            DB.activeStoryChapter = int.Parse(mapData[5]);
            DB.activeChallengeChapter = int.Parse(mapData[6]);
            mapData = strs[9].Split('|');
            // Four factions with 5 values each: legend, money, team, player status and handicap.
            // Faction 2's money is at index 6.
            for (int i = 0; i < 4; i++)
            {
                legends[i] = (LegendEnum)int.Parse(mapData[0 + (5 * i)]);
                money[i] = int.Parse(mapData[1 + (5 * i)]);
                teams[i] = int.Parse(mapData[2 + (5 * i)]);
                players[i] = (PlayerStatus)int.Parse(mapData[3 + (5 * i)]);
                handicap[i] = int.Parse(mapData[4 + (5 * i)]);
            }
            // In story or challenge play the solo legend comes from faction 1.
            if ((DB.activeStoryChapter != -1) || (DB.activeChallengeChapter != -1))
            {
                DB.soloLegend = legends[0];
            }
        }
        else
        {
            strs = DB.maps[whichMap].terrain.Split('*');
        }
        mapData = strs[1].Split('|');
        xPos = float.Parse(mapData[0]);
        worldBorderSW.position = new Vector3(xPos, worldBorderSW.position.y, worldBorderSW.position.z);
        zPos = float.Parse(mapData[1]);
        worldBorderSW.position = new Vector3(worldBorderSW.position.x, worldBorderSW.position.y, zPos);
        xPos = float.Parse(mapData[2]);
        worldBorderNE.position = new Vector3(xPos, worldBorderNE.position.y, worldBorderNE.position.z);
        zPos = float.Parse(mapData[3]);
        worldBorderNE.position = new Vector3(worldBorderNE.position.x, worldBorderNE.position.y, zPos);
        // The grid is built from the borders, so the borders must be placed first.
        generateGrid();
        terrainData = strs[0];
        string storeStr = string.Empty;
        int t = 0;
        // Terrain is two single-digit characters per grid slot, terrain then variant, so both
        // values range from 0 to 9. Empty slots still use up two characters.
        for (int i = 0; i < grid.row.Length; i++)
        {
            for (int j = 0; j < grid.row[i].column.Length; j++)
            {
                if (grid.row[i].column[j])
                {
                    tempTile = grid.row[i].column[j];
                    int tempInt = 0;
                    storeStr = string.Empty + terrainData[t];
                    tempInt = int.Parse(storeStr);
                    tempTile.terrain = (TerrainType)tempInt;
                    t++;
                    storeStr = string.Empty + terrainData[t];
                    tempInt = int.Parse(storeStr);
                    tempTile.variant = tempInt;
                    t++;
                }
                else
                {
                    t += 2;
                }
            }
        }

        // The day flag must be exactly "1" or "0". Any other value leaves day and the cameras
        // unchanged.
        if (strs[5] == "1")
        {
            day = true;
        }
        else if (strs[5] == "0")
        {
            day = false;
            cameraLensNight.enabled = true;
            cameraLens.enabled = false;
        }

        if (strs[2] != string.Empty)
        {
            mapData = strs[2].Split('|');
            // Doodad records are 3 values each: prefab index, x and z. The prefab index is also
            // used as the object's name, which is how saveMap writes it back.
            for (int i = 0; i < mapData.Length; i += 3)
            {
                tempGO = Instantiate(doodadPrefabs[int.Parse(mapData[i])]) as GameObject;
                tempGO.transform.name = mapData[i];
                xPos = float.Parse(mapData[i + 1]);
                tempGO.transform.position = new Vector3(xPos, tempGO.transform.position.y, tempGO.transform.position.z);
                zPos = float.Parse(mapData[i + 2]);
                tempGO.transform.position = new Vector3(tempGO.transform.position.x, tempGO.transform.position.y, zPos);
            }
        }

        if (strs[3] != string.Empty)
        {
            mapData = strs[3].Split('|');
            // Building records are 5 values each: row, column, prefab index, faction and health.
            for (int i = 0; i < mapData.Length; i += 5)
            {
                tempGO = Instantiate(buildingPrefabs[int.Parse(mapData[i + 2])]) as GameObject;
                Building newBuilding = tempGO.GetComponent(typeof(Building)) as Building;
                newBuilding.faction = int.Parse(mapData[i + 3]);
                newBuilding.health = int.Parse(mapData[i + 4]);
                newBuilding.updateHealthBar();
                tempTile = grid.row[int.Parse(mapData[i])].column[int.Parse(mapData[i + 1])];
                tempTile.building = newBuilding;
                newBuilding.myTile = tempTile;
                tempGO.transform.position = tempTile.myTransform.position;
            }
        }

        if (strs[4] != string.Empty)
        {
            mapData = strs[4].Split('|');
            int indie;
            int type;
            // Unit records are 6 values each: row, column, prefab index, faction, health and a
            // turn-done flag.
            for (int i = 0; i < mapData.Length; i += 6)
            {
                type = int.Parse(mapData[i + 2]);
                indie = int.Parse(mapData[i + 3]);
                // Prefab 30 stands for the faction's legend unit and is replaced by that legend's
                // prefab, except in the editor.
                if ((type == 30) && (!editorMode))
                {
                    type = DB.legends[(int)legends[(indie - 1)]].unitPrefab;
                }
                tempGO = Instantiate(unitPrefabs[type]) as GameObject;
                Unit newUnit = tempGO.GetComponent(typeof(Unit)) as Unit;
                newUnit.DB = DB;
                newUnit.faction = indie;
                newUnit.health = int.Parse(mapData[i + 4]);
                newUnit.updateHealthBar();
                tempTile = grid.row[int.Parse(mapData[i])].column[int.Parse(mapData[i + 1])];
                tempTile.unit = newUnit;
                newUnit.myTile = tempTile;
                newUnit.updateFactionArt();
                tempGO.transform.position = tempTile.myTransform.position;
                if (!editorMode)
                {
                    // Perks are indexed by faction - 1 and are applied before the unit is frozen.
                    newUnit.applyPerks((int)legends[newUnit.faction - 1], DB.allUpgradesActive);
                    if (mapData[i + 5] == "1")
                    {
                        newUnit.turnDone = true;
                        StartCoroutine(newUnit.freeze(0.1f));
                    }
                }
            }
        }

        if (strs[6] != string.Empty)
        {
            mapData = strs[6].Split('|');
            // Cinematic records are 3 values each: slot index, x and y.
            for (int i = 0; i < mapData.Length; i += 3)
            {
                int index = int.Parse(mapData[i]);
                cinematicTiles[index].x = int.Parse(mapData[i + 1]);
                cinematicTiles[index].y = int.Parse(mapData[i + 2]);
            }
        }

        if (strs[7] != string.Empty)
        {
            mapData = strs[7].Split('|');
            // Defender records are 2 values each: row and column. A unit must already be on that
            // tile, so this field is read after the units are placed.
            for (int i = 0; i < mapData.Length; i += 2)
            {
                Unit defenderUnit = grid.row[int.Parse(mapData[i])].column[int.Parse(mapData[i + 1])].unit as Unit;
                defenderUnit.defending = true;
            }
        }

        if (strs[8] != string.Empty)
        {
            mapData = strs[8].Split('|');
            // Snake oil records are 4 values each: row, column, turns left and power.
            for (int i = 0; i < mapData.Length; i += 4)
            {
                Unit oilUnit = grid.row[int.Parse(mapData[i])].column[int.Parse(mapData[i + 1])].unit as Unit;
                oilUnit.snakeOilTurns = int.Parse(mapData[i + 2]);
                oilUnit.snakeOilPower = float.Parse(mapData[i + 3]);
            }
        }

        // Permissions always come from the base map at DB.levelToLoad. For a suspended game, that
        // level number comes from the saved state.
        for (int i = 0; i < unitPermissions.Length; i++)
        {
            unitPermissions[i].whichUnit = DB.maps[DB.levelToLoad].unitPermissions[i].whichUnit;
            for (int j = 0; j < unitPermissions[i].allowed.Length; j++)
            {
                unitPermissions[i].allowed[j] = DB.maps[DB.levelToLoad].unitPermissions[i].allowed[j];
            }
        }

        // x = -1 in cinematic slot 0 means there is no start tile. Otherwise the camera snaps
        // there at once, without easing.
        if (cinematicTiles[0].x != -1)
        {
            cameraCenter(grid.row[(int)cinematicTiles[0].x].column[(int)cinematicTiles[0].y].myTransform.position);
            cameraTransform.position = cameraTargetPosition;
        }

        UpdateMasterUnitArray();
        // Bonuses are applied once every unit exists, with no effects, so the loaded day flag
        // takes effect.
        evaluateDayNightEffects(false, null);
    }

    /// <summary>
    /// dayOrNight picks the tile's day animator (true) or night animator (false). enabledOrNot
    /// switches that animator on or off.
    /// </summary>
    public virtual void toggleWaterAnimation(bool dayOrNight, bool enabledOrNot)
    {
        for (int i = 0; i < grid.row.Length; i++)
        {
            for (int j = 0; j < grid.row[i].column.Length; j++)
            {
                if (grid.row[i].column[j])
                {
                    if (dayOrNight)
                    {
                        if (grid.row[i].column[j].myAnimator)
                        {
                            grid.row[i].column[j].myAnimator.toggleAnimation(enabledOrNot);
                        }
                    }
                    else
                    {
                        if (grid.row[i].column[j].myAnimatorNight)
                        {
                            grid.row[i].column[j].myAnimatorNight.toggleAnimation(enabledOrNot);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Writes the game in loadMap's '*' layout into DB.suspendedMapData. It yields nothing and
    /// finishes in one step.
    /// </summary>
    public virtual IEnumerator saveMap()
    {
        int i;
        int j;
        string mapData = string.Empty;
        for (i = 0; i < grid.row.Length; i++)
        {
            for (j = 0; j < grid.row[i].column.Length; j++)
            {
                // Only slots that hold a tile are written.
                if (grid.row[i].column[j])
                {
                    mapData = mapData + "" + ((int)(grid.row[i].column[j].terrain));
                    mapData = mapData + "" + (grid.row[i].column[j].variant);
                }
            }
        }
        mapData = mapData + "*";
        mapData = mapData + worldBorderSW.position.x + "|" + worldBorderSW.position.z + "|" + worldBorderNE.position.x + "|" + worldBorderNE.position.z + "*";
        Doodad[] doodads = GameObject.FindObjectsOfType(typeof(Doodad)) as Doodad[];
        for (i = 0; i < doodads.Length; i++)
        {
            mapData = mapData + doodads[i].transform.name;
            mapData = mapData + "|" + doodads[i].transform.position.x;
            mapData = mapData + "|" + doodads[i].transform.position.z;
            if (i != (doodads.Length - 1))
            {
                mapData = mapData + "|";
            }
        }
        mapData = mapData + "*";
        Building[] buildings = GameObject.FindObjectsOfType(typeof(Building)) as Building[];
        for (i = 0; i < buildings.Length; i++)
        {
            string preId = buildings[i].name;
            // Instances are matched to their type by the name with "(Clone)" removed. If no name
            // matches, the type field is left out of that record.
            string id = preId.Replace("(Clone)", "");
            mapData = mapData + buildings[i].myTile.indieRow;
            mapData = mapData + "|" + buildings[i].myTile.indieColumn;
            // Only the first 24 building names are searched.
            for (j = 0; j < 24; j++)
            {
                if ((string.Empty + id) == DB.buildingNames[j])
                {
                    mapData = mapData + "|" + j;
                    break;
                }
            }
            mapData = mapData + "|" + buildings[i].faction;
            mapData = mapData + "|" + buildings[i].health;
            if (i != (buildings.Length - 1))
            {
                mapData = mapData + "|";
            }
        }
        mapData = mapData + "*";
        Unit[] units = GameObject.FindObjectsOfType(typeof(Unit)) as Unit[];
        for (i = 0; i < units.Length; i++)
        {
            string preId = units[i].name;
            string id = preId.Replace("(Clone)", "");
            mapData = mapData + units[i].myTile.indieRow;
            mapData = mapData + "|" + units[i].myTile.indieColumn;
            // Only the first 125 unit names are searched.
            for (j = 0; j < 125; j++)
            {
                if ((string.Empty + id) == DB.unitNames[j])
                {
                    mapData = mapData + "|" + j;
                    break;
                }
            }
            mapData = mapData + "|" + units[i].faction;
            mapData = mapData + "|" + units[i].health;
            if (!units[i].turnDone)
            {
                mapData = mapData + "|0";
            }
            else
            {
                mapData = mapData + "|1";
            }
            if (i != (units.Length - 1))
            {
                mapData = mapData + "|";
            }
        }
        // The doubled separator leaves field 5 empty, so on load the day flag is left as it is.
        mapData = mapData + "**";
        units = GameObject.FindObjectsOfType(typeof(Unit)) as Unit[];
        for (i = 0; i < units.Length; i++)
        {
            if (units[i].defending)
            {
                mapData = mapData + units[i].myTile.indieRow;
                mapData = mapData + "|" + units[i].myTile.indieColumn;
                if (i != (units.Length - 1))
                {
                    mapData = mapData + "|";
                }
            }
        }
        mapData = mapData + "*";
        for (i = 0; i < units.Length; i++)
        {
            if (units[i].snakeOilTurns > 0)
            {
                mapData = mapData + units[i].myTile.indieRow;
                mapData = mapData + "|" + units[i].myTile.indieColumn;
                mapData = mapData + "|" + units[i].snakeOilTurns;
                mapData = mapData + "|" + units[i].snakeOilPower;
                if (i != (units.Length - 1))
                {
                    mapData = mapData + "|";
                }
            }
        }
        mapData = mapData + "*";
        for (i = 0; i < 4; i++)
        {
            // Writes 5 values per faction, matching the layout loadMap reads.
            mapData = mapData + (int)legends[i] + "|" + money[i] + "|" + teams[i] + "|" + (int)(players[i]) + "|" + handicap[i];
            if (i != 3)
            {
                mapData = mapData + "|";
            }
        }
        mapData = mapData + "*" + "" + DB.levelToLoad + "|" + currentRound + "|" + activeFaction + "|" + killsByPlayer + "|" + deathsByPlayer + "|" + DB.activeStoryChapter + "|" + DB.activeChallengeChapter;
        mapData = mapData + "*";
        for (i = 0; i < cinematicTiles.Length; i++)
        {
            mapData = mapData + i + "|" + cinematicTiles[i].x + "|" + cinematicTiles[i].y;
            // The separator is skipped only after slot 17, which assumes 18 cinematic slots.
            if (i != 17)
            {
                mapData = mapData + "|";
            }
        }
        DB.suspendedMapData = mapData;
        yield break;
    }
}
