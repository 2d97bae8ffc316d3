/*
 * Runs the menu scene's per-frame input handling, plus the coroutines and helpers that input
 * starts. PlayerInput reads one touch, or the left mouse button on the macOS editor and player. It
 * remembers where contact began and turns motion into swipes or map drags. On the frame the touch
 * is released, it raycasts into the scene and dispatches on the name of the object hit. Flags such
 * as showToastWindow, cinematicMode, showMissionSelect and showLegendSelect pick which screen's
 * handler runs, and the transition coroutines set those flags and hold lockInput while they wait.
 * The legend carousel needs generateValidLegendList to fill validLegendList before
 * updateLegendSelect or swipeLeft read it.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using UnityEngine.SceneManagement;

public partial class MenuBrain : MonoBehaviour {

	/// <summary>
	/// Called per frame. While fade is true, the fader's alpha rises by Time.deltaTime*fadeSpeed
	/// each frame, and while it is false the alpha falls; at fadeSpeed 2 and 60 fps that is about
	/// 0.033 a frame. While wipe is true, the wiper also slides left.
	/// </summary>
	public void faderAnimation() {
		if( fade ) {
			if( !fader.enabled ) fader.enabled = true;
			// The test comes before the add, so the last step can overshoot 1, e.g. 0.99 + 0.033
			// gives 1.023, and then it stops.
			if( !(fader.material.color.a >= 1) ) {
				fader.material.color = new Color(fader.material.color.r,fader.material.color.g,fader.material.color.b,(fader.material.color.a + Time.deltaTime*fadeSpeed));
			}
		}
		else {
			if( !(fader.material.color.a <= 0) ) {
				fader.material.color = new Color(fader.material.color.r,fader.material.color.g,fader.material.color.b, (fader.material.color.a - Time.deltaTime*fadeSpeed));
				if( fader.material.color.a <= 0 ) fader.enabled = false;
			}
		}

		if( wipe ) {
			// Moves left at 70 units per second, whatever the frame rate, and stops at x = 0.
			wiper.position = new Vector3(wiper.position.x - (Time.deltaTime*70), wiper.position.y, wiper.position.z);
			if( wiper.position.x < 0 ) wiper.position = new Vector3(0, wiper.position.y, wiper.position.z);
		}
	}

	/// <summary>
	/// Rotates through the speakers array so clips that overlap play on separate AudioSources, and
	/// each pitch is set only on the source that plays it. The array must not be empty.
	/// </summary>
	public void PlaySound(AudioClip whichClip, float Volume, float Pitch) {
		speakers[nextSpeaker].pitch = Pitch;
		// Final volume is Volume * master * SFX * 0.85, e.g. 1 * 0.5 * 1 * 0.85 = 0.425.
		speakers[nextSpeaker].PlayOneShot(whichClip, Volume*DB.masterVolume*DB.SFXVolume*0.85f);
		nextSpeaker++;
		if(nextSpeaker >= speakers.Length) nextSpeaker = 0;
	}

	public void PlayerInput() {
		if( Input.GetKeyDown(KeyCode.Escape) ) Application.Quit();

		// lastTouch holds whether the previous frame had contact, so noTouch is true only on the
		// first frame after release. Taps act on release, not on press.
		bool lastTouch = false;
		if( TouchCount > 0 ) lastTouch = true;
		previousFrameTouchCount = TouchCount;
		TouchCount = 0;
		// On the macOS editor and player the mouse stands in for a single touch, and TouchPosition
		// follows the cursor even with no button held.
		if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer) {
			if( Input.GetMouseButton(0) ) TouchCount = 1;
			TouchPosition = Input.mousePosition;
		}
		else {
			TouchCount = Input.touchCount;
		}
		bool noTouch = false;
		if( lastTouch && TouchCount == 0 ) noTouch = true;

		if( TouchCount > 0 ) {

			/////// Touch Positions Setup //////
			if(Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.OSXPlayer) {
				// Only the first touch is tracked; extra fingers are ignored apart from the count.
				TouchPosition = Input.GetTouch(0).position;
			}
			// On the first frame of contact, the start point and the map's start position are
			// saved. The swipe and drag tests below measure against these.
			if( previousFrameTouchCount == 0 ) {
				contactPosition = TouchPosition;
				mapStartPosition = missionMapRoot.localPosition;
			}

			// performedSwipe allows one swipe per contact; it is cleared on release. A finger
			// moving right starts swipeRight.
			if( showLegendSelect && !performedSwipe && Mathf.Abs(contactPosition.x - TouchPosition.x) > swipeThreshold ) {
				performedSwipe = true;
				if(contactPosition.x < TouchPosition.x) StartCoroutine(swipeRight());
				else if(contactPosition.x > TouchPosition.x) StartCoroutine(swipeLeft());
			}
			
			// This test runs every frame of the contact, so once past draggingThreshold the
			// chapter and map texts are cleared again each frame.
			if( !showToastWindow && IAPbuttonState != 2 && !cinematicMode && showMissionSelect && Vector2.Distance(TouchPosition, contactPosition) > draggingThreshold ) {
				dragMode = true;
				chapterText[0].text = string.Empty;
				chapterText[1].text = string.Empty;
				mapTextPrint.printText(string.Empty);
				if(selectedMapNode) selectedMapNode.hideScore();
			}
			if( dragMode ) {
				Vector2 dragMovement = TouchPosition - contactPosition;
				// Works out to start + (dx*dragFactor, 0, -dy*dragFactor). With dragFactor 0.01, a
				// 100-pixel drag to the right raises the target x by 1, and an upward drag lowers
				// z.
				mapTargetPosition = mapStartPosition - new Vector3(-dragMovement.x,0,dragMovement.y)*dragFactor;
			}
		
		}
		else if( TouchCount == 0 ) {
			// Only one branch of this chain runs per release, in priority order: toast, cinematic,
			// drag end, swipe end, warmup, custom game, mission select, legend select, options,
			// then the main menu.
			if( noTouch ) {
				if( showToastWindow ) {
					// display toast window if levels have been gained
					if( DB.levelsGained > 0 ) StartCoroutine(levelUpToast(0));
					else {
						soundPool.Play(0);
						showToastWindow = false;
					}
				}
				else if( cinematicMode ) {
					// Each tap during a cinematic moves it one step forward.
					currentCinematicStep++;
					executeCinematicStep();
					soundPool.Play(0);
				}
				//// Select a Map Node //////
				else if( showMissionSelect && dragMode ) {
					dragMode = false;
					if(!legendMode) {
						// Snaps the drag target x to a multiple of 3, or of 2 in legend mode. For
						// example, 7.4/3 = 2.47 rounds to 2, giving 6. Mathf.Round sends .5 to the
						// even integer, so 4.5/3 = 1.5 rounds to 2, giving 6.
						float clamp = mapTargetPosition.x/3;
						clamp = Mathf.Round(clamp);
						mapTargetPosition.x = clamp*3;
					}
					else {
						float clamp = mapTargetPosition.x/2f;
						clamp = Mathf.Round(clamp);
						mapTargetPosition.x = clamp*2f;
					}
					// Casts straight down from a height of 3, at the map x that the snapped target
					// puts under the center, and selects the node found there. It passes false,
					// where the tap paths pass true.
					Vector3 raySpot = new Vector3(0,3,0);
					raySpot.x = missionMapRoot.localPosition.x - mapTargetPosition.x;
					raySpot.z = missionMapRoot.localPosition.z;
					Vector3 rayPath = new Vector3(0,-1,0);
					if( Physics.Raycast(raySpot, rayPath, out hit, 10, mapMask) ) {
						MapNode node = (MapNode)hit.transform.GetComponent( typeof(MapNode) );
						selectMapNode(node, false);
					}	
				}
				else if( performedSwipe ) performedSwipe = false;
				else if( warmupTimer < 10 ) {
					StartCoroutine(endWarmup());
				}
				else if( settingUpCustomGame ) {
					ray = cameraLens.ScreenPointToRay(TouchPosition);

					// While a slot's details are open, taps go only to the detail arrows and the
					// back button.
					if(editingLegendDetails) {
					
						if( Physics.Raycast(ray, out hit, 10, menuMask) ) {
							Transform objectHit = hit.transform;
							// Back button
							if(objectHit.name == "BackToMap") {
								editingLegendDetails = false;
								selectedCustomLegend.selected = false;
								selectedCustomLegend.updateInfo();
								selectedCustomLegend = null;
								soundPool.Play(0);
								editDetailsText.localPosition = new Vector3(editDetailsText.localPosition.x, 2.31f, editDetailsText.localPosition.z);
								startBattle.localPosition = new Vector3(startBattle.localPosition.x, -2.76f, startBattle.localPosition.z);
								cancelText[0].text = "Cancel";
								cancelText[1].text = "Cancel";
							}
					
							// player status
							else if(objectHit.name == "RightArrow_1" || objectHit.name == "LeftArrow_1") {
								soundPool.Play(0);
								// Each arrow toggles between the same two values, so left and
								// right act alike.
								if(selectedCustomLegend.playerStatus == PlayerStatus.player) selectedCustomLegend.playerStatus = PlayerStatus.AI;
								else selectedCustomLegend.playerStatus = PlayerStatus.player;
								updateDetailText();
							}
						
							// legend powers
							else if(objectHit.name == "RightArrow_3" || objectHit.name == "LeftArrow_3") {
								soundPool.Play(0);
								if(selectedCustomLegend.legendPowers == LegendPowerSetting.normal) selectedCustomLegend.legendPowers = LegendPowerSetting.off;
								else selectedCustomLegend.legendPowers = LegendPowerSetting.normal;
								updateDetailText();
							}
						
							// handicap
							else if(objectHit.name == "RightArrow_4") {
								soundPool.Play(0);
								// Handicap stays within 0 to 20.
								if(selectedCustomLegend.handicap < 20) selectedCustomLegend.handicap ++;
								updateDetailText();
							}
							else if(objectHit.name == "LeftArrow_4") {
								soundPool.Play(0);
								if(selectedCustomLegend.handicap > 0) selectedCustomLegend.handicap --;
								updateDetailText();
							}
						
							// side
							else if(objectHit.name == "RightArrow_2") {
								soundPool.Play(0);
								// Team cycles through 1 to 4: right from 4 wraps to 1, and left
								// from 1 wraps to 4.
								selectedCustomLegend.team ++;
								if(selectedCustomLegend.team == 5) selectedCustomLegend.team = 1;
								updateDetailText();
							}
							else if(objectHit.name == "LeftArrow_2") {
								soundPool.Play(0);
								selectedCustomLegend.team --;
								if(selectedCustomLegend.team == 0) selectedCustomLegend.team = 4;
								updateDetailText();
							}
						
							// legend choice
							else if(objectHit.name == "RightArrow_0") {
								soundPool.Play(0);
								// Steps forward and wraps to LegendEnum.Johnny past the end of
								// DB.legends. Enum values are used as indices into DB.legends.
								selectedCustomLegend.myLegend = (LegendEnum)( (int)selectedCustomLegend.myLegend + 1);
								if( (int)selectedCustomLegend.myLegend == DB.legends.Length) selectedCustomLegend.myLegend = LegendEnum.Johnny;
								bool loopback = false;

								while(!loopback) {
									// Skips legends whose level is 0. The loop stops only on a
									// legend with a level above zero, so at least one such legend
									// must exist.
									if(DB.legends[(int)selectedCustomLegend.myLegend].level == 0) {
										selectedCustomLegend.myLegend = (LegendEnum)( (int)selectedCustomLegend.myLegend + 1);
										if( (int)selectedCustomLegend.myLegend == DB.legends.Length) selectedCustomLegend.myLegend = LegendEnum.Johnny;
									}
									else loopback = true;
								}
								
								selectedCustomLegend.updateInfo();
							}
							else if(objectHit.name == "LeftArrow_0") {
								soundPool.Play(0);
								// Same as the right arrow but backward; -1 wraps to the last index
								// of DB.legends.
								selectedCustomLegend.myLegend = (LegendEnum)( (int)selectedCustomLegend.myLegend - 1);
								if( selectedCustomLegend.myLegend == (LegendEnum)(-1)) selectedCustomLegend.myLegend = (LegendEnum)(DB.legends.Length -1);
								bool loopback = false;

								while(!loopback) {
									if(DB.legends[(int)selectedCustomLegend.myLegend].level == 0) {
										selectedCustomLegend.myLegend = (LegendEnum)( (int)selectedCustomLegend.myLegend - 1);
										if( selectedCustomLegend.myLegend == (LegendEnum)(-1)) selectedCustomLegend.myLegend = (LegendEnum)(DB.legends.Length -1);
									}
									else loopback = true;
								}

								selectedCustomLegend.updateInfo();
							}				
					
						}
					}
				
					
					else if( !editingLegendDetails && Physics.Raycast(ray, out hit, 10, customLegendMask) ) {
						editingLegendDetails = true;
						selectedCustomLegend = (CustomGameLegendSlot)hit.transform.GetComponent(typeof(CustomGameLegendSlot));
						selectedCustomLegend.selected = true;
						updateDetailText();
						soundPool.Play(2);
						// Moves the details text and the start button far off screen (y 50 and
						// -50) while editing, and the cancel labels read Back.
						editDetailsText.localPosition = new Vector3(editDetailsText.localPosition.x, 50, editDetailsText.localPosition.z);
						startBattle.localPosition = new Vector3(startBattle.localPosition.x, -50, startBattle.localPosition.z);
						cancelText[0].text = "Back";
						cancelText[1].text = "Back";
					}
					
					else if( Physics.Raycast(ray, out hit, 10, menuMask) ) {
						Transform objectHit = hit.transform;
						if(objectHit.name == "Cancel") StartCoroutine(cancelToMain());
						else if(objectHit.name == "StartBattle") StartCoroutine(startCustomGame());
						else if(objectHit.name == "BackToMap") backToMap();
			
						else if(objectHit.name == "LeftArrow_Players") {
							soundPool.Play(0);
							// Player count cycles through 2 to 4. selectedMap resets to 0 because
							// each count has its own map list.
							customPlayerCount --;
							if(customPlayerCount == 1) customPlayerCount = 4;
							selectedMap = 0;
							displayMap();
							playerCountText[0].text = "Players : " + customPlayerCount.ToString();
							playerCountText[1].text = playerCountText[0].text;
						}
						else if(objectHit.name == "RightArrow_Players") {
							soundPool.Play(0);
							customPlayerCount ++;
							if(customPlayerCount == 5) customPlayerCount = 2;
							selectedMap = 0;
							displayMap();
							playerCountText[0].text = "Players : " + customPlayerCount.ToString();
							playerCountText[1].text = playerCountText[0].text;
						}
			
						else if(objectHit.name == "LeftArrow_Map") {
							soundPool.Play(0);
							selectedMap --;
							// Wraps to the last map of the list that matches the current player
							// count.
							if(selectedMap < 0 ) {
								if(customPlayerCount == 2) selectedMap = twoPlayerMaps.Length - 1;
								else if(customPlayerCount == 3) selectedMap = threePlayerMaps.Length - 1;
								else if(customPlayerCount == 4) selectedMap = fourPlayerMaps.Length - 1;
							}
							displayMap();
						}
						else if(objectHit.name == "RightArrow_Map") {
							soundPool.Play(0);
							selectedMap ++;
							// Wraps to 0 past the end of the current count's map list.
							if(customPlayerCount == 2) {
								if(selectedMap == twoPlayerMaps.Length) selectedMap = 0;
							}
							else if(customPlayerCount == 3) {
								if(selectedMap == threePlayerMaps.Length) selectedMap = 0;
							}
							else if(customPlayerCount == 4) {
								if(selectedMap == fourPlayerMaps.Length) selectedMap = 0;
							}
							displayMap();
						}
						else if(objectHit.name == "ContinueButton") StartCoroutine(hitSelectMap());
					}
					
					// Check for map nodes
					if( Physics.Raycast(ray, out hit, 10, mapMask) ) {
						MapNode node = (MapNode)hit.transform.GetComponent(typeof(MapNode));
						selectMapNode(node, true);
					}			
				
				}
				else if( showMissionSelect ) {
					ray = cameraLens.ScreenPointToRay(TouchPosition);
					// On the mission map, any menu hit other than JSBoostButton goes back to
					// legend select. The map node check after it runs on its own.
					if( Physics.Raycast(ray, out hit, 10, menuMask) ) {
						Transform objectHit = hit.transform;
						if( objectHit.name == "JSBoostButton") StartCoroutine(centerIAPButton());
						else StartCoroutine(cancelToLegendSelect());
					}
					if( Physics.Raycast(ray, out hit, 10, mapMask) ) {
						MapNode node = (MapNode)hit.transform.GetComponent( typeof(MapNode) );
						selectMapNode(node,true);
					}
				}
				
				else if( showLegendSelect ) {
					ray = cameraLens.ScreenPointToRay(TouchPosition);
					if( Physics.Raycast(ray, out hit, 10, menuMask) ) {
						Transform objectHit = hit.transform;
						if(objectHit.name == "SwipeLeft") StartCoroutine(swipeLeft());
						else if(objectHit.name == "SwipeRight") StartCoroutine(swipeRight());
						else if(objectHit.name == "Select") StartCoroutine(selectLegend());
						else if(objectHit.name == "Cancel") StartCoroutine(cancelToMain());
					}
				}
	
	
				else if( showOptionsMenu ) {
					ray = cameraLens.ScreenPointToRay(TouchPosition);
					// While a restore is pending, every options button is ignored.
					if( !restoringPurchases && Physics.Raycast(ray, out hit, 10, menuMask) ) {
						Transform objectHit = hit.transform;
	
				
					if(objectHit.name == "Cancel" && !restoringPurchases) StartCoroutine(cancelToMain());
						else if(objectHit.name == "LeftArrow") {
							soundPool.Play(0);
							if(DB.musicVolume > 0) {
								// Steps by 0.1 and then rounds to one decimal, so float drift does
								// not build up, e.g. 0.7 - 0.1 = 0.6000000x becomes 0.6. The music
								// source plays at 0.35 * music * master.
								DB.musicVolume-= 0.1f;
								DB.musicVolume = Mathf.Round(DB.musicVolume*10)/10;
								music.volume = 0.35f * DB.musicVolume * DB.masterVolume;
							}
							updateOptionsMenu();
						}
						else if(objectHit.name == "RightArrow") {
							soundPool.Play(0);
							if(DB.musicVolume < 1) {
								DB.musicVolume+= 0.1f;
								DB.musicVolume = Mathf.Round(DB.musicVolume*10)/10;
								music.volume = 0.35f * DB.musicVolume * DB.masterVolume;
							}
							updateOptionsMenu();
						}
	
				
						else if(objectHit.name == "RightArrow2") {
							// SFXVolume feeds the volume formula in PlaySound. Unlike the music
							// arrows, the click sound here plays after the change.
							if(DB.SFXVolume < 1) {
								DB.SFXVolume+= 0.1f;
								DB.SFXVolume = Mathf.Round(DB.SFXVolume*10)/10;
							}
							soundPool.Play(0);
							updateOptionsMenu();
						}
						else if(objectHit.name == "LeftArrow2") {
							if(DB.SFXVolume > 0) {
								DB.SFXVolume-= 0.1f;
								DB.SFXVolume = Mathf.Round(DB.SFXVolume*10)/10;
							}
							soundPool.Play(0);
							updateOptionsMenu();
						}
				
						else if(objectHit.name == "RestoreIAP") {
							soundPool.Play(0);
							restoreButtonAnimation.press();
							restoringPurchases = true;
							spinny2Renderer.enabled = true;
							// The store answers on the boosters, in DB.legends order.
							string[] productIDs = new string[DB.legends.Length];
							// The product IDs are built in the same order as DB.legends.
							for(int i = 0; i < DB.legends.Length; i++) productIDs[i] = DB.legends[i].productID;
							Billing.Store.Restore(productIDs, boosters);
						}
				
						else if(objectHit.name == "iCloud") {
							// Ignored until DB_Cloud.cloudReady is true.
							if( DB_Cloud.cloudReady ) StartCoroutine(hitCloud());
						}
						
					}
				}
				else {
					// Check main menu buttons
					ray = cameraLens.ScreenPointToRay(TouchPosition);
					// Main-menu taps start the matching transition coroutine.
					if( Physics.Raycast(ray, out hit, 10, menuMask) ) {
						Transform objectHit = hit.transform;
						if(objectHit.name == "StoryMode") StartCoroutine(hitStoryMode());
						else if(objectHit.name == "Challenge") StartCoroutine(hitChallengeMode());
						else if(objectHit.name == "Custom") StartCoroutine(hitCustom());
						
						else if(objectHit.name == "Legends") StartCoroutine(hitLegends());
				
						else if(objectHit.name == "Options") StartCoroutine(hitOptions());
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets warmupTimer to 10 so the warmup branch in PlayerInput is not reached again. It hides
	/// the tap prompt, waits 0.3 s, then shows the main menu.
	/// </summary>
	public IEnumerator endWarmup() {
		lockInput = true;
		warmupTimer = 10;
		showTapToContinue = false;
		showLostFrontier = false;
		yield return new WaitForSeconds(0.3f);
		showMainMenu = true;
		lockInput = false;
	}

	/// <summary>
	/// The mode flags are set first because generateValidLegendList reads storyMode. A saved story
	/// suspend in PlayerPrefs wins: it starts the wipe and music fade, then loads scene "main"
	/// after 1 s. Otherwise it dims, builds the list and opens legend select.
	/// </summary>
	public IEnumerator hitStoryMode() {
		storyMode = true;
		challengeMode = false;
		legendMode = false;
		lockInput = true;
		soundPool.Play(0);
		mainMenuButtons[0].press();
		if( PlayerPrefs.HasKey("SuspendStory") ) {
			// resume the suspended story map
			DB.victoryCondition = VictoryCondition.soloMission;
			DB.loadingSuspendedMap = true;
			DB.suspendedMap = PlayerPrefs.GetString("SuspendStory");
			DB.levelToLoad = 0;
			wipe = true;
			lockInput = true;
			fadeMusic = true;
			yield return new WaitForSeconds(1);
			SceneManager.LoadScene("main");
		}
		else {
			yield return new WaitForSeconds(0.15f);
			partialDim = true;
			showMainMenu = false;
			yield return new WaitForSeconds(0.15f);
			generateValidLegendList();
			// The saved slot is an index into the rebuilt validLegendList, and updateLegendSelect
			// reads that entry. It must point at a filled entry of the new list.
			selectedLegendSlot = DB.lastStoryLegendSelected;
			updateLegendSelect();
			showLegendSelect = true;
			lockInput = false;
		}
	}

	/// <summary>
	/// Same flow as hitStoryMode, using the SuspendChallenge key and lastChallengeLegendSelected;
	/// storyMode is false, so the list includes every legend with a level above zero.
	/// </summary>
	public IEnumerator hitChallengeMode() {
		storyMode = false;
		legendMode = false;
		challengeMode = true;
		lockInput = true;
		soundPool.Play(0);
		mainMenuButtons[1].press();
		if( PlayerPrefs.HasKey("SuspendChallenge") ) {
			// resume the suspended challenge map
			DB.victoryCondition = VictoryCondition.soloMission;
			DB.loadingSuspendedMap = true;
			DB.suspendedMap = PlayerPrefs.GetString("SuspendChallenge");
			DB.levelToLoad = 0;
			wipe = true;
			lockInput = true;
			fadeMusic = true;
			yield return new WaitForSeconds(1);
			SceneManager.LoadScene("main");
		}
		else {
			yield return new WaitForSeconds(0.15f);
			partialDim = true;
			showMainMenu = false;
			yield return new WaitForSeconds(0.15f);
			generateValidLegendList();
			selectedLegendSlot = DB.lastChallengeLegendSelected;
			updateLegendSelect();
			showLegendSelect = true;
			lockInput = false;
		}
	}

	/// <summary>
	/// Same as the non-resume path of hitChallengeMode, with legendMode set. It also starts from
	/// lastChallengeLegendSelected.
	/// </summary>
	public IEnumerator hitLegends() {
		legendMode = true;
		storyMode = false;
		challengeMode = false;
		lockInput = true;
		soundPool.Play(0);
		mainMenuButtons[3].press();
		yield return new WaitForSeconds(0.15f);
		partialDim = true;
		showMainMenu = false;
		yield return new WaitForSeconds(0.15f);
		generateValidLegendList();
		selectedLegendSlot = DB.lastChallengeLegendSelected;
		updateLegendSelect();
		showLegendSelect = true;
		lockInput = false;
	}

	/// <summary>
	/// Clears the list to empty, then packs qualifying legends at the front in DB.legends order.
	/// The empty tail is the end marker for the carousel code. For example, levels [2,0,1] outside
	/// story mode give [0,2,empty,...]. The array needs room for every qualifying legend.
	/// </summary>
	public void generateValidLegendList() {
		for(int i = 0; i < validLegendList.Length; i++) validLegendList[i] = LegendEnum.empty;

		int validCount = 0;
		for(int i = 0; i < DB.legends.Length; i++) {
			if( DB.legends[i].level > 0 ) {
				// story mode only lists legends with unlocked story missions
				if( (storyMode && DB.legends[i].storyMissions.Length > 0 && DB.legends[i].storyUnlocked) || !storyMode ) {
					validLegendList[validCount] = (LegendEnum)i;
					validCount++;
				}
			}
		}
	}

	/// <summary>
	/// Fills five carousel slots: 2 is the center, 3 and 4 are to its right, 1 and 0 to its left,
	/// and both sides wrap around. It reads up to selectedLegendSlot+2, so the list needs empty
	/// entries after the last legend. The scales, positions and colors are then reset to the
	/// resting layout.
	/// </summary>
	public void updateLegendSelect() {
		legendSelectPortraitRenderers[0].enabled = false;
		legendSelectPortraitRenderers[4].enabled = false;

		// center portrait
		CharacterPortraitEnum portrait = DB.legends[(int)validLegendList[selectedLegendSlot]].portrait;
		legendSelectPortraitRenderers[2].material.mainTexture = portraitArt[(int)portrait];

		// portraits to the right wrap around to the start of the list
		if( validLegendList[selectedLegendSlot + 1] != LegendEnum.empty ) portrait = DB.legends[(int)validLegendList[selectedLegendSlot + 1]].portrait;
		else portrait = DB.legends[(int)validLegendList[0]].portrait;
		legendSelectPortraitRenderers[3].material.mainTexture = portraitArt[(int)portrait];

		// For a list [A,B,C,empty,...] with slot 2: slot+2 and slot+1 are both empty, so this
		// shows validLegendList[1], which is B. Slot 3 showed A from the wrap above.
		if( validLegendList[selectedLegendSlot + 2] != LegendEnum.empty ) portrait = DB.legends[(int)validLegendList[selectedLegendSlot + 2]].portrait;
		else if( validLegendList[selectedLegendSlot + 1] != LegendEnum.empty ) portrait = DB.legends[(int)validLegendList[0]].portrait;
		else if( validLegendList[1] != LegendEnum.empty ) portrait = DB.legends[(int)validLegendList[1]].portrait;
		legendSelectPortraitRenderers[4].material.mainTexture = portraitArt[(int)portrait];

		// portraits to the left wrap around to the end of the list
		if( selectedLegendSlot > 0 ) portrait = DB.legends[(int)validLegendList[selectedLegendSlot - 1]].portrait;
		else {
			// Finds the last filled index by scanning down from the end, stopping before index 0.
			// With one legend, portrait keeps its earlier value.
			for(int k = validLegendList.Length - 1; k > 0; k--) {
				if( validLegendList[k] != LegendEnum.empty ) {
					portrait = DB.legends[(int)validLegendList[k]].portrait;
					break;
				}
			}
		}
		legendSelectPortraitRenderers[1].material.mainTexture = portraitArt[(int)portrait];

		// For [A,B,C] at slot 0, left-1 is C and this picks B, the entry before the last filled
		// one. At slot 1 it picks C.
		if( selectedLegendSlot > 1 ) portrait = DB.legends[(int)validLegendList[selectedLegendSlot - 2]].portrait;
		else if( selectedLegendSlot == 1 ) {
			for(int k = validLegendList.Length - 1; k > 0; k--) {
				if( validLegendList[k] != LegendEnum.empty ) {
					portrait = DB.legends[(int)validLegendList[k]].portrait;
					break;
				}
			}
		}
		else {
			for(int k = validLegendList.Length - 1; k > 0; k--) {
				if( validLegendList[k] != LegendEnum.empty ) {
					portrait = DB.legends[(int)validLegendList[k - 1]].portrait;
					break;
				}
			}
		}
		legendSelectPortraitRenderers[0].material.mainTexture = portraitArt[(int)portrait];

		legendNameText[0].text = DB.legends[(int)validLegendList[selectedLegendSlot]].shortName;
		legendNameText[1].text = legendNameText[0].text;
		legendLevelText.text = DB.legends[(int)validLegendList[selectedLegendSlot]].level.ToString();

		legendSelectPortraits[0].localScale = new Vector3(0.4f, 0.4f, 0.4f);
		legendSelectPortraits[1].localScale = new Vector3(0.7f, 0.7f, 0.7f);
		legendSelectPortraits[2].localScale = new Vector3(0.82f, 0.82f, 0.82f);
		legendSelectPortraits[3].localScale = new Vector3(0.7f, 0.7f, 0.7f);
		legendSelectPortraits[4].localScale = new Vector3(0.4f, 0.4f, 0.4f);

		legendSelectPortraits[0].localPosition = new Vector3(-3.5f, legendSelectPortraits[0].localPosition.y, 0.5f);
		legendSelectPortraits[1].localPosition = new Vector3(-2.75f, legendSelectPortraits[1].localPosition.y, 0.39f);
		legendSelectPortraits[2].localPosition = new Vector3(0, legendSelectPortraits[2].localPosition.y, 0.16f);
		legendSelectPortraits[3].localPosition = new Vector3(2.75f, legendSelectPortraits[3].localPosition.y, 0.39f);
		legendSelectPortraits[4].localPosition = new Vector3(3.5f, legendSelectPortraits[4].localPosition.y, 0.5f);

		// Slots 0 and 4 stay hidden and transparent, and the center is drawn brighter than its
		// neighbours (0.5 against 0.25).
		legendSelectPortraitRenderers[0].material.color = new Color(0.25f, 0.25f, 0.25f, 0);
		legendSelectPortraitRenderers[0].enabled = false;
		legendSelectPortraitRenderers[1].material.color = new Color(0.25f, 0.25f, 0.25f, 1);
		legendSelectPortraitRenderers[1].enabled = true;
		legendSelectPortraitRenderers[2].material.color = new Color(0.5f, 0.5f, 0.5f, 1);
		legendSelectPortraitRenderers[2].enabled = true;
		legendSelectPortraitRenderers[3].material.color = new Color(0.25f, 0.25f, 0.25f, 1);
		legendSelectPortraitRenderers[3].enabled = true;
		legendSelectPortraitRenderers[4].material.color = new Color(0.25f, 0.25f, 0.25f, 0);
		legendSelectPortraitRenderers[4].enabled = false;

		descriptionTextPrint.printText(DB.legends[(int)validLegendList[selectedLegendSlot]].description);
	}

	/// <summary>
	/// After 0.35 s, moves the selection forward one slot and wraps to 0 at the first empty entry,
	/// e.g. [A,B,C,empty] goes from slot 2 to slot 3, which is empty, so it becomes 0.
	/// </summary>
	public IEnumerator swipeLeft() {
		lockInput = true;
		swipingLeft = true;
		yield return new WaitForSeconds(0.35f);
		selectedLegendSlot++;
		if( validLegendList[selectedLegendSlot] == LegendEnum.empty ) selectedLegendSlot = 0;
		updateLegendSelect();
		swipingLeft = false;
		lockInput = false;
	}
}/// End
