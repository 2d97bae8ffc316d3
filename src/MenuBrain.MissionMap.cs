/*
 * Builds and drives the mission map shown after a legend is confirmed in the menu: a horizontal
 * row of nodes for the legend's story missions, challenge missions or levels, depending on which
 * of storyMode, challengeMode or legendMode is set (checked in that order). Selecting a node
 * updates the chapter text and description, turns the chosen mini hero toward it and sets
 * mapTargetPosition; tapping the already-selected unlocked node launches the mission. Story
 * missions first step through a cinematic with executeCinematicStep, and challenge missions call
 * startMission directly. startMission copies the map's player setup into DB and loads the "main"
 * scene. animatePortraits eases the cinematic portrait slots by Time.deltaTime, so it is meant to
 * be called repeatedly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class MenuBrain : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Coroutine that runs once a legend is confirmed. It hides the boost button, locks input and
    /// highlights portrait 2, then waits 0.3 s, sets fadeMiddleLegend, and waits another 0.3 s.
    /// After that it sets up the map screen for the current mode and builds the map for the legend
    /// at validLegendList[selectedLegendSlot].
    /// </summary>
    public virtual System.Collections.IEnumerator selectLegend()
    {
        // The boost button is parked at y -50 and IAPbuttonState is reset to 0. Only the
        // legend-mode branch below can bring it back.
        UnityEngine.Vector3 boostPosition = boostButton.localPosition;
        boostPosition.y = -50;
        boostButton.localPosition = boostPosition;
        IAPbuttonState = 0;
        // Input stays locked through both waits and the map build. It is released only at the end,
        // whichever mode branch ran, including when no mode flag is set.
        lockInput = true;
        soundPool.Play(2);
        legendSelected = true;
        legendSelectPortraitRenderers[2].material.color = new UnityEngine.Color(1, 1, 1, 1);
        yield return new UnityEngine.WaitForSeconds(0.3f);
        fadeMiddleLegend = true;
        yield return new UnityEngine.WaitForSeconds(0.3f);
        showLegendSelect = false;
        // The story and challenge branches do the same steps. Each collapses the legend picker to
        // scale zero, pushes it back to z -15, records and persists the choice, and brings the map
        // root forward to z 0.
        if (storyMode)
        {
            legendSelectMenuScaleRoot.localScale = new UnityEngine.Vector3(0, 0, 0);
            UnityEngine.Vector3 legendRootPosition = legendSelectMenuScaleRoot.localPosition;
            legendRootPosition.z = -15;
            legendSelectMenuScaleRoot.localPosition = legendRootPosition;
            // DB.soloLegend stores the legend value itself, while lastStoryLegendSelected and the
            // "StoryLegend" pref store the slot index. Restoring the pref therefore only picks the
            // same legend if validLegendList has the same order.
            DB.soloLegend = ( validLegendList )[selectedLegendSlot];
            DB.lastStoryLegendSelected = selectedLegendSlot;
            UnityEngine.PlayerPrefs.SetInt("StoryLegend", DB.lastStoryLegendSelected);
            // PlayerPrefs.Save writes the changed preference to disk now instead of waiting for a
            // normal quit.
            UnityEngine.PlayerPrefs.Save();
            showMissionSelect = true;
            UnityEngine.Vector3 missionTextPosition = selectMissionText.localPosition;
            missionTextPosition.y = 2.96f;
            selectMissionText.localPosition = missionTextPosition;
            // The description window sits at x 0 in story mode and at x 50 in challenge mode. Mode
            // switches depend on both branches setting it explicitly.
            UnityEngine.Vector3 descriptionPosition = mapDescriptionWindow.localPosition;
            descriptionPosition.x = 0;
            mapDescriptionWindow.localPosition = descriptionPosition;
            UnityEngine.Vector3 mapRootPosition = mapSelectMenuScaleRoot.localPosition;
            mapRootPosition.z = 0;
            mapSelectMenuScaleRoot.localPosition = mapRootPosition;
            // The legend enum value is cast to int. The same int indexes DB.legends and miniHeroes
            // in buildStoryModeMap.
            buildStoryModeMap(( (int)( validLegendList )[selectedLegendSlot] ));
        }
        else
        {
            // Same as the story branch, except it uses the "ChallengeLegend" key and
            // lastChallengeLegendSelected, and puts the description window at x 50.
            if (challengeMode)
            {
                legendSelectMenuScaleRoot.localScale = new UnityEngine.Vector3(0, 0, 0);
                UnityEngine.Vector3 legendRootPosition = legendSelectMenuScaleRoot.localPosition;
                legendRootPosition.z = -15;
                legendSelectMenuScaleRoot.localPosition = legendRootPosition;
                DB.soloLegend = ( validLegendList )[selectedLegendSlot];
                DB.lastChallengeLegendSelected = selectedLegendSlot;
                UnityEngine.PlayerPrefs.SetInt("ChallengeLegend", DB.lastChallengeLegendSelected);
                UnityEngine.PlayerPrefs.Save();
                showMissionSelect = true;
                UnityEngine.Vector3 missionTextPosition = selectMissionText.localPosition;
                missionTextPosition.y = 2.96f;
                selectMissionText.localPosition = missionTextPosition;
                UnityEngine.Vector3 descriptionPosition = mapDescriptionWindow.localPosition;
                descriptionPosition.x = 50;
                mapDescriptionWindow.localPosition = descriptionPosition;
                UnityEngine.Vector3 mapRootPosition = mapSelectMenuScaleRoot.localPosition;
                mapRootPosition.z = 0;
                mapSelectMenuScaleRoot.localPosition = mapRootPosition;
                buildStoryModeMap(( (int)( validLegendList )[selectedLegendSlot] ));
            }
            else
            {
                // Legend mode saves no preference and leaves DB.soloLegend unchanged. It moves the
                // mission title text to y 10 instead of 2.96.
                if (legendMode)
                {
                    UnityEngine.Vector3 descriptionPosition = mapDescriptionWindow.localPosition;
                    descriptionPosition.x = 0;
                    mapDescriptionWindow.localPosition = descriptionPosition;
                    legendSelectMenuScaleRoot.localScale = new UnityEngine.Vector3(0, 0, 0);
                    UnityEngine.Vector3 legendRootPosition = legendSelectMenuScaleRoot.localPosition;
                    legendRootPosition.z = -15;
                    legendSelectMenuScaleRoot.localPosition = legendRootPosition;
                    UnityEngine.Vector3 missionTextPosition = selectMissionText.localPosition;
                    missionTextPosition.y = 10f;
                    selectMissionText.localPosition = missionTextPosition;
                    showMissionSelect = true;
                    UnityEngine.Vector3 mapRootPosition = mapSelectMenuScaleRoot.localPosition;
                    mapRootPosition.z = 0;
                    mapSelectMenuScaleRoot.localPosition = mapRootPosition;
                    buildStoryModeMap(( (int)( validLegendList )[selectedLegendSlot] ));

                    // The boost button comes back to y 2.91 only while the legend is below
                    // DB.maxLevel. IAPbuttonState becomes 1, and the button object's name is
                    // replaced with the legend's productID.
                    if (( DB.legends )[( (int)( validLegendList )[selectedLegendSlot] )].level < DB.maxLevel)
                    {
                        IAPbuttonState = 1;
                        UnityEngine.Vector3 shownBoostPosition = boostButton.localPosition;
                        shownBoostPosition.y = 2.91f;
                        boostButton.localPosition = shownBoostPosition;
                        boostButton.name = ( DB.legends )[( (int)( validLegendList )[selectedLegendSlot] )].productID;
                    }

                }

            }

        }

        // Reached on every path.
        lockInput = false;
    }

    /// <summary>
    /// Rebuilds the map from scratch for legend index whichLegend. It returns every mini hero to
    /// miniHeroGroup at local origin and destroys the old "group" child. It then creates a fresh
    /// group and adds one node per mission or level, plus a connector line after every node except
    /// the last. Mission nodes are spaced 3 units apart and level nodes 2 apart. These spacings
    /// must match the -3 and -2 multipliers in selectMapNode, so that the selected node can be
    /// brought to the root's origin.
    /// </summary>
    public virtual void buildStoryModeMap(int whichLegend)
    {
        // Clearing the selection first means the preselect call during the build takes the "new
        // node" path. The hero-walk block in selectMapNode is skipped because there is no previous
        // node.
        selectedMapNode = null;
        int t;
        for (t = 0;t < miniHeroes.Length; t++)
        {
            ( miniHeroes )[t].myTransform.parent = miniHeroGroup;
            ( miniHeroes )[t].myTransform.localPosition = new UnityEngine.Vector3(0, 0, 0);
        }

        // Object.Destroy is deferred to the end of the frame. The old group and the new one, which
        // is also named "group", therefore coexist under missionMapRoot until then.
        if (( missionMapRoot.Find("group") ))
        {
            UnityEngine.Object.Destroy(( ( missionMapRoot.Find("group") ).gameObject ));
        }

        tempGO = UnityEngine.Object.Instantiate(emptyGroupPrefab);
        UnityEngine.Transform missionMapGroup = tempGO.transform;
        missionMapGroup.parent = missionMapRoot;
        missionMapGroup.localPosition = new UnityEngine.Vector3(0, 0, 0);
        missionMapGroup.localScale = new UnityEngine.Vector3(1, 1, 1);
        missionMapGroup.name = "group";
        UnityEngine.Transform markerTrans;
        MapNode markerNode;
        if (storyMode)
        {
            totalMapNodes = ( DB.legends )[whichLegend].storyMissions.Length;
            for (t = 0;t < totalMapNodes; t++)
            {
                tempGO = UnityEngine.Object.Instantiate(mapNodePrefab);
                markerTrans = tempGO.transform;
                markerNode = ( tempGO.GetComponent<MapNode>() );
                markerTrans.parent = missionMapGroup;
                markerTrans.localScale = new UnityEngine.Vector3(1, 1, 1);
                markerNode.chapterNumber = t + 1;
                // Unlock rule: the first mission is always open, and each later one opens once the
                // previous mission has a nonzero score. For example, scores [120, 0, 0] give nodes
                // 1 and 2 unlocked and node 3 locked.
                if (t == 0 || ( ( DB.legends )[whichLegend].storyMissions )[t - 1].score != 0)
                {
                    markerNode.myNumber.text = ( t + 1 ).ToString();
                    markerNode.locked = false;
                    markerNode.myScore = ( DB.legends )[whichLegend].storyMissions[t].score;
                    markerNode.myMap = ( DB.legends )[whichLegend].storyMissions[t].map;
                }
                else
                {
                    // Locked nodes get no number and the locked sprite. myScore and myMap are not
                    // assigned here, so they keep whatever the prefab holds.
                    markerNode.myNumber.text = String.Empty;
                    markerNode.locked = true;
                    markerNode.mySprite.sprite = lockedMapSprite;
                }

                // Node t sits at x = 3t: node 0 at 0, node 4 at 12.
                markerTrans.localPosition = new UnityEngine.Vector3(t * 3, 0, 0);
                // Each line is placed at its own node's position. N missions therefore produce N-1
                // lines, and the last node has none.
                if (t < ( DB.legends[whichLegend].storyMissions.Length ) - 1)
                {
                    tempGO = UnityEngine.Object.Instantiate(mapLinePrefab);
                    tempGO.transform.parent = missionMapGroup;
                    tempGO.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                    tempGO.transform.localPosition = markerTrans.localPosition;
                }

                // The last played mission is preselected with triggeredByTap false. The hero is
                // placed on it, and the map root's x is set straight to the mapTargetPosition.x
                // that selectMapNode has just computed. If lastPlayedStoryMission is outside
                // 0..N-1, no node is selected and selectedMapNode stays null.
                if (t == ( DB.legends[whichLegend].lastPlayedStoryMission ))
                {
                    // The hero is positioned after this call because selectMapNode, with no
                    // previous node, does not give the hero a targetMapNode.
                    selectMapNode(markerNode, false);
                    ( miniHeroes )[( (int)( validLegendList )[selectedLegendSlot] )].myTransform.parent = missionMapGroup;
                    ( miniHeroes )[( (int)( validLegendList )[selectedLegendSlot] )].myTransform.position = markerTrans.position;
                    UnityEngine.Vector3 mapPosition = missionMapRoot.localPosition;
                    mapPosition.x = mapTargetPosition.x;
                    missionMapRoot.localPosition = mapPosition;
                }

            }

        }
        else
        {
            if (challengeMode)
            {
                totalMapNodes = ( DB.legends )[whichLegend].challengeMissions.Length;
                for (t = 0;t < totalMapNodes; t++)
                {
                    tempGO = UnityEngine.Object.Instantiate(mapNodePrefab);
                    markerTrans = tempGO.transform;
                    markerNode = ( tempGO.GetComponent<MapNode>() );
                    markerTrans.parent = missionMapGroup;
                    markerTrans.localScale = new UnityEngine.Vector3(1, 1, 1);
                    markerNode.chapterNumber = t + 1;
                    // Same unlock rule as story missions, applied to challengeMissions scores.
                    if (t == 0 || ( ( DB.legends )[whichLegend].challengeMissions )[t - 1].score != 0)
                    {
                        markerNode.myNumber.text = ( t + 1 ).ToString();
                        markerNode.locked = false;
                        markerNode.myScore = ( DB.legends )[whichLegend].challengeMissions[t].score;
                        markerNode.myMap = ( DB.legends )[whichLegend].challengeMissions[t].map;
                    }
                    else
                    {
                        markerNode.myNumber.text = String.Empty;
                        markerNode.locked = true;
                        markerNode.mySprite.sprite = lockedMapSprite;
                    }

                    markerTrans.localPosition = new UnityEngine.Vector3(t * 3, 0, 0);
                    if (t < ( DB.legends[whichLegend].challengeMissions.Length ) - 1)
                    {
                        tempGO = UnityEngine.Object.Instantiate(mapLinePrefab);
                        tempGO.transform.parent = missionMapGroup;
                        tempGO.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                        tempGO.transform.localPosition = markerTrans.localPosition;
                    }

                    // Preselects via lastPlayedChallengeMission in the same way, with the same
                    // out-of-range outcome.
                    if (t == ( DB.legends[whichLegend].lastPlayedChallengeMission ))
                    {
                        selectMapNode(markerNode, false);
                        ( miniHeroes )[( (int)( validLegendList )[selectedLegendSlot] )].myTransform.parent = missionMapGroup;
                        ( miniHeroes )[( (int)( validLegendList )[selectedLegendSlot] )].myTransform.position = markerTrans.position;
                        UnityEngine.Vector3 mapPosition = missionMapRoot.localPosition;
                        mapPosition.x = mapTargetPosition.x;
                        missionMapRoot.localPosition = mapPosition;
                    }

                }

            }
            else
            {
                // Legend mode draws DB.maxLevel nodes with the second prefab and line. It places
                // no mini hero and sets no myMap.
                if (legendMode)
                {
                    for (t = 0;t < DB.maxLevel; t++)
                    {
                        tempGO = UnityEngine.Object.Instantiate(mapNodePrefab2);
                        markerTrans = tempGO.transform;
                        markerNode = ( tempGO.GetComponent<MapNode>() );
                        markerTrans.parent = missionMapGroup;
                        markerTrans.localScale = new UnityEngine.Vector3(1, 1, 1);
                        markerNode.chapterNumber = t + 1;
                        // Level node t is unlocked while the legend's level is greater than t. For
                        // example, level 3 unlocks nodes 1 to 3.
                        if (( DB.legends )[whichLegend].level > t)
                        {
                            markerNode.myNumber.text = ( t + 1 ).ToString();
                            markerNode.locked = false;
                            // myScore holds perkOrder[t] in both branches. selectMapNode uses it
                            // as an index into perkList, so locked levels still describe their
                            // perk.
                            markerNode.myScore = ( DB.legends )[whichLegend].perkOrder[t];
                        }
                        else
                        {
                            markerNode.myNumber.text = String.Empty;
                            markerNode.locked = true;
                            markerNode.myScore = ( DB.legends )[whichLegend].perkOrder[t];
                            markerNode.mySprite.sprite = lockedMapSprite;
                        }

                        // Level nodes are 2 units apart, so node t sits at x = 2t.
                        markerTrans.localPosition = new UnityEngine.Vector3(t * 2, 0, 0);
                        if (t < DB.maxLevel - 1)
                        {
                            tempGO = UnityEngine.Object.Instantiate(mapLinePrefab2);
                            tempGO.transform.parent = missionMapGroup;
                            tempGO.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                            tempGO.transform.localPosition = markerTrans.localPosition;
                        }

                        // Preselects the node for the current level. A level of 0 matches no node,
                        // leaving nothing selected.
                        if (t == ( ( DB.legends )[whichLegend].level - 1 ))
                        {
                            selectMapNode(markerNode, false);
                            UnityEngine.Vector3 mapPosition = missionMapRoot.localPosition;
                            mapPosition.x = mapTargetPosition.x;
                            missionMapRoot.localPosition = mapPosition;
                        }

                    }

                }

            }

        }

    }

    /// <summary>
    /// Handles both programmatic selection and taps. Choosing a different node, or re-choosing the
    /// same node with triggeredByTap false, refreshes the selection. A tap on the node that is
    /// already selected is treated as a launch request instead.
    /// </summary>
    public virtual void selectMapNode(MapNode whichMapNode, bool triggeredByTap)
    {
        if (( selectedMapNode ))
        {
            selectedMapNode.hideScore();
        }

        if (whichMapNode == null)
        {
            UnityEngine.MonoBehaviour.print("fail");
        }

        // Equivalent to "not a tap on the already-selected node".
        if (selectedMapNode != whichMapNode || ( selectedMapNode == whichMapNode && triggeredByTap != true ))
        {
            // The hero walks only outside legend mode, only when a previous node was selected, and
            // only when the new node differs and is unlocked. Tapping a locked node still selects
            // it but leaves the hero where it is.
            if (legendMode != true && selectedMapNode != null && selectedMapNode != whichMapNode && whichMapNode.locked != true)
            {
                // The hero faces east when the target lies to its right in world x, and west
                // otherwise, including when both x values are equal.
                if (whichMapNode.myTransform.position.x > ( ( miniHeroes )[( (int)( validLegendList )[selectedLegendSlot] )].myTransform.position.x ))
                {
                    ( miniHeroes )[( (int)( validLegendList )[selectedLegendSlot] )].facingDirection = FacingDirection.east;
                }
                else
                {
                    ( miniHeroes )[( (int)( validLegendList )[selectedLegendSlot] )].facingDirection = FacingDirection.west;
                }

                ( miniHeroes )[( (int)( validLegendList )[selectedLegendSlot] )].targetMapNode = whichMapNode.myTransform;
                ( miniHeroes )[( (int)( validLegendList )[selectedLegendSlot] )].updateFacingArt();
            }

            selectedMapNode = whichMapNode;
            if (legendMode != true)
            {
                selectedMapNode.showScore();
                // The target x is the negated node offset: chapter 3 gives (3-1) × -3 = -6. This
                // cancels the node's x of 6 when applied to the map root. In legend mode, level 5
                // gives -8.
                mapTargetPosition.x = ( ( selectedMapNode.chapterNumber - 1 ) * -3 );
            }
            else
            {
                mapTargetPosition.x = ( ( selectedMapNode.chapterNumber - 1 ) * -2 );
            }

            // Without any of the three mode flags, chapterText[0] keeps its previous text. That
            // text is still copied to chapterText[1].
            if (storyMode)
            {
                chapterText[0].text = ( "Chapter " + selectedMapNode.chapterNumber );
            }
            else
            {
                if (challengeMode)
                {
                    chapterText[0].text = ( "Challenge " + selectedMapNode.chapterNumber );
                }
                else
                {
                    if (legendMode)
                    {
                        chapterText[0].text = ( "Level " + selectedMapNode.chapterNumber );
                    }

                }

            }

            chapterText[1].text = chapterText[0].text;
            if (legendMode)
            {
                // In legend mode, the description comes from the selected legend's perkList at
                // index myScore, which is the perkOrder value stored when the map was built.
                mapTextPrint.printText(( ( DB.legends )[( (int)( validLegendList )[selectedLegendSlot] )].perkList )[whichMapNode.myScore].description);
            }
            else
            {
                if (whichMapNode.locked != true)
                {
                    mapTextPrint.printText(( DB.maps )[whichMapNode.myMap].mapDescription);
                }
                else
                {
                    // Locked mission nodes never received a myMap, so a fixed unlock hint is
                    // printed instead of reading DB.maps.
                    mapTextPrint.printText("Complete previous chapters with this legend to unlock this mission.");
                }

            }

        }
        else
        {
            // Always true in this branch. Taps on a locked node, or any tap in legend mode, do
            // nothing.
            if (selectedMapNode == whichMapNode)
            {
                if (triggeredByTap && whichMapNode.locked != true && legendMode != true)
                {
                    // Confirms the launch: sound 2, cancel button root moved to y 20, and a
                    // "pulse" jiggle on the hero.
                    soundPool.Play(2);
                    UnityEngine.Vector3 cancelPosition = mapCancelButtonRoot.localPosition;
                    cancelPosition.y = 20;
                    mapCancelButtonRoot.localPosition = cancelPosition;
                    ( miniHeroes )[( (int)( validLegendList )[selectedLegendSlot] )].jiggle("pulse");
                    // Story launch starts the map's storyCinematic at step 0. The mission itself
                    // starts only when executeCinematicStep runs past the last step.
                    // lastPlayedStoryMission is stored as chapterNumber - 1, the same index t that
                    // buildStoryModeMap compares, so the next build preselects this node.
                    if (storyMode)
                    {
                        cinematicMode = true;
                        currentCinematicStep = 0;
                        activeCinematic = ( DB.maps )[selectedMapNode.myMap].storyCinematic;
                        executeCinematicStep();
                        UnityEngine.Vector3 missionTextPosition = selectMissionText.localPosition;
                        missionTextPosition.y = 10f;
                        selectMissionText.localPosition = missionTextPosition;
                        ( DB.legends )[( (int)( validLegendList )[selectedLegendSlot] )].lastPlayedStoryMission = ( selectedMapNode.chapterNumber - 1 );
                        saveAndUpdateCloud();
                    }
                    else
                    {
                        // Challenge launch records the mission the same way and starts the mission
                        // coroutine immediately, with no cinematic.
                        if (challengeMode)
                        {
                            ( DB.legends )[( (int)( validLegendList )[selectedLegendSlot] )].lastPlayedChallengeMission = ( selectedMapNode.chapterNumber - 1 );
                            StartCoroutine(startMission());
                            saveAndUpdateCloud();
                        }

                    }

                }

            }

        }

    }

    /// <summary>
    /// Each call lowers the music volume by deltaTime × masterVolume × musicVolume × 0.35. With
    /// both volume settings at 1, that is 0.35 per second, so full volume fades in about 2.9 s. If
    /// either setting is 0, the volume does not change.
    /// </summary>
    public virtual void FadeMusic()
    {
        if (fadeMusic == true)
        {
            music.volume -= UnityEngine.Time.deltaTime * DB.masterVolume * DB.musicVolume * 0.35f;
        }

    }

    /// <summary>
    /// Coroutine that hands the selected mission to the game scene. It sets the wipe, input lock
    /// and music fade flags, and fills DB's per-slot setup from the chosen map. It then waits one
    /// second and loads scene "main". Input is not unlocked here.
    /// </summary>
    public virtual System.Collections.IEnumerator startMission()
    {
        wipe = true;
        lockInput = true;
        fadeMusic = true;
        // selectedMapNode must be set. Its myMap picks both the scene data and the DB.maps entry
        // copied below.
        DB.levelToLoad = selectedMapNode.myMap;
        if (storyMode)
        {
            DB.activeStoryChapter = selectedMapNode.chapterNumber;
            // The chapter for the mode not being played is marked -1. In legend mode, neither
            // chapter field nor victoryCondition is changed here.
            DB.activeChallengeChapter = -1;
            DB.victoryCondition = VictoryCondition.soloMission;
        }
        else
        {
            if (challengeMode)
            {
                DB.activeStoryChapter = -1;
                DB.activeChallengeChapter = selectedMapNode.chapterNumber;
                DB.victoryCondition = VictoryCondition.soloMission;
            }

        }

        int i;
        // Exactly four slots are copied, so each of these DB arrays and the map's arrays need at
        // least four entries.
        for (i = 0;i < 4; i++)
        {
            // Every slot's handicap is reset to 0 for solo missions. Slot 0's legend is then
            // overridden with the player's chosen legend after the loop.
            DB.handicap[i] = 0;
            ( DB.activeLegends )[i] = ( DB.maps )[DB.levelToLoad].activeLegends[i];
            ( DB.activePlayers )[i] = ( DB.maps )[DB.levelToLoad].activePlayers[i];
            ( DB.activeTeams )[i] = ( DB.maps )[DB.levelToLoad].activeTeams[i];
            ( DB.legendPowers )[i] = ( DB.maps )[DB.levelToLoad].legendPowers[i];
        }

        ( DB.activeLegends )[0] = ( validLegendList )[selectedLegendSlot];
        // The one-second wait runs while wipe and fadeMusic are already set, before the scene is
        // replaced.
        yield return new UnityEngine.WaitForSeconds(1f);
        UnityEngine.SceneManagement.SceneManager.LoadScene("main");
    }

    /// <summary>
    /// Applies step currentCinematicStep of activeCinematic: optional dialog, optional sound, then
    /// portrait commands. The step index is not advanced here. Once the index reaches the step
    /// count, the call starts the mission instead, so a cinematic with zero steps launches at once.
    /// </summary>
    public virtual void executeCinematicStep()
    {
        if (currentCinematicStep >= ( DB.cinematics[activeCinematic].steps.Length ))
        {
            StartCoroutine(startMission());
        }
        else
        {
            // An empty dialogString leaves the previous text on screen, and a soundTrigger of -1
            // plays nothing.
            if (( DB.cinematics[activeCinematic].steps )[currentCinematicStep].dialogString != String.Empty)
            {
                mapTextPrint.printText(( DB.cinematics[activeCinematic].steps )[currentCinematicStep].dialogString);
            }

            if (( DB.cinematics[activeCinematic].steps )[currentCinematicStep].soundTrigger != -1)
            {
                soundPool.Play(( DB.cinematics[activeCinematic].steps )[currentCinematicStep].soundTrigger);
            }

            int i;
            int portraitSlotIndex;
            int slot;
            for (i = 0;i < ( DB.cinematics[activeCinematic].steps[currentCinematicStep].portraitCommands.Length ); i++)
            {
                // An "empty" command only clears the slot's portrait. animatePortraits then fades
                // it out, and the speaker flags are left as they were.
                if (( DB.cinematics[activeCinematic].steps[currentCinematicStep].portraitCommands )[i].whichPortrait == CharacterPortraitEnum.empty)
                {
                    portraitSlotIndex = ( int )( DB.cinematics[activeCinematic].steps[currentCinematicStep].portraitCommands )[i].whichSlot;
                    ( portraitSlots )[portraitSlotIndex].activePortrait = CharacterPortraitEnum.empty;
                }
                else
                {
                    portraitSlotIndex = ( int )( DB.cinematics[activeCinematic].steps[currentCinematicStep].portraitCommands )[i].whichSlot;
                    // The texture swap and slide-in happen only when the portrait actually
                    // changes. Repeating the same portrait in a later step leaves the slot where
                    // it is.
                    if (( portraitSlots )[portraitSlotIndex].activePortrait != ( DB.cinematics[activeCinematic].steps[currentCinematicStep].portraitCommands )[i].whichPortrait)
                    {
                        ( portraitSlots )[portraitSlotIndex].activePortrait = ( DB.cinematics[activeCinematic].steps[currentCinematicStep].portraitCommands )[i].whichPortrait;
                        ( portraitSlots )[portraitSlotIndex].rend.material.mainTexture = ( portraitArt )[( int )( portraitSlots )[portraitSlotIndex].activePortrait];
                        // The slot is pushed 1.5 units off its defaultPosition, +1.5 when mirrored
                        // (negative x scale) and -1.5 otherwise. animatePortraits then slides it
                        // back. For example, an unmirrored slot with default 4 starts at 2.5.
                        if (( portraitSlots )[portraitSlotIndex].tran.localScale.x < 0)
                        {
                            float shiftedX = ( portraitSlots )[portraitSlotIndex].defaultPosition + 1.5f;
                            UnityEngine.Vector3 portraitPosition = ( portraitSlots )[portraitSlotIndex].tran.localPosition;
                            portraitPosition.x = shiftedX;
                            ( portraitSlots )[portraitSlotIndex].tran.localPosition = portraitPosition;
                        }
                        else
                        {
                            float shiftedX = ( portraitSlots )[portraitSlotIndex].defaultPosition - 1.5f;
                            UnityEngine.Vector3 portraitPosition = ( portraitSlots )[portraitSlotIndex].tran.localPosition;
                            portraitPosition.x = shiftedX;
                            ( portraitSlots )[portraitSlotIndex].tran.localPosition = portraitPosition;
                        }

                        // If slot 0 now shows the same character as slot 1, slot 1 is hidden
                        // immediately (alpha 0, renderer off), and the offset just applied is
                        // reversed in sign. Otherwise, slot 0 is reset to white at alpha 0 so it
                        // fades in from transparent.
                        if (portraitSlotIndex == 0 && ( portraitSlots )[1].activePortrait == ( DB.cinematics[activeCinematic].steps[currentCinematicStep].portraitCommands )[i].whichPortrait)
                        {
                            ( portraitSlots )[1].activePortrait = CharacterPortraitEnum.empty;
                            UnityEngine.Color otherColor = ( portraitSlots )[1].rend.material.color;
                            otherColor.a = 0;
                            ( portraitSlots )[1].rend.material.color = otherColor;
                            ( portraitSlots )[1].rend.enabled = false;
                            if (( portraitSlots )[portraitSlotIndex].tran.localScale.x < 0)
                            {
                                float shiftedX = ( portraitSlots )[portraitSlotIndex].defaultPosition - 1.5f;
                                UnityEngine.Vector3 portraitPosition = ( portraitSlots )[portraitSlotIndex].tran.localPosition;
                                portraitPosition.x = shiftedX;
                                ( portraitSlots )[portraitSlotIndex].tran.localPosition = portraitPosition;
                            }
                            else
                            {
                                float shiftedX = ( portraitSlots )[portraitSlotIndex].defaultPosition + 1.5f;
                                UnityEngine.Vector3 portraitPosition = ( portraitSlots )[portraitSlotIndex].tran.localPosition;
                                portraitPosition.x = shiftedX;
                                ( portraitSlots )[portraitSlotIndex].tran.localPosition = portraitPosition;
                            }

                        }
                        else
                        {
                            // Mirror of the slot 0/1 rule for slots 3 and 2. Any other slot, or no
                            // duplicate, resets the slot to white at alpha 0 so it fades in.
                            if (portraitSlotIndex == 3 && ( portraitSlots )[2].activePortrait == ( DB.cinematics[activeCinematic].steps[currentCinematicStep].portraitCommands )[i].whichPortrait)
                            {
                                ( portraitSlots )[2].activePortrait = CharacterPortraitEnum.empty;
                                UnityEngine.Color otherColor = ( portraitSlots )[2].rend.material.color;
                                otherColor.a = 0;
                                ( portraitSlots )[2].rend.material.color = otherColor;
                                ( portraitSlots )[2].rend.enabled = false;
                                if (( portraitSlots )[portraitSlotIndex].tran.localScale.x < 0)
                                {
                                    float shiftedX = ( portraitSlots )[portraitSlotIndex].defaultPosition - 1.5f;
                                    UnityEngine.Vector3 portraitPosition = ( portraitSlots )[portraitSlotIndex].tran.localPosition;
                                    portraitPosition.x = shiftedX;
                                    ( portraitSlots )[portraitSlotIndex].tran.localPosition = portraitPosition;
                                }
                                else
                                {
                                    float shiftedX = ( portraitSlots )[portraitSlotIndex].defaultPosition + 1.5f;
                                    UnityEngine.Vector3 portraitPosition = ( portraitSlots )[portraitSlotIndex].tran.localPosition;
                                    portraitPosition.x = shiftedX;
                                    ( portraitSlots )[portraitSlotIndex].tran.localPosition = portraitPosition;
                                }

                            }
                            else
                            {
                                ( portraitSlots )[portraitSlotIndex].rend.material.color = new UnityEngine.Color(1, 1, 1, 0);
                            }

                        }

                    }

                    // After each non-empty command, every slot is marked inactive and this one
                    // active. With several such commands in a step, the last one's slot ends up as
                    // the highlighted speaker.
                    for (slot = 0;slot < ( portraitSlots.Length ); slot++)
                    {
                        ( portraitSlots )[slot].active = false;
                    }

                    ( portraitSlots )[portraitSlotIndex].active = true;
                }

            }

        }

    }

    /// <summary>
    /// Advances all portrait slots one frame toward their targets. Empty slots fade out and visible
    /// ones fade in at 3 alpha per second. Inactive slots dim to 0.5 grey, while the active slot
    /// brightens to white and sits at y 0.5 instead of 0. Each x slides back to defaultPosition.
    /// </summary>
    public virtual void animatePortraits()
    {
        int t;
        for (t = 0;t < portraitSlots.Length; t++)
        {
            // At 60 fps, alpha drops by 0.05 per frame, so a fully shown portrait disappears in
            // about 20 frames. At 0 its renderer is switched off.
            if (( portraitSlots )[t].activePortrait == CharacterPortraitEnum.empty && ( portraitSlots )[t].rend.enabled)
            {
                float fadedAlpha = ( ( portraitSlots )[t].rend.material.color.a - UnityEngine.Time.deltaTime * 3 );
                UnityEngine.Color fadeColor = ( portraitSlots )[t].rend.material.color;
                fadeColor.a = fadedAlpha;
                ( portraitSlots )[t].rend.material.color = fadeColor;
                if (( ( portraitSlots )[t].rend.material.color.a <= 0 ))
                {
                    UnityEngine.Color clearColor = ( portraitSlots )[t].rend.material.color;
                    clearColor.a = 0;
                    ( portraitSlots )[t].rend.material.color = clearColor;
                    ( portraitSlots )[t].rend.enabled = false;
                }

            }
            else
            {
                // A non-empty slot is re-enabled and faded up at the same rate, then clamped to
                // exactly 1.
                if (( portraitSlots )[t].activePortrait != CharacterPortraitEnum.empty)
                {
                    if (( portraitSlots )[t].rend.material.color.a < 1)
                    {
                        if (( portraitSlots )[t].rend.enabled != true)
                        {
                            ( portraitSlots )[t].rend.enabled = true;
                        }

                        float shownAlpha = ( ( portraitSlots )[t].rend.material.color.a + UnityEngine.Time.deltaTime * 3 );
                        UnityEngine.Color showColor = ( portraitSlots )[t].rend.material.color;
                        showColor.a = shownAlpha;
                        ( portraitSlots )[t].rend.material.color = showColor;
                        if (( ( portraitSlots )[t].rend.material.color.a >= 1 ))
                        {
                            UnityEngine.Color fullColor = ( portraitSlots )[t].rend.material.color;
                            fullColor.a = 1;
                            ( portraitSlots )[t].rend.material.color = fullColor;
                        }

                    }

                }

            }

            // Red drives the tint: it falls to a floor of 0.5, and green and blue are copied from
            // it. The portrait therefore darkens as neutral grey without changing hue.
            if (( ( portraitSlots )[t].active == false && ( portraitSlots )[t].rend.material.color.r > 0.5f ))
            {
                float dimmedRed = ( portraitSlots )[t].rend.material.color.r - UnityEngine.Time.deltaTime * 3;
                UnityEngine.Color dimColor = ( portraitSlots )[t].rend.material.color;
                dimColor.r = dimmedRed;
                ( portraitSlots )[t].rend.material.color = dimColor;
                if (( portraitSlots )[t].rend.material.color.r < 0.5f)
                {
                    UnityEngine.Color minColor = ( portraitSlots )[t].rend.material.color;
                    minColor.r = 0.5f;
                    ( portraitSlots )[t].rend.material.color = minColor;
                }

                float greenValue = ( portraitSlots )[t].rend.material.color.r;
                UnityEngine.Color greenColor = ( portraitSlots )[t].rend.material.color;
                greenColor.g = greenValue;
                ( portraitSlots )[t].rend.material.color = greenColor;
                float blueValue = ( portraitSlots )[t].rend.material.color.r;
                UnityEngine.Color blueColor = ( portraitSlots )[t].rend.material.color;
                blueColor.b = blueValue;
                ( portraitSlots )[t].rend.material.color = blueColor;
            }
            else
            {
                // The active slot's red rises to 1, with green and blue following it, restoring
                // full brightness.
                if (( ( portraitSlots )[t].active && ( portraitSlots )[t].rend.material.color.r < 1 ))
                {
                    float brightenedRed = ( portraitSlots )[t].rend.material.color.r + UnityEngine.Time.deltaTime * 3;
                    UnityEngine.Color brightColor = ( portraitSlots )[t].rend.material.color;
                    brightColor.r = brightenedRed;
                    ( portraitSlots )[t].rend.material.color = brightColor;
                    if (( portraitSlots )[t].rend.material.color.r > 1)
                    {
                        UnityEngine.Color maxColor = ( portraitSlots )[t].rend.material.color;
                        maxColor.r = 1;
                        ( portraitSlots )[t].rend.material.color = maxColor;
                    }

                    float greenValue = ( portraitSlots )[t].rend.material.color.r;
                    UnityEngine.Color greenColor = ( portraitSlots )[t].rend.material.color;
                    greenColor.g = greenValue;
                    ( portraitSlots )[t].rend.material.color = greenColor;
                    float blueValue = ( portraitSlots )[t].rend.material.color.r;
                    UnityEngine.Color blueColor = ( portraitSlots )[t].rend.material.color;
                    blueColor.b = blueValue;
                    ( portraitSlots )[t].rend.material.color = blueColor;
                }

            }

            // The active slot snaps to y 0.5 and every other slot snaps to y 0, with no easing.
            if (( portraitSlots )[t].active)
            {
                if (( portraitSlots )[t].tran.localPosition.y != 0.5f)
                {
                    UnityEngine.Vector3 raisedPosition = ( portraitSlots )[t].tran.localPosition;
                    raisedPosition.y = 0.5f;
                    ( portraitSlots )[t].tran.localPosition = raisedPosition;
                }

            }
            else
            {
                if (( portraitSlots )[t].active != true)
                {
                    if (( portraitSlots )[t].tran.localPosition.y != 0)
                    {
                        UnityEngine.Vector3 loweredPosition = ( portraitSlots )[t].tran.localPosition;
                        loweredPosition.y = 0;
                        ( portraitSlots )[t].tran.localPosition = loweredPosition;
                    }

                }

            }

            // Only visible portraits slide. With a Lerp factor of deltaTime × 12 (0.2 at 60 fps),
            // a 1.5 offset comes within 0.01 in about 23 frames. Mathf.Lerp clamps the factor at
            // 1, so a very long frame lands at once.
            if (( ( portraitSlots )[t].rend.enabled && ( portraitSlots )[t].tran.localPosition.x != ( portraitSlots )[t].defaultPosition ))
            {
                float lerpedX = UnityEngine.Mathf.Lerp(( portraitSlots )[t].tran.localPosition.x, ( portraitSlots )[t].defaultPosition, ( UnityEngine.Time.deltaTime * 12 ));
                UnityEngine.Vector3 slidePosition = ( portraitSlots )[t].tran.localPosition;
                slidePosition.x = lerpedX;
                ( portraitSlots )[t].tran.localPosition = slidePosition;
                // The final snap to defaultPosition stops the Lerp from approaching forever and
                // ends the x != defaultPosition check.
                if (( UnityEngine.Mathf.Abs(( ( portraitSlots )[t].defaultPosition - ( portraitSlots )[t].tran.localPosition.x )) <= 0.01f ))
                {
                    float snappedX = ( portraitSlots )[t].defaultPosition;
                    UnityEngine.Vector3 snapPosition = ( portraitSlots )[t].tran.localPosition;
                    snapPosition.x = snappedX;
                    ( portraitSlots )[t].tran.localPosition = snapPosition;
                }

            }

        }

    }

}
