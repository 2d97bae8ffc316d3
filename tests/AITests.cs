using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Setup;

// An AI faction's turn, played by MotherBrain's own Update in the battle scene of play/.
public class AITests
{
	[Fact]
	public void AnAIFactionAttacksCapturesWalksAndEndsItsTurn()
	{
		Boot();
		Database DB = GameObject.Find("DATABASE").GetComponent<Database>();
		// Desert, columns 0-12 and rows 0-6. Faction 1 (AI): a rifleman (range 2-3) at (0,0) two
		// tiles from a gunslinger of faction 2 at (0,2); a gunslinger at (6,2) beside a neutral
		// settlement at 20 on (6,3); a gunslinger at (6,12), seven steps from a gunslinger of
		// faction 2 at (0,11) and out of reach of everything.
		string terrain = string.Concat(Enumerable.Repeat("00", 11 * 14));
		DB.maps[0].terrain = terrain + "*0|0|12|6**6|3|1|0|20*0|0|1|1|100|0|0|2|0|2|100|0|6|2|0|1|100|0|6|12|0|1|100|0|0|11|0|2|100|0*1***";
		DB.maps[0].firstCinematic = -1;
		DB.maps[0].cinematics = new CinematicTrigger[0];
		DB.levelToLoad = 0;
		DB.activePlayers = new PlayerStatus[] { PlayerStatus.AI, PlayerStatus.player, PlayerStatus.empty, PlayerStatus.empty };
		DB.activeTeams = new int[] { 1, 2, 3, 4 };
		DB.activeLegends = new LegendEnum[] { LegendEnum.empty, LegendEnum.empty, LegendEnum.empty, LegendEnum.empty };
		SceneManager.LoadScene("main");
		Engine.Frame();
		MotherBrain brain = GameObject.Find("MOTHERBRAIN").GetComponent<MotherBrain>();
		Tile[][] board = brain.grid.row.Select(r => r.column).ToArray();
		Unit target = board[0][2].unit, walker = board[6][12].unit;

		for (int i = 0; i < 30 * 60 && brain.activeFaction == 1 && Engine.errors.Count == 0; i++)
			Engine.Frame();

		Assert.Empty(Engine.errors);
		Assert.Equal(2, brain.activeFaction);
		Assert.True(target.health < 100);
		Assert.Equal(UnitType.rifleman, board[0][0].unit.unitType);
		Assert.Equal(1, board[6][3].building.faction);
		Assert.Equal(100, board[6][3].building.health);
		Assert.Same(board[6][2], board[6][2].unit.myTile);
		// The walker went its four steps toward the closest enemy.
		Assert.Equal(3, Math.Abs(walker.myTile.r - 0) + Math.Abs(walker.myTile.c - 11));
		Assert.Same(walker, walker.myTile.unit);
		Assert.Null(board[6][12].unit);
	}
}
