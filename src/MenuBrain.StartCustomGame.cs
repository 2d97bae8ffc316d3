/*
 * Runs the custom-game start button as a stepped coroutine. It first counts which teams the active
 * players belong to and rejects the game when they all share one team. A valid game copies the
 * map, victory condition and each slot's legend, status, team, powers and handicap into DB. It
 * then starts the wipe, input lock and music fade, waits one second and loads the "main" scene. An
 * invalid game sets the warning timer and plays a sound instead.
 */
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
    internal sealed class StartCustomGameGenerator : GenericGenerator<WaitForSeconds>
    {
        internal MenuBrain self;

        public StartCustomGameGenerator(MenuBrain self)
        {
            this.self = self;
        }

        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new Enumerator(self);
        }

        internal sealed class Enumerator : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
        {
            /// <summary>
            /// Cleared only when exactly one team has players; zero counted teams still pass.
            /// </summary>
            internal bool validGame;

            /// <summary>
            /// Shared by every loop below.
            /// </summary>
            internal int i;

            internal int teamCount;

            internal MenuBrain self;

            public Enumerator(MenuBrain self)
            {
                this.self = self;
            }

            /// <summary>
            /// State 2 resumes after the one-second wait, state 1 ends, and any other state runs
            /// the check.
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

				validGame = true;
				// Flags are reset first so teams from an earlier press are not counted.
				for (i = 0; i < self.countedTeams.Length; i++)
				{
					self.countedTeams[i] = false;
				}
				// Only the first customPlayerCount slots count, and team numbers start at 1, so
				// teams 1, 1, 2 mark indices 0 and 1, giving a teamCount of 2.
				for (i = 0; i < 4; i++)
				{
					if (i < self.customPlayerCount)
					{
						self.countedTeams[self.customGameLegends[i].team - 1] = true;
					}
				}
				teamCount = 0;
				for (i = 0; i < self.countedTeams.Length; i++)
				{
					if (self.countedTeams[i])
					{
						teamCount++;
					}
				}
				if (teamCount == 1)
				{
					validGame = false;
				}

				if (validGame)
				{
					self.soundPool.Play(4);
					self.startCustomGameButton.press();
					// Player counts other than 2, 3 or 4 leave levelToLoad unchanged.
					if (self.customPlayerCount == 2)
					{
						self.DB.levelToLoad = self.twoPlayerMaps[self.selectedMap];
					}
					else if (self.customPlayerCount == 3)
					{
						self.DB.levelToLoad = self.threePlayerMaps[self.selectedMap];
					}
					else if (self.customPlayerCount == 4)
					{
						self.DB.levelToLoad = self.fourPlayerMaps[self.selectedMap];
					}
					self.DB.activeStoryChapter = -1;
					self.DB.activeChallengeChapter = -1;
					self.DB.victoryCondition = VictoryCondition.lastTeamStanding;
					// All four slots are copied, and unused slots get PlayerStatus.empty while
					// keeping their other settings.
					for (i = 0; i < 4; i++)
					{
						self.DB.activeLegends[i] = self.customGameLegends[i].myLegend;
						if (i < self.customPlayerCount)
						{
							self.DB.activePlayers[i] = self.customGameLegends[i].playerStatus;
						}
						else
						{
							self.DB.activePlayers[i] = PlayerStatus.empty;
						}
						self.DB.activeTeams[i] = self.customGameLegends[i].team;
						self.DB.legendPowers[i] = self.customGameLegends[i].legendPowers;
						self.DB.handicap[i] = self.customGameLegends[i].handicap;
					}
					self.wipe = true;
					self.lockInput = true;
					self.fadeMusic = true;
					// State 2 makes the next MoveNext load the scene.
					return Yield(2, new WaitForSeconds(1f));
				}

				// The invalid path ends without loading anything.
				self.invalidGameWarning = 1f;
				self.soundPool.Play(5);
				YieldDefault(1);
				return false;
            }
        }
    }
}
