using System;
using InControl;
using Rewired;
using SmoothMoves;
using UnityEngine;
using UnityEngine.SceneManagement;
using Boo.Lang;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public partial class MenuBrain : MonoBehaviour
{
    internal sealed partial class StartCustomGameGenerator : GenericGenerator<WaitForSeconds>
    {
        internal MenuBrain self;

        public StartCustomGameGenerator(MenuBrain self)
        {
            this.self = self;
        }

        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new bc(self);
        }

        internal sealed partial class bc : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
        {
            // jb: the game is valid, jc: loop index, jd: teams counted, je: the menu.
            internal bool jb;

            internal int jc;

            internal int jd;

            internal MenuBrain je;

            public bc(MenuBrain self)
            {
                this.je = self;
            }

            /// <summary>
            /// State 2 resumes after the one-second wait and loads the match scene; state 1 means
            /// the routine has finished.
            /// </summary>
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
				}

				jb = true;
				// Clear every team flag first so teams from an earlier check are not counted
				// again.
				for (jc = 0; jc < je.countedTeams.Length; jc++)
				{
					je.countedTeams[jc] = false;
				}
				for (jc = 0; jc < 4; jc++)
				{
					if (jc < je.customPlayerCount)
					{
						// Team numbers start at 1, so team 1 maps to index 0; only filled slots
						// are counted.
						je.countedTeams[je.customGameLegends[jc].team - 1] = true;
					}
				}
				jd = 0;
				for (jc = 0; jc < je.countedTeams.Length; jc++)
				{
					if (je.countedTeams[jc])
					{
						jd++;
					}
				}
				// A game with everyone on one team is invalid; zero counted teams still passes
				// this check.
				if (jd == 1)
				{
					jb = false;
				}

				if (jb)
				{
					je.soundPool.Play(4);
					je.startCustomGameButton.press();
					// The map list is chosen by player count, and selectedMap must be in range for
					// that list.
					if (je.customPlayerCount == 2)
					{
						je.DB.levelToLoad = je.twoPlayerMaps[je.selectedMap];
					}
					else if (je.customPlayerCount == 3)
					{
						je.DB.levelToLoad = je.threePlayerMaps[je.selectedMap];
					}
					else if (je.customPlayerCount == 4)
					{
						je.DB.levelToLoad = je.fourPlayerMaps[je.selectedMap];
					}
					je.DB.activeStoryChapter = -1;
					je.DB.activeChallengeChapter = -1;
					je.DB.victoryCondition = VictoryCondition.lastTeamStanding;
					for (jc = 0; jc < 4; jc++)
					{
						je.DB.activeLegends[jc] = je.customGameLegends[jc].myLegend;
						// Slots beyond the player count are marked empty, but their legend, team
						// and settings are still copied.
						if (jc < je.customPlayerCount)
						{
							je.DB.activePlayers[jc] = je.customGameLegends[jc].playerStatus;
						}
						else
						{
							je.DB.activePlayers[jc] = PlayerStatus.empty;
						}
						je.DB.activeTeams[jc] = je.customGameLegends[jc].team;
						je.DB.legendPowers[jc] = je.customGameLegends[jc].legendPowers;
						je.DB.handicap[jc] = je.customGameLegends[jc].handicap;
					}
					je.wipe = true;
					je.lockInput = true;
					je.fadeMusic = true;
					// The fade and input lock get one second to play before the scene loads.
					return Yield(2, new WaitForSeconds(1f));
				}

				// On failure the warning is shown and the routine ends without a scene load.
				je.invalidGameWarning = 1f;
				je.soundPool.Play(5);
				YieldDefault(1);
				return false;
            }
        }
    }
}
