/*
 * Runs the menu screen changes (main, legend select, mission, options and custom game) by flipping
 * show flags and moving each panel's root transform on or off screen, with lockInput held across
 * coroutine waits so taps are ignored mid-change. The purchase button is a two-tap sequence
 * tracked by IAPbuttonState. Level-up and unlock toasts read DB.unlockLegend and DB.levelsGained,
 * which XP awards leave behind. Cloud sync merges each legend's level, XP and mission scores
 * between DB and DB_Cloud, keeping the higher value. Custom games build the tile grid once, then
 * loadMap fills it from a '*'-separated map string and displayMap scales and centres it in the
 * preview.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

//This object manages the Main and Map selection menus, in addition to setting data found in DB
public partial class MenuBrain : MonoBehaviour
{
    //drops legend selection and puts you back at main menu
    public virtual IEnumerator cancelToMain()
    {
        // All three mode flags are cleared so the next menu choice starts with no mode set;
        // lockInput stays true until the 0.15 s wait ends.
        storyMode = false;
        challengeMode = false;
        legendMode = false;
        lockInput = true;
        soundPool.Play(1);
        // Returns each of the five main menu buttons, indices 0 to 4, to its unpressed state.
        mainMenuButtons[0].reset();
        mainMenuButtons[1].reset();
        mainMenuButtons[2].reset();
        mainMenuButtons[3].reset();
        mainMenuButtons[4].reset();
        partialDim = false;
        showLegendSelect = false;
        // DB.saveOptionsOnly is called only when the options menu was open on leaving, so
        // cancelling from the other screens writes nothing here.
        if (showOptionsMenu)
            DB.saveOptionsOnly();
        showOptionsMenu = false;
        // Panels are hidden by moving them along z (custom map root to -15, options root to -50);
        // hitCustom and hitOptions bring them back by setting z to 0.
        customMapRoot.localPosition = new Vector3(customMapRoot.localPosition.x, customMapRoot.localPosition.y, -15);
        customMapParent.position = new Vector3(customMapParent.position.x, customMapParent.position.y, -50F);
        settingUpCustomGame = false;
        optionsRoot.localPosition = new Vector3(optionsRoot.localPosition.x, optionsRoot.localPosition.y, -50F);

        yield return new WaitForSeconds(0.15f);
        showMainMenu = true;
        lockInput = false;
    }

    public virtual IEnumerator cancelToLegendSelect()
    {
        // IAPbuttonState 2 is set by centerIAPButton while the purchase confirmation is showing.
        // Cancelling then only backs out of the confirmation: the price banner drops to y -50, the
        // map and chapter text return to their y positions, and the IAP collider is disabled, all
        // without leaving the mission screen.
        if (IAPbuttonState == 2)
        {
            soundPool.Play(1);
            IAPbuttonState = 1;
            priceRoot.localPosition = new Vector3(priceRoot.localPosition.x, -50f, priceRoot.localPosition.z);
            missionMapRoot.localPosition = new Vector3(missionMapRoot.localPosition.x, 0.7f, missionMapRoot.localPosition.z);
            chapterTextRoot.localPosition = new Vector3(chapterTextRoot.localPosition.x, 0.41f, chapterTextRoot.localPosition.z);
            IAPCollisionC.enabled = false;

            // Restores the text that centerIAPButton blanked: the node's myScore indexes the
            // legend's perkList for the description, and both chapter text fields get the same
            // level label.
            if (selectedMapNode)
            {
                mapTextPrint.printText(DB.legends[(int)validLegendList[selectedLegendSlot]].perkList[selectedMapNode.myScore].description);
                chapterText[0].text = "Level " + selectedMapNode.chapterNumber;
                chapterText[1].text = chapterText[0].text;
            }
        }
        else
        {
            soundPool.Play(1);
            lockInput = true;
            // The list is rebuilt before the slot is restored so selectedLegendSlot indexes the
            // fresh list; the remembered slot comes from whichever of storyMode or challengeMode
            // is set.
            generateValidLegendList();
            if (storyMode)
                selectedLegendSlot = DB.lastStoryLegendSelected;
            if (challengeMode)
                selectedLegendSlot = DB.lastChallengeLegendSelected;
            yield return new WaitForSeconds(0.1f);
            showLegendSelect = true;
            legendSelectMenuScaleRoot.localScale = new Vector3(1, 1, 1);
            legendSelectMenuScaleRoot.localPosition = new Vector3(legendSelectMenuScaleRoot.localPosition.x, legendSelectMenuScaleRoot.localPosition.y, 0);
            showMissionSelect = false;
            // The mission panel goes to z -15 while the legend panel comes back to scale 1 and z
            // 0.
            mapSelectMenuScaleRoot.localPosition = new Vector3(mapSelectMenuScaleRoot.localPosition.x, mapSelectMenuScaleRoot.localPosition.y, -15f);
            legendSelected = false;
            fadeMiddleLegend = false;
            // Runs after legendSelected and fadeMiddleLegend are cleared, so the legend screen is
            // redrawn with nothing selected.
            updateLegendSelect();
            lockInput = false;
        }
    }

    public virtual IEnumerator centerIAPButton()
    {
        //This method shows the price banner, shifts the map and chapter text off screen and displays the confirmation
        //text; if the player taps the button again the purchase starts processing
        chapterText[0].text = "";
        chapterText[1].text = "";
        soundPool.Play(0);
        // On the first tap the confirmation is shown and the state becomes 2. The IAP collider is
        // enabled only after a 0.1 s wait, so it takes no input before then.
        if (IAPbuttonState != 2)
        {
            //displayConfirm
            priceRoot.localPosition = new Vector3(priceRoot.localPosition.x, -0.497f, priceRoot.localPosition.z);
            chapterTextRoot.localPosition = new Vector3(chapterTextRoot.localPosition.x, 50f, chapterTextRoot.localPosition.z);
            IAPbuttonState = 2;
            missionMapRoot.localPosition = new Vector3(missionMapRoot.localPosition.x, 50f, missionMapRoot.localPosition.z);
            mapTextPrint.printText("This is an@b In-App Purchase@n which will boost this character to@b maximum level@n instantly, unlocking all of their abilities.  Tap the button again to proceed with your purchase.");
            yield return new WaitForSeconds(0.1f);
            IAPCollisionC.enabled = true;
        }
        else
        {
            // On the second tap the cancel button and price banner move away and the processing
            // banner takes the price banner's y of -0.497. The boost button's name and the booster
            // for the legend in the selected slot go to the store.
            cancelButtonRoot.localPosition = new Vector3(cancelButtonRoot.localPosition.x, 100, cancelButtonRoot.localPosition.z);
            priceRoot.localPosition = new Vector3(priceRoot.localPosition.x, -50f, priceRoot.localPosition.z);
            processingRoot.localPosition = new Vector3(processingRoot.localPosition.x, -0.497f, processingRoot.localPosition.z);
            purchaseProcessing = true;
            IAPButtonAnimation.press();
            // The store answers on this legend's booster.
            Billing.Store.Purchase(boostButton.name, boosters[(int)validLegendList[selectedLegendSlot]]);
        }

    }

    public virtual IEnumerator executeIAP()
    {
        // With DB.testFlight set, XP is awarded 1 point at a time for 512 steps; after any step
        // that sets unlockLegend or levelsGained, the toast coroutine is awaited before the next
        // step.
        if (DB.testFlight)
        {
            int legendSlot = (int)validLegendList[selectedLegendSlot];
            for (int x = 0; x < 512; x++)
            {
                DB.legends[legendSlot].awardXP(1);
                if (DB.unlockLegend != -1)
                    yield return StartCoroutine(levelUpToast(2.5f));
                if (DB.levelsGained > 0)
                    yield return StartCoroutine(levelUpToast(2.5f));
            }

        }
        else
        {
            int legendSlot = (int)validLegendList[selectedLegendSlot];
            // For a legend below level 5, 512 XP is awarded once per level from the current one to
            // 5. For example, level 2 runs x = 2 to 5, four awards or 2048 XP in total. Toasts
            // here start without being awaited.
            if (DB.legends[legendSlot].level < 5)
            {
                for (int x = DB.legends[legendSlot].level; x < 6; x++)
                    DB.legends[legendSlot].awardXP(512);
                if (DB.unlockLegend != -1)
                    StartCoroutine(levelUpToast(2.5f));
                if (DB.levelsGained > 0)
                    StartCoroutine(levelUpToast(2.5f));
            }
        }
        bool successfulPurchase = true;//placeholder for iap transaction response
        bool suspended = false;
        if (successfulPurchase == false)
        {
            //transaction failed cancelled or suspended
            if (suspended == false)
            {
                // Puts the purchase UI back with absolute positions (x and z forced to 0), unlike
                // centerIAPButton, which keeps each root's x and z.
                cancelButtonRoot.localPosition = new Vector3(0, 200, 0);
                priceRoot.localPosition = new Vector3(0f, -0.497f, 0f);
                processingRoot.localPosition = new Vector3(0f, -50F, 0f);
                purchaseProcessing = false;
                IAPButtonAnimation.reset();
                partialDim = false;

            }
            else
            {
                StartCoroutine(cancelToLegendSelect());
            }
        }
        else
        {
            //transation completed

            if (DB.testFlight)
                Debug.Log("This is where the XP would be awarded since this is the test build");
            else
            {
                int legendSlot = (int)validLegendList[selectedLegendSlot];
                if (DB.legends[legendSlot].level < 5)
                {
                    for (int x = DB.legends[legendSlot].level; x < 6; x++)
                        DB.legends[legendSlot].awardXP(512);

                    if (DB.unlockLegend != -1)
                        StartCoroutine(levelUpToast(2.5f));

                    if (DB.levelsGained > 0)
                        StartCoroutine(levelUpToast(2.5f));
                }
            }



            cancelButtonRoot.localPosition = new Vector3(0, 200, 0);
            priceRoot.localPosition = new Vector3(0f, -0.497f, 0f);
            processingRoot.localPosition = new Vector3(0f, -50F, 0f);
            purchaseProcessing = false;
            IAPButtonAnimation.reset();
            partialDim = false;
        }
    }

    //settings menu dominates screen
    public virtual IEnumerator hitOptions()
    {
        // DB.save runs before any waits. After the first 0.15 s the main menu hides behind the
        // dim; after the second, the volume text is refreshed before the options root moves to z
        // 0.
        lockInput = true;
        soundPool.Play(0);
        mainMenuButtons[4].press();
        DB.save(false);
        yield return new WaitForSeconds(0.15f);
        partialDim = true;
        showMainMenu = false;
        yield return new WaitForSeconds(0.15f);
        updateOptionsMenu();
        lockInput = false;
        showOptionsMenu = true;
        optionsRoot.localPosition = new Vector3(optionsRoot.localPosition.x, optionsRoot.localPosition.y, 0F);

    }
    //selecting the custom game button
    public virtual IEnumerator hitCustom()
    {
        lockInput = true;
        soundPool.Play(0);
        mainMenuButtons[2].press();
        // A "SuspendCustom" PlayerPrefs key sends the player straight into a game. Its string goes
        // to DB.suspendedMap, and the "main" scene loads after 1 s, giving the wipe and music fade
        // time to run. lockInput is never released because the scene changes.
        if(PlayerPrefs.HasKey("SuspendCustom"))
        {
            DB.victoryCondition = VictoryCondition.lastTeamStanding;
            DB.loadingSuspendedMap = true;
            DB.suspendedMap = PlayerPrefs.GetString("SuspendCustom");
            DB.levelToLoad = 0;
            wipe = true;
            lockInput = true;
            fadeMusic = true;
            yield return new WaitForSeconds(1.0f);
            UnityEngine.SceneManagement.SceneManager.LoadScene("main");
        }
        else
        {
            // madeGrid makes the grid get instantiated only once per MenuBrain, because
            // generateGrid creates a fresh tile for every cell.
            if (!madeGrid)
            {
                generateGrid();
                madeGrid = true;
            }
            yield return new WaitForSeconds(0.15f);
            partialDim = true;
            showMainMenu = false;
            yield return new WaitForSeconds(0.15f);
            lockInput = false;
            customMapRoot.localPosition = new Vector3(customMapRoot.localPosition.x, customMapRoot.localPosition.y, 0f);
            settingUpCustomGame = true;
            displayMap();
        }
    }

    public virtual void displayMap()
    {
        // customPlayerCount chooses the map list that selectedMap indexes; any count other than 2,
        // 3 or 4 loads nothing and leaves the previous border positions in place.
        if (customPlayerCount == 2)
            loadMap(twoPlayerMaps[selectedMap]);
        else if (customPlayerCount == 3)
            loadMap(threePlayerMaps[selectedMap]);
        else if (customPlayerCount == 4)
            loadMap(fourPlayerMaps[selectedMap]);

        // The ratio matches the map's z extent to the preview's depth. For example, a display
        // depth of 6 and a map depth of 12 give 0.5, which multiplies the parent's current scale.
        float displayDepth = (mapDisplayBounds[0].position.z - mapDisplayBounds[1].position.z);
        float mapDepth = (worldBorderNE.position.z - worldBorderSW.position.z);

        float ratio = (displayDepth / mapDepth);
        customMapParent.localScale = (customMapParent.localScale * ratio);

        // Shifts the parent by minus the map's centre. For example, NE x 10 and SW x 2 give a
        // centre of 6; with the parent at x 0, offX is -6. The same is done on z.
        float mapCentreX = (worldBorderNE.position.x + worldBorderSW.position.x) / 2;
        float offX = customMapParent.position.x - mapCentreX;

        float mapCentreZ = (worldBorderNE.position.z + worldBorderSW.position.z) / 2;
        float offZ = customMapParent.position.z - mapCentreZ;

        customMapParent.position = new Vector3(offX, customMapParent.position.y, offZ);



        //borders
        nextMap.position = new Vector3(worldBorderNE.position.x + 0.4f, nextMap.position.y, nextMap.position.z);
        // Arrows sit 0.4 units beyond the map's east and west edges. Only nextMap's local x is
        // checked: when it is under 4, the arrows are set to local x 4 and -4.
        previousMap.position = new Vector3(worldBorderSW.position.x - 0.4f, previousMap.position.y, previousMap.position.z);
        if (nextMap.localPosition.x < 4f)
        {
            nextMap.localPosition = new Vector3(4, nextMap.localPosition.y, nextMap.localPosition.z);
            previousMap.localPosition = new Vector3(-4, previousMap.localPosition.y, previousMap.localPosition.z);
        }

        // drawTerrain is called after loadMap has assigned every tile's terrain and variant.
        drawTerrain();
    }

    public virtual void updateOptionsMenu()
    {
        // Volume is shown as ten times the stored value, truncated toward zero; for example, 0.75
        // gives 7.5, which displays as 7. Both fields in each pair get the same text.
        float volume = (10 * DB.musicVolume);
        int volumeInt = (int)volume;
        volumeText[0].text = volumeInt.ToString();
        volumeText[1].text = volumeText[0].text;
        volume = (10 * DB.SFXVolume);
        volumeInt = (int)volume;
        volumeText[2].text = volumeInt.ToString();
        volumeText[3].text = volumeText[2].text;
    }

    /// <summary>
    /// Pushes local progress up. A higher local level copies level and XP together, so cloud 3/900
    /// against local 4/100 becomes 4/100. An equal level copies only a higher XP. Mission scores
    /// are raised one at a time. DB.legends.Length drives the loop, so DB_Cloud needs at least as
    /// many legends, and DB needs as many missions as the cloud arrays.
    /// </summary>
    public virtual void updateCloudDB()
    {
        for (int x = 0; x < DB.legends.Length; x++)
        {
            if (DB_Cloud.legends[x].level < DB.legends[x].level)
            {
                DB_Cloud.legends[x].level = DB.legends[x].level;
                DB_Cloud.legends[x].xp = DB.legends[x].xp;
            }
            else if (DB_Cloud.legends[x].level == DB.legends[x].level && DB_Cloud.legends[x].xp < DB.legends[x].xp)
            {
                DB_Cloud.legends[x].xp = DB.legends[x].xp;
            }
            for (int y = 0; y < DB_Cloud.legends[x].storyMissions.Length; y++)
            {
                if (DB_Cloud.legends[x].storyMissions[y].score < DB.legends[x].storyMissions[y].score)
                    DB_Cloud.legends[x].storyMissions[y].score = DB.legends[x].storyMissions[y].score;
            }
            for (int y = 0; y < DB_Cloud.legends[x].challengeMissions.Length; y++)
            {
                if (DB_Cloud.legends[x].challengeMissions[y].score < DB.legends[x].challengeMissions[y].score)
                    DB_Cloud.legends[x].challengeMissions[y].score = DB.legends[x].challengeMissions[y].score;
            }
        }
        // The cloud DB is saved first, then its cloudData is handed to CloudSave.
        DB_Cloud.save(true);
        CloudSave.Cloud.Save(DB_Cloud.cloudData);
    }
    
    public virtual void cloudDownloadComplete(List<System.Object> keyList)
    {
    }

    public virtual void attemptToGetLatestCloudSave()
    {
        // A null or empty load leaves DB_Cloud unloaded and cloudReady unchanged.
        string cloudSave = CloudSave.Cloud.Load();
        if (cloudSave != null && cloudSave != string.Empty)
        {
            DB_Cloud.load(cloudSave);
            DB_Cloud.cloudReady = true;
        }
    }

    public virtual void saveAndUpdateCloud()
    {
        DB.save(false);
        // Unity's object truth test skips the cloud merge when DB_Cloud is missing or destroyed;
        // the local save still happens.
        if (DB_Cloud)
            updateCloudDB();
    }

    public virtual IEnumerator hitCloud()
    {
        lockInput = true;
        soundPool.Play(4);
        iCloudButton.press();
        // The merge runs at once; the 0.5 s wait only keeps the button pressed and input locked.
        grabCloudData();
        yield return new WaitForSeconds(0.5f);
        iCloudButton.reset();
        lockInput = false;
    }

    
    /// <summary>
    /// Mirrors updateCloudDB in the other direction: higher cloud levels, XP at equal level, and
    /// mission scores are pulled into DB. Perks are unlocked afterwards, since levels may have
    /// risen. DB is not saved here.
    /// </summary>
    public virtual void grabCloudData()
    {
        for(int x = 0; x < DB.legends.Length; x++)
        {
            if (DB_Cloud.legends[x].level > DB.legends[x].level)
            {
                DB.legends[x].level = DB_Cloud.legends[x].level;
                DB.legends[x].xp = DB_Cloud.legends[x].xp;
            }
            else if(DB_Cloud.legends[x].level == DB.legends[x].level && DB_Cloud.legends[x].xp > DB.legends[x].xp)
            {
                DB.legends[x].xp = DB_Cloud.legends[x].xp;
            }
            for(int y = 0; y < DB_Cloud.legends[x].storyMissions.Length; y++)
            {
                if (DB_Cloud.legends[x].storyMissions[y].score > DB.legends[x].storyMissions[y].score)
                {
                    DB.legends[x].storyMissions[y].score = DB_Cloud.legends[x].storyMissions[y].score;
                }
            }
            for(int y = 0; y < DB_Cloud.legends[x].challengeMissions.Length; y++)
            {
                if (DB_Cloud.legends[x].challengeMissions[y].score > DB.legends[x].challengeMissions[y].score)
                {
                    DB.legends[x].challengeMissions[y].score = DB_Cloud.legends[x].challengeMissions[y].score;
                }
            }
        }
        DB.unlockPerks();
    }

    /// <summary>
    /// Each call shows at most one toast, and an unlock takes precedence over a level-up. Callers
    /// await or start one call per pending event.
    /// </summary>
    public virtual IEnumerator levelUpToast(float initialDelay)
    {
        lockInput = true;
        yield return new WaitForSeconds(initialDelay);
        // An unlock toast shows only if the legend is still at level 0. It raises that legend to
        // level 1, clears unlockLegend, unlocks perks and saves locally and to the cloud.
        if (DB.unlockLegend != -1 && DB.legends[DB.unlockLegend].level == 0)
        {
            toastTitleText[0].text = "Unlock!";
            toastTitleText[1].text = "Unlock!";
            DB.legends[DB.unlockLegend].level = 1;
            soundPool.Play(4);
            toastAnimator.localScale = new Vector3(0, 0, 0);
            showToastWindow = true;
            string legendName = DB.legends[DB.unlockLegend].shortName;
            // The Ghast unlock gets its own message.
            if (DB.unlockLegend == (int)LegendEnum.Ghast)
                toastField.printText("@bAll Living Legends@n are now unlocked.  In addition, you can now@b play as any legend in Story Mode.");
            else
                toastField.printText("@b" + legendName + "@n is now available to play in@b Challenge Mode@n and@b Custom Games.");
            DB.unlockLegend = -1;
            DB.unlockPerks();
            saveAndUpdateCloud();
        }
        else if (DB.levelsGained > 0)
        {
            toastTitleText[0].text = "Level Up!";
            toastTitleText[1].text = "Level Up!";
            soundPool.Play(4);
            toastAnimator.localScale = new Vector3(0, 0, 0);
            showToastWindow = true;
            int legendLevel = DB.legends[(int)DB.soloLegend].level;
            // Announces the perk at level minus levelsGained in perkOrder. For example, at level 5
            // with 2 levels gained it shows perkOrder[3], then levelsGained drops to 1 so the next
            // call shows perkOrder[4]. The legend is DB.soloLegend, not the selected slot.
            int perkToAnnounce = legendLevel - DB.levelsGained;
            int perkOrder = DB.legends[(int)DB.soloLegend].perkOrder[perkToAnnounce];
            string perkDescription = DB.legends[(int)DB.soloLegend].perkList[perkOrder].description;
            toastField.printText(perkDescription);
            DB.levelsGained -= 1;

        }
        // An unlock for a legend that already has a level shows no toast, and the flag is cleared
        // so it won't fire again.
        if (DB.unlockLegend != -1 && DB.legends[DB.unlockLegend].level != 0)
            DB.unlockLegend = -1;
        lockInput = false;
    }

    

    public virtual void generateGrid()
    {
        for (int r = 0; r < grid.row.Length; r++)
            for (int c = 0; c < grid.row[r].column.Length; c++)
            {
                // Tiles are spaced by the parent's current x scale along both x and z; each
                // records its row, column and a back-link to this MenuBrain.
                tempGO = (GameObject)Instantiate(tilePrefab, new Vector3(c * customMapParent.localScale.x, 0, r * customMapParent.localScale.x), Quaternion.identity);
                Tile t = (Tile)tempGO.GetComponent(typeof(Tile));
                t.menuBrain = this;
                grid.row[r].column[c] = t;
                t.r = r;
                t.c = c;
            }
        // A second pass, run after every cell holds a tile, parents each tile to customMapParent,
        // resets its local scale to 1, then calls findNeighbors_menu.
        for (int r = 0; r < grid.row.Length; r++)
            for (int c = 0; c < grid.row[r].column.Length; c++)
                if (grid.row[r].column[c])
                {
                    grid.row[r].column[c].myTransform.parent = customMapParent;
                    grid.row[r].column[c].myTransform.localScale = new Vector3(1, 1, 1);
                    grid.row[r].column[c].findNeighbors_menu();
                }
    }

    public virtual void loadMap(int whichMap)
    {
        // Section 0 holds tile digits, section 1 holds four '|'-separated bounds (SW x, SW z, NE
        // x, NE z), and section 3 holds buildings.
        string[] brokenDownMapData = DB.maps[whichMap].terrain.Split('*');
        string[] boundsData = brokenDownMapData[1].Split('|');
        float swx = (float)UnityBuiltins.parseFloat(boundsData[0]);
        worldBorderSW.localPosition = (new Vector3(swx, worldBorderSW.localPosition.y, worldBorderSW.localPosition.z));
        float swz = (float)UnityBuiltins.parseFloat(boundsData[1]);
        worldBorderSW.localPosition = (new Vector3(worldBorderSW.localPosition.x, worldBorderSW.localPosition.y, swz));

        float nex = (float)UnityBuiltins.parseFloat(boundsData[2]);
        worldBorderNE.localPosition = (new Vector3(nex, worldBorderNE.localPosition.y, worldBorderNE.localPosition.z));
        float nez = (float)UnityBuiltins.parseFloat(boundsData[3]);
        worldBorderNE.localPosition = (new Vector3(worldBorderNE.localPosition.x, worldBorderNE.localPosition.y, nez));

        string tileTypes = brokenDownMapData[0];
        int charIndex = 0;
        // Each cell uses two digits, terrain type then variant, so each value lies in 0 to 9; for
        // example, "31" gives terrain 3 and variant 1. Empty cells still skip two characters so
        // later cells stay aligned.
        for (int r = 0; r < grid.row.Length; r++)
            for (int c = 0; c < grid.row[r].column.Length; c++)
            {
                if (grid.row[r].column[c])
                {
                    tempTile = grid.row[r].column[c];
                    // Any building already on the tile from a previous map is destroyed before the
                    // new data is applied.
                    if (tempTile.building)
                        UnityEngine.Object.Destroy(tempTile.building.gameObject);

                    string digit = string.Empty + tileTypes[charIndex];
                    int pickType = UnityBuiltins.parseInt(digit);
                    tempTile.terrain = (TerrainType)pickType;
                    ++charIndex;
                    digit = string.Empty + tileTypes[charIndex];
                    pickType = UnityBuiltins.parseInt(digit);
                    tempTile.variant = pickType;
                    ++charIndex;
                }
                else
                {
                    charIndex += 2;
                }
            }
        if (brokenDownMapData[3] != string.Empty)//there are buildings
        {
            string[] structDatum = brokenDownMapData[3].Split('|');
            // Each building takes five fields: row, column, prefab index, faction, and a fifth
            // that is not read here.
            for (int i = 0; i < structDatum.Length; i += 5)
            {
                tempGO = UnityEngine.Object.Instantiate(buildingPrefabs[UnityBuiltins.parseInt(structDatum[i + 2])]);
                Building myBuilding = (Building)tempGO.GetComponent(typeof(Building));
                myBuilding.faction = UnityBuiltins.parseInt(structDatum[i + 3]);
                tempTile = grid.row[UnityBuiltins.parseInt(structDatum[i])].column[UnityBuiltins.parseInt(structDatum[i + 1])];
                tempTile.building = myBuilding;
                myBuilding.myTile = tempTile;
                myBuilding.myTransform.parent = tempTile.myTransform;
                myBuilding.myTransform.localScale = new Vector3(1, 1, 1);
                // The building's world position is copied from its tile after parenting, so it
                // sits exactly on that tile.
                tempGO.transform.position = tempTile.myTransform.position;
            }
        }
    }
}
