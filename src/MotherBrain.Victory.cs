/*
 * Handles the per-frame portrait look, the end-of-mission check and the results screen for
 * MotherBrain, with a few helpers for selection, sounds and game speed. checkForDefeat marks a
 * faction's entry in players as defeated. checkForVictory reads those entries under
 * DB.victoryCondition, sets victory or defeat, and may start an onVictory cinematic. victoryScreen
 * scores the mission, writes the improved score to the active legend's mission record, and plays
 * the timed star and XP reveal. releaseToMenu then fades and loads the next scene. Starting a
 * cinematic always sets cinematicMode, activeCinematic and currentCinematicStep = 0 before
 * executeCinematicStep runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Linq;
using Boo.Lang;
using UnityEngine.Analytics;
using System.Collections.Generic;

public partial class MotherBrain : MonoBehaviour {

	/// <summary>
	/// Moves each portrait slot one frame toward its target look, so it must be called every frame.
	/// Alpha and tint change by deltaTime * 3 per frame, so a full fade over 1.0 takes about a
	/// third of a second. At 60 fps that is about 0.05 per frame, or about 20 frames. The x slide
	/// eases toward defaultPosition. Only slots whose renderer is enabled slide.
	/// </summary>
	public virtual void animatePortraits ()
	{
		// previousActive is never reassigned, so the test further down compares each slot's active
		// flag against true.
		var previousActive = true; // An initial value
		for(var i=0; portraitSlots.Length > i; i++)
		{
			// An emptied slot that is still visible fades out. Once alpha reaches 0 it is clamped
			// and the renderer is disabled, so this branch stops running for that slot.
			if(portraitSlots[i].activePortrait == CharacterPortraitEnum.empty && portraitSlots[i].rend.enabled) // Handle the initial fade-out
			{	
				float tempFloat = portraitSlots[i].rend.material.color.a - Time.deltaTime * 3;
				Color tempColor = portraitSlots[i].rend.material.color;
				tempColor.a = tempFloat;
				portraitSlots[i].rend.material.color = tempColor;
				
				// The step can overshoot below 0, so the alpha is clamped to exactly 0 before the
				// renderer is hidden.
				if(portraitSlots[i].rend.material.color.a <= 0) // Check if complete and handle the timing for it
				{
					tempColor = portraitSlots[i].rend.material.color;
					tempColor.a = 0;
					portraitSlots[i].rend.material.color = tempColor;	
					
					portraitSlots[i].rend.enabled = false;
				}
			}
			else if(portraitSlots[i].activePortrait != CharacterPortraitEnum.empty) // Handle a fade-in
			{
				// A slot with a portrait turns its renderer back on and raises alpha until it is
				// clamped at exactly 1.
				if(portraitSlots[i].rend.material.color.a < 1)
				{
					if(portraitSlots[i].rend.enabled == false)
					portraitSlots[i].rend.enabled = true;
				
					float tempFloat = portraitSlots[i].rend.material.color.a + Time.deltaTime * 3;
					Color tempColor = portraitSlots[i].rend.material.color;
					tempColor.a = tempFloat;
					portraitSlots[i].rend.material.color = tempColor;
				
					if(portraitSlots[i].rend.material.color.a >= 1) // Check if complete and handle the timing for it
					{
						tempColor = portraitSlots[i].rend.material.color;
						tempColor.a = 1f;
						portraitSlots[i].rend.material.color = tempColor;	
					}
				}
			}
			
			// Check for an inactive status, which always means a darkened color
			if(!portraitSlots[i].active && portraitSlots[i].rend.material.color.r > 0.5f)
			{
				// Inactive slots darken: red drops toward 0.5 and is clamped there. Example: r =
				// 0.52 minus 0.05 gives 0.47, which is clamped to 0.5.
				float tempFloat = portraitSlots[i].rend.material.color.r - Time.deltaTime * 3;
				Color tempColor = portraitSlots[i].rend.material.color;
				tempColor.r = tempFloat;
				portraitSlots[i].rend.material.color = tempColor;
				
				if(portraitSlots[i].rend.material.color.r < 0.5f)
				{
					tempColor = portraitSlots[i].rend.material.color;
					tempColor.r = 0.5f;
					portraitSlots[i].rend.material.color = tempColor;	
				}
				
				// Handle a successful lerp too
				tempFloat = portraitSlots[i].rend.material.color.r;
				// Green and blue are copied from red so the portrait stays a neutral grey. Any
				// other tint in g or b is overwritten.
				tempColor = portraitSlots[i].rend.material.color;
				tempColor.g = tempFloat;
				portraitSlots[i].rend.material.color = tempColor;	
				tempFloat = portraitSlots[i].rend.material.color.r;
				tempColor = portraitSlots[i].rend.material.color;
				tempColor.b = tempFloat;
				portraitSlots[i].rend.material.color = tempColor;	
			}
			else if(portraitSlots[i].active && portraitSlots[i].rend.material.color.r < 1) // Check for an active status, which always means a lerp to white
			{
				// Active slots brighten back to white. Red rises, is clamped at 1, and g and b
				// follow it as in the inactive branch.
				float tempFloat = portraitSlots[i].rend.material.color.r + Time.deltaTime * 3;
				Color tempColor = portraitSlots[i].rend.material.color;
				tempColor.r = tempFloat;
				portraitSlots[i].rend.material.color = tempColor;
				
				if(portraitSlots[i].rend.material.color.r > 1) // Check if complete and handle the timing for it
				{
					tempColor = portraitSlots[i].rend.material.color;
					tempColor.r = 1;
					portraitSlots[i].rend.material.color = tempColor;	
				}
				
				// Handle a successful lerp too
				tempFloat = portraitSlots[i].rend.material.color.r;
				tempColor = portraitSlots[i].rend.material.color;
				tempColor.g = tempFloat;
				portraitSlots[i].rend.material.color = tempColor;	
				tempFloat = portraitSlots[i].rend.material.color.r;
				tempColor = portraitSlots[i].rend.material.color;
				tempColor.b = tempFloat;
				portraitSlots[i].rend.material.color = tempColor;	
			}
			
			// Because previousActive is always true, active slots take this branch and have y set
			// straight to 0.5 with no easing. Inactive slots fall to the else-if and have y set to
			// 0.
			if(portraitSlots[i].active == previousActive) // Check for an active status, which always means a lerp upward
			{
				if(portraitSlots[i].tran.localPosition.y != 0.5f)
				{
					Vector3 tempPos = portraitSlots[i].tran.localPosition;
					tempPos.y = 0.5f;
					portraitSlots[i].tran.localPosition = tempPos;	
				}
			}
			else if(!portraitSlots[i].active) // Check for an inactive status, which always means a lerp downward
			{
				if(portraitSlots[i].tran.localPosition.y != 0)
				{
					Vector3 tempPos = portraitSlots[i].tran.localPosition;
					tempPos.y = 0;
					portraitSlots[i].tran.localPosition = tempPos;	
				}
			}
			
			if(portraitSlots[i].rend.enabled)
			{
				if(portraitSlots[i].tran.localPosition.x != portraitSlots[i].defaultPosition)
				{
					// The Lerp factor deltaTime * 12 closes a fixed share of the remaining gap
					// each frame. At 60 fps that is about 20 percent, so the approach slows as it
					// nears the target.
					float tempFloat = Mathf.Lerp(portraitSlots[i].tran.localPosition.x, portraitSlots[i].defaultPosition, Time.deltaTime * 12);
					Vector3 tempPos = portraitSlots[i].tran.localPosition;
					tempPos.x = tempFloat;
					portraitSlots[i].tran.localPosition = tempPos;	
					
					// Without this snap the eased x would never equal defaultPosition exactly, and
					// the != test would keep running every frame.
					if(Mathf.Abs(portraitSlots[i].defaultPosition - portraitSlots[i].tran.localPosition.x) <= 0.01f) // Check if complete and handle the timing for it
					{
						tempPos = portraitSlots[i].tran.localPosition;
						tempPos.x = portraitSlots[i].defaultPosition;
						portraitSlots[i].tran.localPosition = tempPos;
					}	
				}	
			}
		}	
	}//animatePortraits
	
	/// <summary>
	/// Loads every portrait texture that can appear in this level, so later cinematic steps need no
	/// loading. The sources are the map's cinematics, the non-empty legends, and the first
	/// cinematic. portraitTextures is indexed by the portrait enum's int value, and null means not
	/// loaded yet. Because of that check, each slot is loaded at most once even when several
	/// commands name the same portrait. Nothing is loaded in editorMode.
	/// </summary>
	public virtual void preloadPortraits ()
	{
		if(!editorMode)
		{
			for(var i=0; DB.maps[DB.levelToLoad].cinematics.Length > i; i++) // Cycle through all the cinematics in this map
			{
				var thisCinematic = DB.maps[DB.levelToLoad].cinematics[i].whichCinematic; // This is equivalent to a macro-level mission identification number
				for(int j=0; DB.cinematics[thisCinematic].steps.Length > j; j++) // A lower level, cycle through all steps available in this cinematic
				{
					for(int k=0; DB.cinematics[thisCinematic].steps[j].portraitCommands.Length > k; k++) // Whittle it down to command level, which is what we're after
					{
						// This will load textures ONLY for portraits that are visible at any point in the scene
						if(DB.cinematics[thisCinematic].steps[j].portraitCommands[k].whichPortrait != CharacterPortraitEnum.empty)
						if(portraitTextures[(int)DB.cinematics[thisCinematic].steps[j].portraitCommands[k].whichPortrait] == null)
						{
							// The texture path comes from DB.portraits at the same enum index, and
							// the result of Resources.Load is cast to Texture2D.
							portraitTextures[(int)DB.cinematics[thisCinematic].steps[j].portraitCommands[k].whichPortrait] = (Texture2D)Resources.Load(DB.portraits[(int)DB.cinematics[thisCinematic].steps[j].portraitCommands[k].whichPortrait].texturePath);
						}
					}
				}
			}
			
			for(var j=0; legends.Length > j; j++) 
			{
				if(legends[j] != LegendEnum.empty)
				{
					var thisPortrait = DB.legends[(int)legends[j]].portrait;
					if(portraitTextures[(int)thisPortrait] == null)
					{
						portraitTextures[(int)thisPortrait] = (Texture2D)Resources.Load(DB.portraits[(int)thisPortrait].texturePath);
					}
				}
				
			}			
			
			// Pre-load the first cinematic, if it exists
			if(DB.maps[DB.levelToLoad].firstCinematic != -1)
			{
				// A firstCinematic of -1 means the map has none. If it also appears in the
				// cinematics list, the null checks skip loading its textures again.
				var thisCinematic = DB.maps[DB.levelToLoad].firstCinematic;
				for(int j=0; DB.cinematics[thisCinematic].steps.Length > j; j++)
				{
					for(int k=0; DB.cinematics[thisCinematic].steps[j].portraitCommands.Length > k; k++)
					{
						if(DB.cinematics[thisCinematic].steps[j].portraitCommands[k].whichPortrait != CharacterPortraitEnum.empty)
						if(portraitTextures[(int)DB.cinematics[thisCinematic].steps[j].portraitCommands[k].whichPortrait] == null)
						{
							portraitTextures[(int)DB.cinematics[thisCinematic].steps[j].portraitCommands[k].whichPortrait] = (Texture2D)Resources.Load(DB.portraits[(int)DB.cinematics[thisCinematic].steps[j].portraitCommands[k].whichPortrait].texturePath);
						}
					}
				}
			}
		}
	}//preloadPortraits
	
	/// <summary>
	/// Places one label per cinematic tile, using the same index in both arrays, so
	/// cinematicTileLabels needs at least as many entries as cinematicTiles. Tile x picks the grid
	/// row and y picks the column. Unused entries, marked (-1, -1), and every label when show is
	/// false, are parked at (-10, 0, -10).
	/// </summary>
	public virtual void updateCinematicTileLabels (bool show)
	{	
		for(int i=0; cinematicTiles.Length > i; i++)
		{
			if(show)
			{
				if(cinematicTiles[i] == new Vector2(-1, -1))
				cinematicTileLabels[i].position = new Vector3(-10,0,-10);
				else
				cinematicTileLabels[i].position = grid.row[(int)cinematicTiles[i].x].column[(int)cinematicTiles[i].y].myTransform.position;
			}
			else
				cinematicTileLabels[i].position = new Vector3(-10,0,-10);
		}
	}//updateCinematicTileLabels
	
	/// <summary>
	/// Searches the scene for "Unit"-tagged objects on each call, and each one is expected to carry
	/// a Unit component. Defending units are frozen only while paintMode is defend. Every other
	/// unit, and every unit once the paint mode changes, is thawed.
	/// </summary>
	public virtual void displayDefenders ()
	{
		GameObject[] unitChecker = null;
		
		unitChecker = GameObject.FindGameObjectsWithTag("Unit");
		for(var i=0; unitChecker.Length > i; i++)
		{
			Unit theUnit = (Unit)unitChecker[i].GetComponent(typeof(Unit));
			if(theUnit.defending && paintMode == PaintMode.defend)	
			StartCoroutine(theUnit.freeze(0f));
			else
			theUnit.thaw();
		}
	}//displayDefenders
	
	/// <summary>
	/// The cinematic state is set before executeCinematicStep so playback begins at step 0 of the
	/// requested cinematic.
	/// </summary>
	public virtual void forceCinematic (int whichOne)
	{
		cinematicMode = true;
		currentCinematicStep = 0;
		activeCinematic = whichOne;
		executeCinematicStep();
	}//forceCinematic
	
	/// <summary>
	/// Factions are numbered from 1 and map to players[faction - 1], so faction 2 updates
	/// players[1]. Null array entries are skipped. A faction counts as defeated when none of its
	/// units has health above 0. The method only ever sets defeated and never restores a status.
	/// </summary>
	public virtual void checkForDefeat (int whichFaction)
	{
		var confirmDefeat = true;
		for(var i=0; masterUnitArray.Length > i; i++) // Check to see if any units still live in the faction
		{
			if(masterUnitArray[i] && masterUnitArray[i].faction == whichFaction && masterUnitArray[i].health > 0)
				confirmDefeat = false;
		}
		if(confirmDefeat)
			players[whichFaction-1] = PlayerStatus.defeated;
	}//checkForDefeat
	
	public virtual void checkForVictory ()
	{
		// players[0] is treated as the human side. If the enemy and the human are both defeated in
		// the same check, the victory branch is taken first.
		if(DB.victoryCondition == VictoryCondition.soloMission)
		{
			if(players[1] == PlayerStatus.defeated)
			{
				victory = true;
				
				// Only the first onVictory cinematic in the map's list is started. Setting i to
				// Length ends the loop after it.
				for(var i=0; DB.maps[DB.levelToLoad].cinematics.Length > i; i++)
				{
					if(DB.maps[DB.levelToLoad].cinematics[i].onVictory) // Play a cinematic if it exists
					{
						currentCinematicStep = 0;
						playingFinalCinematic = true;
						cinematicMode = true;
						activeCinematic = DB.maps[DB.levelToLoad].cinematics[i].whichCinematic;
						executeCinematicStep();
						i = DB.maps[DB.levelToLoad].cinematics.Length;
					}
				}
			}
			else if(players[0] == PlayerStatus.defeated)
				defeat = true;
		}
		else if(DB.victoryCondition == VictoryCondition.defeat2and4)
		{
			// defeat2and4 needs both players[1] and players[3] defeated. players[2] is not
			// checked.
			if(players[1] == PlayerStatus.defeated && players[3] == PlayerStatus.defeated)
			{
				victory = true;
				
				for(var i=0; DB.maps[DB.levelToLoad].cinematics.Length > i; i++)
				{
					if(DB.maps[DB.levelToLoad].cinematics[i].onVictory) // Play a cinematic if it exists
					{
						currentCinematicStep = 0;
						playingFinalCinematic = true;
						cinematicMode = true;
						activeCinematic = DB.maps[DB.levelToLoad].cinematics[i].whichCinematic;
						executeCinematicStep();
						i = DB.maps[DB.levelToLoad].cinematics.Length;
					}
				}
			}
			else if(players[0] == PlayerStatus.defeated)
				defeat = true;
		}
		else if(DB.victoryCondition == VictoryCondition.defeatAll)
		{
			// defeatAll needs players[1], players[2] and players[3] all defeated.
			if(players[1] == PlayerStatus.defeated && players[2] == PlayerStatus.defeated && players[3] == PlayerStatus.defeated)
			{
				victory = true;
				
				for(var i=0; DB.maps[DB.levelToLoad].cinematics.Length > i; i++)
				{
					if(DB.maps[DB.levelToLoad].cinematics[i].onVictory) // Play a cinematic if it exists
					{
						currentCinematicStep = 0;
						playingFinalCinematic = true;
						cinematicMode = true;
						activeCinematic = DB.maps[DB.levelToLoad].cinematics[i].whichCinematic;
						executeCinematicStep();
						i = DB.maps[DB.levelToLoad].cinematics.Length;
					}
				}
			}
			else if(players[0] == PlayerStatus.defeated)
				defeat = true;
		}
		else if(DB.victoryCondition == VictoryCondition.lastTeamStanding)
		{
			// countedTeams is cleared on every call so that earlier results don't carry over.
			for(var i=0; countedTeams.Length > i; i++)
			{
				countedTeams[i] = false;
			}
		
			// teams holds 1-based team numbers. The game ends when exactly one team still has a
			// player or AI left: victory if a human player is on it, else defeat; if none
			// remains, neither flag is set.
			var humanStanding = false;
			for(var i=0; players.Length > i; i++)
			{
				// countedTeams must have as many entries as the highest team number. Example:
				// teams {1,1,2,2} with players {player, AI, defeated, defeated} marks only index
				// 0, so the count is 1 and the result is victory.
				if(players[i] == PlayerStatus.player || players[i] == PlayerStatus.AI)
				countedTeams[teams[i]-1] = true;
				if(players[i] == PlayerStatus.player)
				humanStanding = true;
			}
		
			var teamsStandingCount = 0;
			for(var i=0; countedTeams.Length > i; i++)
			{
				if(countedTeams[i] == true)
				teamsStandingCount++;
			}
		
			if(teamsStandingCount == 1)
			{
				if(humanStanding)
				victory = true;
				else
				defeat = true;
			}
		}
	}//checkForVictory
	
	/// <summary>
	/// Coroutine that runs the whole results sequence. It applies story unlocks, clears the suspend
	/// key, scores the mission and stores improved scores, then plays music, reveals the stars and,
	/// if earned, the XP bar. Defeat still runs the full sequence, with no stars.
	/// </summary>
	public virtual IEnumerator victoryScreen (bool win) // This is a coroutine, based on the victory or defeat modes
	{
		// Only a story win can set DB.unlockLegend, and only for the chapters listed. Other
		// chapters leave it unchanged.
		if(DB.activeStoryChapter != -1 && win != false)
		{
			if(DB.activeStoryChapter == 3)
			DB.unlockLegend = 3;
			else if(DB.activeStoryChapter == 5)
			DB.unlockLegend = 5;
			else if(DB.activeStoryChapter == 7)
			DB.unlockLegend = 4;
			else if(DB.activeStoryChapter == 17)
			DB.unlockLegend = 6;
			else if(DB.activeStoryChapter == 18)
			DB.unlockLegend = 7;
			else if(DB.activeStoryChapter == 24)
			{
				DB.unlockLegend = 8;
				// The "storyvictory" key makes the flag one-time, so DB.thanksforplaying is set
				// only on the first clear of chapter 24. releaseToMenu reads that flag.
				if(!PlayerPrefs.HasKey("storyvictory")) // Set a flag for end-game communication
				{
					PlayerPrefs.SetInt("storyvictory", 1);
					DB.thanksforplaying = true;
				}
			}		
		
			if(DB.activeStoryChapter == 1)
			{
				// Each listed story chapter writes a different value into the x of
				// achievementCommunication's position. Other chapters leave it unchanged.
				Vector3 tempVect = achievementCommunication.position;
				tempVect.x = 1;
				achievementCommunication.position = tempVect;
			}
			else if(DB.activeStoryChapter == 10)
			{
				Vector3 tempVect = achievementCommunication.position;
				tempVect.x = 2;
				achievementCommunication.position = tempVect;
			}
			else if(DB.activeStoryChapter == 14)
			{
				Vector3 tempVect = achievementCommunication.position;
				tempVect.x = 3;
				achievementCommunication.position = tempVect;
			}
			else if(DB.activeStoryChapter == 21)
			{
				Vector3 tempVect = achievementCommunication.position;
				tempVect.x = 4;
				achievementCommunication.position = tempVect;
			}
			else if(DB.activeStoryChapter == 24)
			{
				Vector3 tempVect = achievementCommunication.position;
				tempVect.x = 5;
				achievementCommunication.position = tempVect;
			}
		}
		else if(DB.activeChallengeChapter != -1)
		{
			if(win)
			{
				// Any challenge win writes the same value, 6, regardless of chapter.
				Vector3 tempVect = achievementCommunication.position;
				tempVect.x = 6;
				achievementCommunication.position = tempVect;
			}
		}
		
		// The suspend key for the mode just played is deleted on both win and loss.
		if(DB.activeStoryChapter != -1)
			PlayerPrefs.DeleteKey("SuspendStory");
		else if(DB.activeChallengeChapter != -1)
			PlayerPrefs.DeleteKey("SuspendChallenge");
		else
			PlayerPrefs.DeleteKey("SuspendCustom");
		
		// The score stays 0 for a loss or a custom game. Otherwise it is 1, plus one for deaths at
		// or under allowedDeaths, plus one for rounds at or under allowedTurns. Example: 2 deaths
		// against 3 allowed and round 12 against 10 allowed gives 2.
		var tempScore = 0;
		var earnedXP = 0;
		
		if(win)
		if(DB.activeStoryChapter != -1 || DB.activeChallengeChapter != -1)
		{
			tempScore = 1;
			
			if(deathsByPlayer <= DB.maps[DB.levelToLoad].allowedDeaths)
			tempScore++;
			
			if(currentRound <= DB.maps[DB.levelToLoad].allowedTurns)
			tempScore++;
		}
		
		// XP is 5 per kill for story and challenge games, even on defeat. For example, 7 kills
		// gives 35. Custom games earn none.
		if(DB.activeStoryChapter == -1 && DB.activeChallengeChapter == -1)
		{
			
		}
		else
		earnedXP = this.killsByPlayer * 5;
		
		// With no score, the empty star holes are hidden as well as the stars.
		if(tempScore == 0)
		{
			starHoles[0].enabled = false;
			starHoles[1].enabled = false;
			starHoles[2].enabled = false;
		}
		else
		{
			if(DB.activeStoryChapter != -1)
			{
				// Mission arrays are indexed by chapter - 1 on legends[0]. The stored score is
				// replaced only when the new one is higher. A stored 0 means the mission was never
				// cleared: the first clear adds 100 XP, sets DB.firstClear and sends an analytics
				// event with deaths, rounds and legend.
				if(DB.legends[(int)legends[0]].storyMissions[DB.activeStoryChapter-1].score < tempScore)
				{
					if(DB.legends[(int)legends[0]].storyMissions[DB.activeStoryChapter-1].score == 0)
					{
						DB.firstClear = true;
						earnedXP += 100;
						
						var parameters = new Dictionary<string,object>();
				    	parameters.Add("Deaths", deathsByPlayer);
				    	parameters.Add("TurnsTaken", currentRound);
				    	parameters.Add("Legend", (int)legends[0]);
						var eventName = "Story_" + DB.activeStoryChapter;
						Analytics.CustomEvent(eventName, parameters);
					}
				
					DB.legends[(int)legends[0]].storyMissions[DB.activeStoryChapter-1].score = tempScore;
				}
			}
			else if(DB.activeChallengeChapter != -1)
			if(DB.legends[(int)legends[0]].challengeMissions[DB.activeChallengeChapter-1].score < tempScore)
			{
				// Same rules as the story branch, applied to challengeMissions and reported as a
				// "Challenge_" event.
				if(DB.legends[(int)legends[0]].challengeMissions[DB.activeChallengeChapter-1].score == 0)
				{
					DB.firstClear = true;
					earnedXP += 100;
						
						var parameters = new Dictionary<string,object>();
				    	parameters.Add("Deaths", deathsByPlayer);
				    	parameters.Add("TurnsTaken", currentRound);
				    	parameters.Add("Legend", (int)legends[0]);
						var eventName = "Challenge_" + DB.activeChallengeChapter;
						Analytics.CustomEvent(eventName, parameters);
				}
				
				DB.legends[(int)legends[0]].challengeMissions[DB.activeChallengeChapter-1].score = tempScore;
			}
		
		}
		
		AudioClip theClip = null;
		
		if(win)
		{
			victoryText[0].text = "Victory!";
			theClip = (AudioClip)Resources.Load("Music/win");
		}
		else
		{
			// On defeat both texts are moved down 0.4. victoryText[1] always copies
			// victoryText[0]'s text.
			victoryText[0].text = "Defeat";
			
			var tempFloat = victoryText[0].transform.localPosition.y - 0.4f;
			Vector3 tempPos = victoryText[0].transform.localPosition;
			tempPos.y = tempFloat;
			victoryText[0].transform.localPosition = tempPos;
			
			tempFloat = victoryText[1].transform.localPosition.y - 0.4f;
			tempPos = victoryText[1].transform.localPosition;
			tempPos.y = tempFloat;
			victoryText[1].transform.localPosition = tempPos;
		
			theClip = (AudioClip)Resources.Load("Music/lose");
		}
		
		victoryText[1].text = victoryText[0].text;
		
		this.showTopLeft = false;
		this.showBottomRight = false;
		this.musicSpeaker.Stop();
		this.musicSpeaker.loop = false;
		this.musicSpeaker.clip = theClip;
		// Volume is the product of master and music volume, scaled by 0.35. For example, 1 * 0.8 *
		// 0.35 gives 0.28.
		this.musicSpeaker.volume = 1f * this.DB.masterVolume * this.DB.musicVolume * 0.35f;
		this.musicSpeaker.Play();
		
		{
			Vector3 tempPos = victoryScreenRoot.localPosition;
			tempPos.y = 0.32f;
			victoryScreenRoot.localPosition = tempPos;
		}
		
		this.victoryScreenAnimation.Play("start",0,0);
		
		// This is a fixed timeline of sound cues, about 1.03 s in total, followed by a 0.8 s pause
		// before the stars.
		yield return new WaitForSeconds(0.38f);
		soundPool.Play(4);
		yield return new WaitForSeconds(0.15f);
		soundPool.Play(41);
		yield return new WaitForSeconds(0.15f);
		soundPool.Play(13);
		yield return new WaitForSeconds(0.15f);
		soundPool.Play(42);
		yield return new WaitForSeconds(0.05f);
		soundPool.Play(4);
		yield return new WaitForSeconds(0.15f);
		soundPool.Play(43);
		
		yield return new WaitForSeconds(0.8f);
		
		// One star and glow appear per score point, each with sound 44 and 0.2 s apart.
		if(tempScore > 0)
		{
			soundPool.Play(44);
			stars[0].enabled = true;
			starGlows[0].enabled = true;
			yield return new WaitForSeconds(0.2f);
		}
		
		if(tempScore > 1)
		{
			soundPool.Play(44);
			stars[1].enabled = true;
			starGlows[1].enabled = true;
			yield return new WaitForSeconds(0.2f);
		}

		if(tempScore > 2)
		{
			soundPool.Play(44);
			stars[2].enabled = true;
			starGlows[2].enabled = true;
		}
		
		// The XP bar is shown only when XP was earned and legends[0] is below DB.maxLevel. Both
		// else branches start releaseToMenu(2) directly. The XP branch ends after hiding the gain
		// text and does not start it here.
		if(earnedXP > 0)
		if(DB.legends[(int)legends[0]].level < DB.maxLevel)
		{
			yield return new WaitForSeconds(0.5f);
			this.showXPBar = true;
			
			this.currentXP = DB.legends[(int)legends[0]].xp;
			// levelUpTable is indexed by level - 1, so levels start at 1.
			this.neededXP = DB.levelUpTable[DB.legends[(int)legends[0]].level-1];
			
			{
				Vector3 tempPos = xpBars[1].localScale;
				tempPos.x = 0;
				xpBars[1].localScale = tempPos;
			
				// xpBars[0] shows the fraction before the gain. xpBars[1] starts at 0 and later
				// shows the fraction after it.
				var tempFloat = this.currentXP / this.neededXP;
				tempPos = xpBars[0].localScale;
				tempPos.x = tempFloat;
				xpBars[0].localScale = tempPos;
			}

			
			yield return new WaitForSeconds(1);
			
			soundPool.Play(44);
			
			this.currentXP += earnedXP;
			
			{
				var tempFloat = this.currentXP / this.neededXP;
				Vector3 tempPos = xpBars[1].localScale;
				tempPos.x = tempFloat;
				xpBars[1].localScale = tempPos;
				
				// Once currentXP passes neededXP the ratio goes above 1, so the bar is capped at
				// full.
				if(xpBars[1].localScale.x > 1)
				{
					tempPos = xpBars[1].localScale;
					tempPos.x = 1;
					xpBars[1].localScale = tempPos;
				}
			}
				
			animateXPBar = true;

			// The "+N xp" text is shown at y 0.57 for 0.8 s and then parked at y -3.
			xpGainTextTran.localScale = new Vector3(0.2f,0.2f,0.2f);
			
			{
				Vector3 tempPos = xpGainTextTran.localPosition;
				tempPos.y = 0.57f;
				xpGainTextTran.localPosition = tempPos;
			}
			
			xpGainText[0].text = "+" + earnedXP + "xp";
			xpGainText[1].text = xpGainText[0].text;
			
			yield return new WaitForSeconds(0.8f);
			
			{
				Vector3 tempPos = xpGainTextTran.localPosition;
				tempPos.y = -3;
				xpGainTextTran.localPosition = tempPos;
			}
		}
		else
		StartCoroutine(releaseToMenu(2));
		else
		StartCoroutine(releaseToMenu(2));
		
	}//victoryScreen
	
	/// <summary>
	/// Waits timeDelay, sets fade, then allows 1.2 s before switching scenes. From the call with 2,
	/// the scene changes after 3.2 s. It sets the return flag for the mode that was played and
	/// loads "thanks" only when thanksforplaying was set.
	/// </summary>
	public virtual IEnumerator releaseToMenu (float timeDelay) // This is a coroutine, based on the victory or defeat modes. It launches from victoryScreen().
	{
		yield return new WaitForSeconds(timeDelay);
		
		fade = true;
		
		yield return new WaitForSeconds(1.2f);
		
		if(DB.activeStoryChapter != -1)
			DB.returningFromStoryMode = true;
		else if(DB.activeChallengeChapter != -1)
			DB.returningFromChallengeMode = true;
		
		
		if(DB.thanksforplaying)
		SceneManager.LoadScene("thanks");
		else
		SceneManager.LoadScene("goToMain");
	}//releaseToMenu
	
	/// <summary>
	/// Cycles round-robin from the entry after lastSelectedArrayMember, wrapping to 0. It visits at
	/// most Length entries. Example: with Length 5 and last 3 it checks 4, 0, 1, 2, 3. It selects
	/// the first non-null unit of activeFaction whose turn is not done. If none qualifies, the
	/// index ends back where it started.
	/// </summary>
	public virtual void selectNextUnit ()
	{
		for(var i=0; masterUnitArray.Length > i; i++)
		{
			lastSelectedArrayMember++;
			if(lastSelectedArrayMember >= masterUnitArray.Length)
				lastSelectedArrayMember = 0;
		
			if(masterUnitArray[lastSelectedArrayMember])
			if(masterUnitArray[lastSelectedArrayMember].turnDone == false)
			if(masterUnitArray[lastSelectedArrayMember].faction == activeFaction)
			{
				this.selectedTile = masterUnitArray[lastSelectedArrayMember].myTile;
				this.selectUnitInTile(true);
				this.cameraCenter(selectedTile.myTransform.position);
				this.tileSelectEffect.Play(selectedTile.myTransform.position);
				i = masterUnitArray.Length;
			}
		}
	}//selectNextUnit
	
	public virtual void stopAllMovementSounds ()
	{
		// Volume is zeroed as well as stopped for each movement source.
		for(var i=0; movementSound.Length > i; i++)
		{
			movementSound[i].volume = 0f;
			movementSound[i].Stop();
		}
	}//stopAllMovementSounds
	
	/// <summary>
	/// Polls input once per call and treats the frame where contact ends as a click. Mouse button 0
	/// is used on macOS editor and player, touches elsewhere. On release it raycasts from the last
	/// recorded TouchPosition against menuMask within 10 units.
	/// </summary>
	public virtual void FastForwardCommand ()
	{
		var previous = false;
		// previous records whether the last call saw contact. A release is previous true with no
		// contact now.
		if(TouchCount > 0)
		previous = true;
		
		previousFrameTouchCount = TouchCount;

		TouchCount = 0;
		
		if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer) // For the mouse
		{
			if(Input.GetMouseButton(0))
			TouchCount = 1;

			// The mouse position is refreshed every call, including the release frame. On touch
			// platforms the position is stored only while touching, so the last touch point is
			// used.
			TouchPosition = Input.mousePosition;
		}
		else
		TouchCount = Input.touchCount;
		
		var click = false;
		if(previous && TouchCount == 0)
		click = true;
 
		if(TouchCount > 0)
		{
			if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer) // For the mouse
			{
				//handled above
			}
			else
			TouchPosition = Input.GetTouch(0).position;
		}
		else if(TouchCount == 0)
		if(click)
		{
			ray = cameraLens.ScreenPointToRay(TouchPosition);
			if(Physics.Raycast(ray, out hit, 10f, menuMask))
			{	
				var tran = hit.transform;
				// Any menu hit except "next" toggles Time.timeScale between 1 and 2.5, playing
				// sound 0 to speed up and 1 to slow down. Any other timeScale value is left
				// unchanged.
				if(tran.name != "next")
				if(Time.timeScale == 1)
				{
					soundPool.Play(0);
					Time.timeScale = 2.5f;
				}
				else if(Time.timeScale == 2.5f)
				{
					soundPool.Play(1);
					Time.timeScale = 1;
				}
			}
		
		}
		
	}//FastForwardCommand
}
