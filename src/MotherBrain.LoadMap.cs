/*
 * Handles money feedback, per-frame fades, the day/night cross-fade and the loading of a map from
 * a '*'-delimited string into the grid. loadMap reads either a suspended save or a map's terrain
 * string, sets the world borders and calls generateGrid, then fills tiles and spawns doodads,
 * buildings and units before applying flags, permissions and camera position. crossFade renders
 * the outgoing camera into a RenderTexture that OnGUI draws over the screen while
 * crossFadeAnimation lowers fadeAlpha. After the switch, evaluateDayNightEffects reapplies
 * movement and werewolf abilities. misc and crossFadeAnimation advance by Time.deltaTime, so they
 * only progress when called repeatedly.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public partial class MotherBrain : MonoBehaviour
{
    /// <summary>
    /// Coroutine: it must be run through StartCoroutine. For the active faction it waits 0.5s,
    /// shows "+$amount" on the alternate cash texts for 0.6s, then swaps back. Money is added only
    /// at the end, so for that faction the balance changes after about 1.1s, and never if the
    /// coroutine is stopped first.
    /// </summary>
    public virtual IEnumerator gainMoney(int howMuch, int whichFaction)
    {
        if (whichFaction == activeFaction)
        {
            yield return new WaitForSeconds(0.5f);
            soundPool.Play(39);
            cashText[2].text = "+$" + howMuch;
            cashText[3].text = cashText[2].text;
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
        // Factions are 1-based, so faction 1 maps to money[0].
        money[whichFaction - 1] = money[whichFaction - 1] + howMuch;
    }

    public virtual void misc()
    {
        if (fade)
        {
            if (!fader.enabled)
            {
                fader.enabled = true;
            }
            if (fader.material.color.a < 1)
            {
                // The alpha rises by fadeSpeed per second. For example, fadeSpeed 2 at deltaTime
                // 0.1 adds 0.2 per call.
                float newAlpha = fader.material.color.a + (Time.deltaTime * fadeSpeed);
                Color newColor = fader.material.color;
                newColor.a = newAlpha;
                fader.material.color = newColor;
            }
        }
        else
        {
            if (fader.material.color.a > 0)
            {
                float newAlpha = fader.material.color.a - (Time.deltaTime * fadeSpeed);
                Color newColor = fader.material.color;
                newColor.a = newAlpha;
                fader.material.color = newColor;
                // The renderer is disabled once the fade-out reaches zero, so it no longer draws.
                if (fader.material.color.a <= 0)
                {
                    fader.enabled = false;
                }
            }
        }
        
        // Movement sounds only fade while moveSoundFade is set, and each sound is stopped when its
        // volume reaches zero.
        for (int i = 0; i < movementSound.Length; i++)
        {
            if (moveSoundFade)
            {
                if (movementSound[i].volume > 0)
                {
                    // The fade rate is scaled by the volume settings. With masterVolume 1 and
                    // SFXVolume 0.5 it is 2.5 per second, so a volume of 1 reaches zero in 0.4s.
                    movementSound[i].volume = movementSound[i].volume - (Time.deltaTime * 5 * DB.masterVolume * DB.SFXVolume);
                    if (movementSound[i].volume <= 0)
                    {
                        movementSound[i].Stop();
                    }
                }
            }
        }

        // '-' goes from 2.6 to 1, and from any other speed to 0.1. '=' goes from 1 to 2.6, and
        // from any other speed back to 1. Exact float comparison works because the values are only
        // assigned from these same literals.
        if (Input.GetKeyDown("-"))
        {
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

        // The flash alpha drops by 5 per second while the timer counts down. At zero the timer
        // resets to 0.3 and the alpha to 1, so the blink repeats every 0.3s. This method never
        // leaves the timer at or below zero.
        if (damagePreviewFlashTimer > 0)
        {

            float newAlpha = damagePreviewFlash.material.color.a - (5 * Time.deltaTime);
            Color newColor = damagePreviewFlash.material.color;
            newColor.a = newAlpha;
            damagePreviewFlash.material.color = newColor;
            damagePreviewFlashTimer -= Time.deltaTime;
            if (damagePreviewFlashTimer <= 0)
            {
                damagePreviewFlashTimer = 0.3f;
                newColor = damagePreviewFlash.material.color;
                newColor.a = 1;
                damagePreviewFlash.material.color = newColor;
            }
        }
    }

    public virtual void OnGUI()
    {
        // GUI.depth -9999999 draws the overlay in front of other GUI. It draws tex across the
        // whole screen at fadeAlpha, which is the captured outgoing view during crossFade.
        if (fadeAlpha > 0)
        {
            GUI.depth = -9999999;
            Color newColor = GUI.color;
            newColor.a = fadeAlpha;
            GUI.color = newColor;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), tex);
        }
    }

    /// <summary>
    /// Ignored while transitionsOff is set, which also blocks a second call during a running
    /// transition. fadeAlpha starts at 1. crossFadeAnimation lowers it by 0.5 per second, so it
    /// reaches zero over the same 2 seconds the coroutine waits.
    /// </summary>
    public virtual IEnumerator crossFade()
    {
        if (!transitionsOff)
        {
            fadeAlpha = 1;
            // The render texture is created once, at the screen size of first use, and then
            // reused. Release frees its hardware resources, and Unity recreates them the next time
            // it renders.
            if (!renderTex)
            {
                renderTex = new RenderTexture(Screen.width, Screen.height, 24);
            }
            if (day)
            {
                // The night tile animators (myAnimatorNight) start before the night camera is
                // revealed beneath the captured day image. The day animators are stopped only
                // after the switch.
                toggleWaterAnimation(false, true);
                transitionsOff = true;
                cameraLens.targetTexture = renderTex;
                tex = renderTex;
                cameraLensNight.enabled = true;
                cameraLens.enabled = true;
                yield return new WaitForSeconds(2f);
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
                // Mirror of the day branch: the day animators start now, and the night ones stop
                // after the switch.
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
    /// With specificUnit, only that unit is updated, without a poof. Otherwise, every active
    /// GameObject tagged "Unit" is updated. Movement is recomputed from baseMovementRange each
    /// time, so repeated calls never stack. For example, base 3 with bonusMoveAtNight 2 gives 5 at
    /// night.
    /// </summary>
    public virtual void evaluateDayNightEffects(bool playPoofs, Unit specificUnit)
    {
        if (specificUnit != null)
        {
            if (day)
            {
                specificUnit.movementRange = specificUnit.baseMovementRange + specificUnit.bonusMoveDay;
                // Werewolves can attack, counter and capture only at night.
                if (specificUnit.unitType == UnitType.werewolf)
                {
                    specificUnit.canAttack = false;
                    specificUnit.canCounter = false;
                    specificUnit.canCapture = false;
                }
            }
            else if (!day)
            {
                specificUnit.movementRange = specificUnit.baseMovementRange + specificUnit.bonusMoveAtNight;
                if (specificUnit.unitType == UnitType.werewolf)
                {
                    specificUnit.canAttack = true;
                    specificUnit.canCounter = true;
                    specificUnit.canCapture = true;
                }
            }
        }
        else
        {
            var units = GameObject.FindGameObjectsWithTag("Unit");
            for (int i = 0; i < units.Length; i++)
            {
                Unit indieUnit = units[i].GetComponent(typeof(Unit)) as Unit;
                if (indieUnit)
                {
                    // The poof and updateFacingArt run only for units with a transformEffect, and
                    // only when playPoofs is set. The poof plays 3 units above the unit.
                    if (indieUnit.transformEffect)
                    {
                        if (playPoofs)
                        {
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

    public virtual void crossFadeAnimation()
    {
        // Decreases at 0.5 per second and may end slightly below zero. OnGUI only draws while
        // fadeAlpha is above zero.
        if (fadeAlpha > 0)
        {
            fadeAlpha -= Time.deltaTime * 0.5f;
        }
    }

    /// <summary>
    /// Sections split by '*': 0 terrain digits, 1 borders, 2 doodads, 3 buildings, 4 units, 5 day
    /// flag, 6 cinematic tiles, 7 defenders, 8 snake oil. A suspended save adds 9 for faction data
    /// and 10 for match state. Sections 7 and 8 look up units placed by section 4, so that order
    /// matters.
    /// </summary>
    public virtual void loadMap(int whichMap, bool suspendedMap)
    {
        string[] strs;
        string[] mapData;
        string terrainData;
        float xPos;
        float zPos;

        // When resuming, whichMap is not used. DB.levelToLoad comes from section 10 and later
        // selects the unit permissions.
        if (suspendedMap)
        {
            DB.loadingSuspendedMap = false;
            resuming = true;
            strs = DB.suspendedMap.Split('*');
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
            // Five fields per faction for four factions: legend, money, team, player status,
            // handicap. For example, i=2 (faction 3) reads indices 10 to 14.
            for (int i = 0; i < 4; i++)
            {
                legends[i] = (LegendEnum)int.Parse(mapData[0 + (5 * i)]);
                money[i] = int.Parse(mapData[1 + (5 * i)]);
                teams[i] = int.Parse(mapData[2 + (5 * i)]);
                players[i] = (PlayerStatus)int.Parse(mapData[3 + (5 * i)]);
                handicap[i] = int.Parse(mapData[4 + (5 * i)]);
            }
            // In a story or challenge chapter (not -1), faction 1's legend becomes the solo
            // legend.
            if ((DB.activeStoryChapter != -1) || (DB.activeChallengeChapter != -1))
            {
                DB.soloLegend = legends[0];
            }
        }
        else
        {
            strs = DB.maps[whichMap].terrain.Split('*');
        }
        // Section 1 holds SW x, SW z, NE x, NE z. The heights of the borders are kept. The borders
        // are set before generateGrid is called.
        mapData = strs[1].Split('|');
        xPos = float.Parse(mapData[0]);
        worldBorderSW.position = new Vector3(xPos, worldBorderSW.position.y, worldBorderSW.position.z);
        zPos = float.Parse(mapData[1]);
        worldBorderSW.position = new Vector3(worldBorderSW.position.x, worldBorderSW.position.y, zPos);
        xPos = float.Parse(mapData[2]);
        worldBorderNE.position = new Vector3(xPos, worldBorderNE.position.y, worldBorderNE.position.z);
        zPos = float.Parse(mapData[3]);
        worldBorderNE.position = new Vector3(worldBorderNE.position.x, worldBorderNE.position.y, zPos);
        generateGrid();
        terrainData = strs[0];
        string storeStr = string.Empty;
        // Each grid cell uses two digits in row-then-column order: terrain type, then variant.
        // Values are therefore limited to 0-9. For example, "3102" gives terrain 3 variant 1, then
        // terrain 0 variant 2.
        int t = 0;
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
                    // Empty cells still consume their two characters, which keeps the later cells
                    // aligned.
                    t += 2;
                }
            }
        }

        // "0" means night and swaps to the night camera. Any value other than "1" or "0" leaves
        // day and the cameras unchanged.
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
            // Doodad triples: prefab index, x, z. The prefab's height is kept, and the object is
            // named after its prefab index.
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
            // Building groups of five: row, column, prefab index, faction, health. The tile and
            // the building are linked both ways, and the building is placed at the tile's
            // position.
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
            int faction;
            int type;
            // Unit groups of six: row, column, prefab type, faction, health, done flag.
            for (int i = 0; i < mapData.Length; i += 6)
            {
                type = int.Parse(mapData[i + 2]);
                faction = int.Parse(mapData[i + 3]);
                // Outside the editor, type 30 is replaced by the unit prefab of the faction's
                // legend. For faction 2 that is legends[1].
                if ((type == 30) && (!editorMode))
                {
                    type = DB.legends[(int)legends[(faction - 1)]].unitPrefab;
                }
                tempGO = Instantiate(unitPrefabs[type]) as GameObject;
                Unit newUnit = tempGO.GetComponent(typeof(Unit)) as Unit;
                newUnit.DB = DB;
                newUnit.faction = faction;
                newUnit.health = int.Parse(mapData[i + 4]);
                newUnit.updateHealthBar();
                tempTile = grid.row[int.Parse(mapData[i])].column[int.Parse(mapData[i + 1])];
                tempTile.unit = newUnit;
                newUnit.myTile = tempTile;
                newUnit.updateFactionArt();
                tempGO.transform.position = tempTile.myTransform.position;
                // Perks apply only outside the editor. A unit saved with "1" has already acted
                // this turn, so it is marked done and frozen after 0.1s.
                if (!editorMode)
                {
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
            // Triples of slot index, row, column. These are later used as grid row and column
            // indices.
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
            // Pairs of row and column. Each tile must already hold a unit from section 4.
            for (int i = 0; i < mapData.Length; i += 2)
            {
                Unit defenderUnit = grid.row[int.Parse(mapData[i])].column[int.Parse(mapData[i + 1])].unit;
                defenderUnit.defending = true;
            }
        }

        if (strs[8] != string.Empty)
        {
            mapData = strs[8].Split('|');
            // Groups of four: row, column, remaining turns, power.
            for (int i = 0; i < mapData.Length; i += 4)
            {
                Unit oilUnit = grid.row[int.Parse(mapData[i])].column[int.Parse(mapData[i + 1])].unit;
                oilUnit.snakeOilTurns = int.Parse(mapData[i + 2]);
                oilUnit.snakeOilPower = float.Parse(mapData[i + 3]);
            }
        }

        // Permissions are copied element by element from DB.maps[DB.levelToLoad], not from
        // whichMap, so the arrays are not shared with DB.
        for (int i = 0; i < unitPermissions.Length; i++)
        {
            unitPermissions[i].whichUnit = DB.maps[DB.levelToLoad].unitPermissions[i].whichUnit;
            for (int j = 0; j < unitPermissions[i].allowed.Length; j++)
            {
                unitPermissions[i].allowed[j] = DB.maps[DB.levelToLoad].unitPermissions[i].allowed[j];
            }
        }

        // An x of -1 in slot 0 means there is no start tile. Otherwise the camera target is set
        // and the camera snaps to it immediately.
        if (cinematicTiles[0].x != -1)
        {
            cameraCenter(grid.row[(int)cinematicTiles[0].x].column[(int)cinematicTiles[0].y].myTransform.position);
            cameraTransform.position = cameraTargetPosition;
        }

        UpdateMasterUnitArray();
        // Applies the day or night stats to the spawned units without poofs.
        evaluateDayNightEffects(false, null);
    }

    /// <summary>
    /// dayOrNight true targets each tile's myAnimator, and false targets myAnimatorNight. Empty
    /// cells and tiles without that animator are skipped.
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
}
