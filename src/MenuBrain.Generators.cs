/*
 * Runs MenuBrain's menu transitions. Small helpers place tile art, swap the custom-game map and
 * details panels, lay out legend slots and fill legend detail text. The nested generator classes
 * step through timed coroutine sequences that pick story, challenge or legend mode, cycle the
 * selected legend and confirm it. Each generator builds an Enumerator that holds the owning
 * MenuBrain, and each WaitForSeconds yielded from MoveNext sets the pause before the next step.
 * The sequences share MenuBrain state. Those started by input raise lockInput on entry and clear
 * it at the end. storyMode, challengeMode and legendMode choose the branch taken on confirm, and
 * selectedLegendSlot indexes validLegendList throughout.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using Boo.Lang;

public partial class MenuBrain : MonoBehaviour
{
	/// <summary>
	/// The caller must set tempTile first. Art is created only when the tile lies strictly inside
	/// the box spanned by worldBorderSW and worldBorderNE on x and z. A tile on or beyond a border
	/// gets no art, and its myArt keeps its previous value.
	/// </summary>
	public virtual void setTileArt( string whichArt )
	{
		if ((tempTile.myTransform.position.x > worldBorderSW.position.x))
			if ((tempTile.myTransform.position.x < worldBorderNE.position.x))
				if ((tempTile.myTransform.position.z > worldBorderSW.position.z))
					if ((tempTile.myTransform.position.z < worldBorderNE.position.z))
					{
						// The prefab is looked up by name under the TileArt folder of Resources.
						// The cast assumes the loaded asset is a GameObject.
						tempGO = (GameObject) UnityEngine.Object.Instantiate( UnityEngine.Resources.Load( "TileArt/" + whichArt ) );
						tempGO.transform.position = tempTile.myTransform.position;
						tempTile.myArt = tempGO;
						// Assigning transform.parent keeps the world transform, so under a scaled
						// tile the local scale would change. The prefab's own local scale is saved
						// here and restored after parenting.
						Vector3 artScale = tempGO.transform.localScale;
						tempGO.transform.parent = tempTile.myTransform;
						tempGO.transform.localScale = artScale;
					}
	}
	
	/// <summary>
	/// Road terrain always connects. Water connects only when its variant is 2, and every other
	/// terrain or water variant returns false.
	/// </summary>
	public virtual bool validRoadConnection( Tile whichTile )
	{
		return ( whichTile.terrain == TerrainType.road || ( whichTile.terrain == TerrainType.water && whichTile.variant == 2 ) );
	}
	
	/// <summary>
	/// This is a coroutine. It plays sound 0 and shows the button pressed for 0.15 seconds. It then
	/// moves both custom map transforms to z -50 and the details root to z 0, which swaps which
	/// panel is in front, and refreshes the legend slots. Input is locked only during the press
	/// delay.
	/// </summary>
	public virtual IEnumerator hitSelectMap()
	{
		lockInput = true;
		soundPool.Play( 0 );
		selectMapButton.press();
		//PRESSED
		yield return new WaitForSeconds(0.15f);
		//DOWN
		selectMapButton.reset();
		//RESET			
		customMapRoot.localPosition = new Vector3(customMapRoot.localPosition.x, customMapRoot.localPosition.y, -50);
		customMapParent.localPosition = new Vector3(customMapParent.localPosition.x, customMapParent.localPosition.y, -50);		
		lockInput = false;
		customDetailsRoot.localPosition = new Vector3(customDetailsRoot.localPosition.x, customDetailsRoot.localPosition.y, 0);
		updateCustomDetails();		
	}
	
	/// <summary>
	/// This reverses the z swap from hitSelectMap for the map root and the details root, then
	/// redraws the map. It runs at once and does not touch lockInput.
	/// </summary>
	public virtual void backToMap()
	{
		soundPool.Play( 0 );
		//RESET			
		customMapRoot.localPosition = new Vector3(customMapRoot.localPosition.x, customMapRoot.localPosition.y, 0);
		customDetailsRoot.localPosition = new Vector3(customDetailsRoot.localPosition.x, customDetailsRoot.localPosition.y, -50);
		displayMap();
	}
	
	/// <summary>
	/// All four legend panels are refreshed and put back at y -0.59 first, so panels hidden for an
	/// earlier, smaller player count reappear. The block below then hides the unused panels. It
	/// assumes customGameLegends has at least four entries.
	/// </summary>
	public virtual void updateCustomDetails()
	{
		for (int i = 0; i < 4;i++)
		{
			customGameLegends[i].updateInfo();
			customGameLegends[i].myTransform.localPosition = new Vector3(customGameLegends[i].myTransform.localPosition.x, -0.59f, customGameLegends[i].myTransform.localPosition.z);
		}
		// Each missing player shifts the slot group 1.5 units on x and sends one more panel to y
		// -50. With 4 players x is 0. With 3 players x is 1.5 and panel 3 is hidden. With 2
		// players x is 3 and panels 2 and 3 are hidden. Any other count leaves x where it was.
		if (customPlayerCount == 4)
		{
			legendSlotGroup.localPosition = new Vector3(0, legendSlotGroup.localPosition.y, legendSlotGroup.localPosition.z);
		}
		else if (customPlayerCount == 3)
		{
			legendSlotGroup.localPosition = new Vector3(1.5f, legendSlotGroup.localPosition.y, legendSlotGroup.localPosition.z);
			customGameLegends[3].myTransform.localPosition = new Vector3(customGameLegends[3].myTransform.localPosition.x, -50, customGameLegends[3].myTransform.localPosition.z);
		}
		else if (customPlayerCount == 2)
		{
			legendSlotGroup.localPosition = new Vector3(3, legendSlotGroup.localPosition.y, legendSlotGroup.localPosition.z);
			customGameLegends[3].myTransform.localPosition = new Vector3(customGameLegends[3].myTransform.localPosition.x, -50, customGameLegends[3].myTransform.localPosition.z);
			customGameLegends[2].myTransform.localPosition = new Vector3(customGameLegends[2].myTransform.localPosition.x, -50, customGameLegends[2].myTransform.localPosition.z);
		}
	}
	
	/// <summary>
	/// Each setting is written to a pair of text elements (0-1, 2-3, 4-5, 6-7) with identical
	/// strings. For example, team 2 with handicap 1 gives "Team 2" and "Handicap +1". Any
	/// playerStatus other than player shows AI, and any legendPowers other than normal shows Perks
	/// Off.
	/// </summary>
	public virtual void updateDetailText()
	{
		if (selectedCustomLegend.playerStatus == PlayerStatus.player)
		{
			detailsText[0].text = "Human";
			detailsText[1].text = "Human";
		}
		else
		{
			detailsText[0].text = "AI";
			detailsText[1].text = "AI";
		}
		detailsText[2].text = "Team " + selectedCustomLegend.team;
		detailsText[3].text = detailsText[2].text;
		if (selectedCustomLegend.legendPowers == LegendPowerSetting.normal)
		{
			detailsText[4].text = "Perks On";
			detailsText[5].text = "Perks On";
		}
		else
		{
			detailsText[4].text = "Perks Off";
			detailsText[5].text = "Perks Off";
		}
		detailsText[6].text = "Handicap +" + selectedCustomLegend.handicap;
		detailsText[7].text = detailsText[6].text;
	}
	
	/// <summary>
	/// Each of these wrappers builds a fresh generator over this MenuBrain and returns its
	/// enumerator. Nothing runs until a coroutine runner steps it.
	/// </summary>
	public virtual IEnumerator startCustomGame()
	{
		return new MenuBrain.StartCustomGameGenerator(this).GetEnumerator();
	}
	
	public virtual IEnumerator startStorySelectSequence()
	{
		return new MenuBrain.LoadStoryMenuGenerator(this).GetEnumerator();
	}
	
	public virtual IEnumerator startChallengeSelectSequence()
	{
		return new MenuBrain.LoadChallengeMenuGenerator(this).GetEnumerator();
	}
	
	/// <summary>
	/// The generator started here moves to the lower slot. It decrements selectedLegendSlot and
	/// wraps to the last filled slot.
	/// </summary>
	public virtual IEnumerator swipeRight()
	{
		return new MenuBrain.SelectNextLegendGenerator(this).GetEnumerator();
	}
	
	public virtual void Main()
	{
	}
	
	/// <summary>
	/// Re-enters story mission select after a 0.05 second wait without showing legend select. It
	/// sets story mode and restores the saved story legend slot. If firstClear is set, it advances
	/// the solo legend's last played story mission by one.
	/// </summary>
	[Serializable]
	internal sealed class LoadStoryMenuGenerator : GenericGenerator<WaitForSeconds>
	{
		internal MenuBrain self;
		
		public LoadStoryMenuGenerator(MenuBrain self)
		{
			this.self = self;
		}
		
		public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new Enumerator(self);
		}
		
		[Serializable]
		internal sealed class Enumerator : GenericGeneratorEnumerator<WaitForSeconds>
		{
			internal MenuBrain self;
			
			public Enumerator(MenuBrain self)
			{
				this.self = self;
			}
			
			/// <summary>
			/// The default branch is the entry step. Each Yield call records the state where the
			/// next MoveNext resumes and hands its WaitForSeconds to the runner. State 1 is
			/// terminal and only returns false.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
					case 1:
						return false;
					case 2:
						self.partialDim = true;
						self.storyMode = true;
						self.challengeMode = false;
						self.generateValidLegendList();
						self.selectedLegendSlot = self.DB.lastStoryLegendSelected;
						// The mission index advances only while it is below the last mission. With
						// 5 story missions it moves from 3 to 4 but never past 4. When it cannot
						// advance, firstClear stays true.
						if (self.DB.firstClear && self.DB.legends[(int) self.DB.soloLegend].lastPlayedStoryMission < (self.DB.legends[(int) self.DB.soloLegend].storyMissions.Length - 1))
						{
							self.DB.legends[(int) self.DB.soloLegend].lastPlayedStoryMission++;
							self.DB.firstClear = false;
						}
						self.showMissionSelect = true;
						self.mapSelectMenuScaleRoot.localPosition = new Vector3(self.mapSelectMenuScaleRoot.localPosition.x, self.mapSelectMenuScaleRoot.localPosition.y, 0);
						self.mapDescriptionWindow.localPosition = new Vector3(0, self.mapDescriptionWindow.localPosition.y, self.mapDescriptionWindow.localPosition.z);
						// buildStoryModeMap receives the legend's enum value as an int, not the
						// slot index.
						self.buildStoryModeMap((int) self.validLegendList[self.selectedLegendSlot]);
						YieldDefault(1);
						return false;
					default:
						return Yield(2, new WaitForSeconds(0.05f));
				}
			}
		}
	}
	
	/// <summary>
	/// Works like the story loader, but for challenge mode. It uses lastChallengeLegendSelected and
	/// challengeMissions, and it moves mapDescriptionWindow to x 50 instead of 0.
	/// </summary>
	[Serializable]
	internal sealed class LoadChallengeMenuGenerator : GenericGenerator<WaitForSeconds>
	{
		internal MenuBrain self;
		
		public LoadChallengeMenuGenerator(MenuBrain self)
		{
			this.self = self;
		}
		
		public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new Enumerator(self);
		}
		
		[Serializable]
		internal sealed class Enumerator : GenericGeneratorEnumerator<WaitForSeconds>
		{
			internal MenuBrain self;
			
			public Enumerator(MenuBrain self)
			{
				this.self = self;
			}
			
			public override bool MoveNext()
			{
				switch (_state)
				{
					case 1:
						return false;
					case 2:
						self.partialDim = true;
						self.storyMode = false;
						self.challengeMode = true;
						self.generateValidLegendList();
						self.selectedLegendSlot = self.DB.lastChallengeLegendSelected;
						if (self.DB.firstClear && self.DB.legends[(int) self.DB.soloLegend].lastPlayedChallengeMission < (self.DB.legends[(int) self.DB.soloLegend].challengeMissions.Length - 1))
						{
							self.DB.legends[(int) self.DB.soloLegend].lastPlayedChallengeMission++;
							self.DB.firstClear = false;
						}
						self.showMissionSelect = true;
						self.mapSelectMenuScaleRoot.localPosition = new Vector3(self.mapSelectMenuScaleRoot.localPosition.x, self.mapSelectMenuScaleRoot.localPosition.y, 0);
						self.mapDescriptionWindow.localPosition = new Vector3(50, self.mapDescriptionWindow.localPosition.y, self.mapDescriptionWindow.localPosition.z);
						self.buildStoryModeMap((int) self.validLegendList[self.selectedLegendSlot]);
						YieldDefault(1);
						return false;
					default:
						return Yield(2, new WaitForSeconds(0.05f));
				}
			}
		}
	}
	
	/// <summary>
	/// Started from main menu button 0. If PlayerPrefs holds SuspendStory, that string goes into DB
	/// as the map to load, with the solo-mission victory condition and level 0. The wipe and music
	/// fade start, and 1 second later the main scene loads. Otherwise, after 0.15 seconds it dims
	/// and hides the main menu, and after another 0.15 seconds it opens legend select on the saved
	/// story slot.
	/// </summary>
	[Serializable]
	internal sealed class SelectStoryModeGenerator : GenericGenerator<WaitForSeconds>
	{
		internal MenuBrain self;
		
		public SelectStoryModeGenerator(MenuBrain self)
		{
			this.self = self;
		}
		
		public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new Enumerator(self);
		}
		
		[Serializable]
		internal sealed class Enumerator : GenericGeneratorEnumerator<WaitForSeconds>
		{
			internal MenuBrain self;
			
			public Enumerator(MenuBrain self)
			{
				this.self = self;
			}
			
			public override bool MoveNext()
			{
				switch (_state)
				{
					case 1:
						return false;
					case 2:
						// Loading a scene in single mode replaces the current one, so lockInput is
						// left raised on this path.
						SceneManager.LoadScene("main");
						YieldDefault(1);
						return false;
					case 3:
						self.partialDim = true;
						self.showMainMenu = false;
						return Yield(4, new WaitForSeconds(0.15f));
					case 4:
						self.generateValidLegendList();
						self.selectedLegendSlot = self.DB.lastStoryLegendSelected;
						self.updateLegendSelect();
						self.showLegendSelect = true;
						// lockInput is cleared only once legend select is showing, so nothing can
						// be pressed during the two 0.15 second waits.
						self.lockInput = false;
						YieldDefault(1);
						return false;
					default:
						self.storyMode = true;
						self.challengeMode = false;
						self.legendMode = false;
						self.lockInput = true;
						self.soundPool.Play(0);
						self.mainMenuButtons[0].press();
						if (PlayerPrefs.HasKey("SuspendStory"))
						{
							self.DB.victoryCondition = VictoryCondition.soloMission;
							self.DB.loadingSuspendedMap = true;
							self.DB.suspendedMap = PlayerPrefs.GetString("SuspendStory");
							self.DB.levelToLoad = 0;
							self.wipe = true;
							self.lockInput = true;
							self.fadeMusic = true;
							return Yield(2, new WaitForSeconds(1f));
						}
						return Yield(3, new WaitForSeconds(0.15f));
				}
			}
		}
	}
	
	/// <summary>
	/// Follows the story selector's flow exactly. It differs only in using main menu button 1, the
	/// SuspendChallenge key and lastChallengeLegendSelected, and in setting challenge mode.
	/// </summary>
	[Serializable]
	internal sealed class SelectChallengeModeGenerator : GenericGenerator<WaitForSeconds>
	{
		internal MenuBrain self;
		
		public SelectChallengeModeGenerator(MenuBrain self)
		{
			this.self = self;
		}
		
		public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new Enumerator(self);
		}
		
		[Serializable]
		internal sealed class Enumerator : GenericGeneratorEnumerator<WaitForSeconds>
		{
			internal MenuBrain self;
			
			public Enumerator(MenuBrain self)
			{
				this.self = self;
			}
			
			public override bool MoveNext()
			{
				switch (_state)
				{
					case 1:
						return false;
					case 2:
						SceneManager.LoadScene("main");
						YieldDefault(1);
						return false;
					case 3:
						self.partialDim = true;
						self.showMainMenu = false;
						return Yield(4, new WaitForSeconds(0.15f));
					case 4:
						self.generateValidLegendList();
						self.selectedLegendSlot = self.DB.lastChallengeLegendSelected;
						self.updateLegendSelect();
						self.showLegendSelect = true;
						self.lockInput = false;
						YieldDefault(1);
						return false;
					default:
						self.storyMode = false;
						self.legendMode = false;
						self.challengeMode = true;
						self.lockInput = true;
						self.soundPool.Play(0);
						self.mainMenuButtons[1].press();
						if (PlayerPrefs.HasKey("SuspendChallenge"))
						{
							self.DB.victoryCondition = VictoryCondition.soloMission;
							self.DB.loadingSuspendedMap = true;
							self.DB.suspendedMap = PlayerPrefs.GetString("SuspendChallenge");
							self.DB.levelToLoad = 0;
							self.wipe = true;
							self.lockInput = true;
							self.fadeMusic = true;
							return Yield(2, new WaitForSeconds(1f));
						}
						return Yield(3, new WaitForSeconds(0.15f));
				}
			}
		}
	}
	
	/// <summary>
	/// Started from main menu button 3, with no check for a suspended game. After 0.15 seconds it
	/// dims and hides the main menu, and 0.15 seconds later it opens legend select. The slot comes
	/// from lastChallengeLegendSelected, the same saved slot that challenge mode uses.
	/// </summary>
	[Serializable]
	internal sealed class SelectLegendModeGenerator : GenericGenerator<WaitForSeconds>
	{
		internal MenuBrain self;
		
		public SelectLegendModeGenerator(MenuBrain self)
		{
			this.self = self;
		}
		
		public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new Enumerator(self);
		}
		
		[Serializable]
		internal sealed class Enumerator : GenericGeneratorEnumerator<WaitForSeconds>
		{
			internal MenuBrain self;
			
			public Enumerator(MenuBrain self)
			{
				this.self = self;
			}
			
			public override bool MoveNext()
			{
				switch (_state)
				{
					case 1:
						return false;
					case 2:
						self.partialDim = true;
						self.showMainMenu = false;
						return Yield(3, new WaitForSeconds(0.15f));
					case 3:
						self.generateValidLegendList();
						self.selectedLegendSlot = self.DB.lastChallengeLegendSelected;
						self.updateLegendSelect();
						self.showLegendSelect = true;
						self.lockInput = false;
						YieldDefault(1);
						return false;
					default:
						self.legendMode = true;
						self.storyMode = false;
						self.challengeMode = false;
						self.lockInput = true;
						self.soundPool.Play(0);
						self.mainMenuButtons[3].press();
						return Yield(2, new WaitForSeconds(0.15f));
				}
			}
		}
	}
	
	/// <summary>
	/// Holds lockInput and swipingRight for 0.35 seconds. It then moves to the previous slot,
	/// refreshes legend select, and clears both flags together.
	/// </summary>
	[Serializable]
	internal sealed class SelectNextLegendGenerator : GenericGenerator<WaitForSeconds>
	{
		internal MenuBrain self;
		
		public SelectNextLegendGenerator(MenuBrain self)
		{
			this.self = self;
		}
		
		public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new Enumerator(self);
		}
		
		[Serializable]
		internal sealed class Enumerator : GenericGeneratorEnumerator<WaitForSeconds>
		{
			internal MenuBrain self;
			
			public Enumerator(MenuBrain self)
			{
				this.self = self;
			}
			
			public override bool MoveNext()
			{
				switch (_state)
				{
					case 1:
						return false;
					case 2:
						self.selectedLegendSlot--;
						// With slots A, B, C and empty, moving back from slot 0 gives -1, which
						// becomes 2. Moving back from slot 2 just gives 1.
						if (self.selectedLegendSlot < 0)
						{
							// Moving back from slot 0 wraps to the last non-empty slot, which is
							// slot 0 itself when only it holds a legend. Setting slot to 0 ends the
							// loop after the first match, scanning from the end.
							for (int slot = self.validLegendList.Length - 1; slot >= 0; slot--)
							{
								if (self.validLegendList[slot] != LegendEnum.empty)
								{
									self.selectedLegendSlot = slot;
									slot = 0;
								}
							}
						}
						self.updateLegendSelect();
						self.swipingRight = false;
						self.lockInput = false;
						YieldDefault(1);
						return false;
					default:
						self.lockInput = true;
						self.swipingRight = true;
						// swipingRight stays true for the whole wait and is cleared only in the
						// resume step.
						return Yield(2, new WaitForSeconds(0.35f));
				}
			}
		}
	}
	
	/// <summary>
	/// Holds lockInput and swipingLeft for 0.35 seconds, then moves to the next higher slot.
	/// Landing on an empty entry wraps to slot 0. For example, with slots A, B and empty, moving on
	/// from slot 1 reaches slot 2, finds it empty and returns to slot 0.
	/// </summary>
	[Serializable]
	internal sealed class SelectPreviousLegendGenerator : GenericGenerator<WaitForSeconds>
	{
		internal MenuBrain self;
		
		public SelectPreviousLegendGenerator(MenuBrain self)
		{
			this.self = self;
		}
		
		public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new Enumerator(self);
		}
		
		[Serializable]
		internal sealed class Enumerator : GenericGeneratorEnumerator<WaitForSeconds>
		{
			internal MenuBrain self;
			
			public Enumerator(MenuBrain self)
			{
				this.self = self;
			}
			
			public override bool MoveNext()
			{
				switch (_state)
				{
					case 1:
						return false;
					case 2:
						self.selectedLegendSlot++;
						if (self.validLegendList[self.selectedLegendSlot] == LegendEnum.empty)
						{
							self.selectedLegendSlot = 0;
						}
						self.updateLegendSelect();
						self.swipingLeft = false;
						self.lockInput = false;
						YieldDefault(1);
						return false;
					default:
						self.lockInput = true;
						self.swipingLeft = true;
						return Yield(2, new WaitForSeconds(0.35f));
				}
			}
		}
	}
	
	/// <summary>
	/// Confirms the highlighted legend in three steps. First it hides the boost button, plays sound
	/// 2, marks legendSelected and sets portrait renderer 2 to opaque white. After 0.3 seconds it
	/// sets fadeMiddleLegend. After another 0.3 seconds it closes legend select and opens mission
	/// select for the current mode.
	/// </summary>
	[Serializable]
	internal sealed class ConfirmSelectionGenerator : GenericGenerator<WaitForSeconds>
	{
		internal MenuBrain self;
		
		public ConfirmSelectionGenerator(MenuBrain self)
		{
			this.self = self;
		}
		
		public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new Enumerator(self);
		}
		
		[Serializable]
		internal sealed class Enumerator : GenericGeneratorEnumerator<WaitForSeconds>
		{
			internal MenuBrain self;
			
			public Enumerator(MenuBrain self)
			{
				this.self = self;
			}
			
			public override bool MoveNext()
			{
				switch (_state)
				{
					case 1:
						return false;
					case 2:
						self.fadeMiddleLegend = true;
						return Yield(3, new WaitForSeconds(0.3f));
					case 3:
						self.showLegendSelect = false;
						// The story and challenge branches set DB.soloLegend and save the slot
						// both in DB and in PlayerPrefs, under StoryLegend or ChallengeLegend.
						// Legend mode saves neither. If no mode flag is set, only showLegendSelect
						// and lockInput change.
						if (self.storyMode)
						{
							// Legend select is collapsed to zero scale and moved to z -15. The
							// mission map root comes forward at z 0 further down.
							self.legendSelectMenuScaleRoot.localScale = new Vector3(0, 0, 0);
							self.legendSelectMenuScaleRoot.localPosition = new Vector3(self.legendSelectMenuScaleRoot.localPosition.x, self.legendSelectMenuScaleRoot.localPosition.y, -15);
							self.DB.soloLegend = self.validLegendList[self.selectedLegendSlot];
							self.DB.lastStoryLegendSelected = self.selectedLegendSlot;
							PlayerPrefs.SetInt("StoryLegend", self.DB.lastStoryLegendSelected);
							PlayerPrefs.Save();
							self.showMissionSelect = true;
							self.selectMissionText.localPosition = new Vector3(self.selectMissionText.localPosition.x, 2.96f, self.selectMissionText.localPosition.z);
							self.mapDescriptionWindow.localPosition = new Vector3(0, self.mapDescriptionWindow.localPosition.y, self.mapDescriptionWindow.localPosition.z);
							self.mapSelectMenuScaleRoot.localPosition = new Vector3(self.mapSelectMenuScaleRoot.localPosition.x, self.mapSelectMenuScaleRoot.localPosition.y, 0);
							self.buildStoryModeMap((int) self.validLegendList[self.selectedLegendSlot]);
						}
						else if (self.challengeMode)
						{
							self.legendSelectMenuScaleRoot.localScale = new Vector3(0, 0, 0);
							self.legendSelectMenuScaleRoot.localPosition = new Vector3(self.legendSelectMenuScaleRoot.localPosition.x, self.legendSelectMenuScaleRoot.localPosition.y, -15);
							self.DB.soloLegend = self.validLegendList[self.selectedLegendSlot];
							self.DB.lastChallengeLegendSelected = self.selectedLegendSlot;
							PlayerPrefs.SetInt("ChallengeLegend", self.DB.lastChallengeLegendSelected);
							PlayerPrefs.Save();
							self.showMissionSelect = true;
							self.selectMissionText.localPosition = new Vector3(self.selectMissionText.localPosition.x, 2.96f, self.selectMissionText.localPosition.z);
							// Only challenge mode moves the description window to x 50. Story and
							// legend modes use x 0.
							self.mapDescriptionWindow.localPosition = new Vector3(50, self.mapDescriptionWindow.localPosition.y, self.mapDescriptionWindow.localPosition.z);
							self.mapSelectMenuScaleRoot.localPosition = new Vector3(self.mapSelectMenuScaleRoot.localPosition.x, self.mapSelectMenuScaleRoot.localPosition.y, 0);
							self.buildStoryModeMap((int) self.validLegendList[self.selectedLegendSlot]);
						}
						else if (self.legendMode)
						{
							self.mapDescriptionWindow.localPosition = new Vector3(0, self.mapDescriptionWindow.localPosition.y, self.mapDescriptionWindow.localPosition.z);
							self.legendSelectMenuScaleRoot.localScale = new Vector3(0, 0, 0);
							self.legendSelectMenuScaleRoot.localPosition = new Vector3(self.legendSelectMenuScaleRoot.localPosition.x, self.legendSelectMenuScaleRoot.localPosition.y, -15);
							// In legend mode selectMissionText goes to y 10. Story and challenge
							// modes use y 2.96.
							self.selectMissionText.localPosition = new Vector3(self.selectMissionText.localPosition.x, 10f, self.selectMissionText.localPosition.z);
							self.showMissionSelect = true;
							self.mapSelectMenuScaleRoot.localPosition = new Vector3(self.mapSelectMenuScaleRoot.localPosition.x, self.mapSelectMenuScaleRoot.localPosition.y, 0);
							self.buildStoryModeMap((int) self.validLegendList[self.selectedLegendSlot]);
							// The boost button is offered only for a legend below DB.maxLevel. It
							// is moved to y 2.91, IAPbuttonState becomes 1, and the button object
							// is renamed to that legend's productID.
							if (self.DB.legends[(int) self.validLegendList[self.selectedLegendSlot]].level < self.DB.maxLevel)
							{
								self.IAPbuttonState = 1;
								self.boostButton.localPosition = new Vector3(self.boostButton.localPosition.x, 2.91f, self.boostButton.localPosition.z);
								self.boostButton.name = self.DB.legends[(int) self.validLegendList[self.selectedLegendSlot]].productID;
							}
						}
						self.lockInput = false;
						YieldDefault(1);
						return false;
					default:
						// The boost button is reset to y -50 and state 0 on every confirm. This
						// way a button shown for an earlier legend is not left visible when the
						// current one is already at max level.
						self.boostButton.localPosition = new Vector3(self.boostButton.localPosition.x, -50, self.boostButton.localPosition.z);
						self.IAPbuttonState = 0;
						self.lockInput = true;
						self.soundPool.Play(2);
						self.legendSelected = true;
						self.legendSelectPortraitRenderers[2].material.color = new Color(1, 1, 1, 1);
						return Yield(2, new WaitForSeconds(0.3f));
				}
			}
		}
	}
	
	[Serializable]
	internal sealed partial class GoBackToLegendSelectGenerator : GenericGenerator<WaitForSeconds>
	{
		internal MenuBrain self;
		
		public GoBackToLegendSelectGenerator(MenuBrain self)
		{
			this.self = self;
		}
		
		public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new Enumerator(self);
		}
		
		[Serializable]
		internal sealed partial class Enumerator : GenericGeneratorEnumerator<WaitForSeconds>
		{
			internal int firstValue;
			
			internal Vector3 firstPosition;
			
			internal int secondValue;
			
			internal Vector3 secondPosition;
			
			internal int thirdValue;
			
			internal Vector3 thirdPosition;
			
			internal MenuBrain self;
			
			public Enumerator(MenuBrain self)
			{
				this.self = self;
			}
			
			// Its steps are lost and nothing creates this generator (cancelToLegendSelect does the
			// work), so it ends at once.
			public override bool MoveNext()
			{
				return false;
			}
		}
	}
}
