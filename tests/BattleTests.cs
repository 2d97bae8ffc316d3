using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Setup;

// The battle as the program runs it: a custom game started from the menu, then taps on the board.
// The board (the first two-player map's, replaced): desert 14 x 11, cover on (2,3) and (4,3),
// cliffs on (3,4), a road on (8,2) onto a bridge on (8,3) over water (7,3)-(9,3), rubble on (8,4),
// a saloon of faction 2 at 30 on (6,7); each test places its own units. Both legends' perks are
// off, so the numbers are the units' own: gunslingers deal 30-40, move 4, cover defends 0.8.
public class BattleTests
{
	static Tile[][] board;

	static MotherBrain Battle(params string[] units)
	{
		Boot();
		string[] t = Enumerable.Repeat("00", 11 * 14).ToArray();
		t[2 * 14 + 3] = t[4 * 14 + 3] = "50";
		t[3 * 14 + 4] = "10";
		t[7 * 14 + 3] = t[9 * 14 + 3] = "20";
		t[8 * 14 + 2] = "30";
		t[8 * 14 + 3] = "22";
		t[8 * 14 + 4] = "40";
		Do("tap Title", "tap Custom");
		Database DB = GameObject.Find("DATABASE").GetComponent<Database>();
		int map = GameObject.Find("MENUBRAIN").GetComponent<MenuBrain>().twoPlayerMaps[0];
		DB.maps[map].terrain = string.Concat(t) + "*-0.5|-0.5|13.5|10.5**6|7|0|2|30*" + string.Join("|", units.Select(u => u + "|0")) + "*1***";
		Do("tap ContinueButton", "tap LegendSlot1", "tap RightArrow_3", "tap BackToMap", "tap LegendSlot2", "tap RightArrow_3", "tap BackToMap", "tap StartBattle", "wait 5");
		MotherBrain brain = GameObject.Find("MOTHERBRAIN").GetComponent<MotherBrain>();
		board = brain.grid.row.Select(r => r.column).ToArray();
		return brain;
	}

	[Fact]
	public void TheBoardIsDrawnAsTheMapSays()
	{
		// Ghost Town (map 7 of the data): a night map whose road runs from edge to edge over a bridge.
		Boot();
		GameObject.Find("DATABASE").GetComponent<Database>().levelToLoad = 7;
		SceneManager.LoadScene("main");
		string screen = Do("wait 1");
		Tile[][] tiles = GameObject.Find("MOTHERBRAIN").GetComponent<MotherBrain>().grid.row.Select(r => r.column).ToArray();

		Assert.Contains(" 5: road | road | road | road | road | road | water | road | road settlement0 | road | road | road | road | road\n", screen);
		Assert.Contains(" 0: desert saloon1 | desert | desert rifleman1 | desert |", screen);
		Assert.Contains("desert gunslinger2 | desert graveyard2\n", screen);
		Assert.Contains("round 1 faction 1 night", screen);
		Assert.StartsWith("Road_Horizontal", tiles[5][0].myArt.name);
		Assert.StartsWith("Road_Horizontal", tiles[5][5].myArt.name);
		Assert.StartsWith("Bridge_EW", tiles[5][6].myArt.name);
		Assert.StartsWith("Bridge_EW", tiles[5][6].myArtNight.name);
		Assert.StartsWith("Cliff_Corner_SW", tiles[2][3].myArt.name);
	}

	[Fact]
	public void AUnitShowsItsReachWalksUndoesAndWaits()
	{
		// Faction 1: a gunslinger on (3,3), allies on (2,2) and (6,6); faction 2 on (2,3).
		Battle("3|3|0|1|100", "2|2|0|1|100", "6|6|0|1|100", "2|3|0|2|100");
		Unit mover = board[3][3].unit;

		Do("tap 3 3");
		Assert.True(board[4][3].validMoveTarget);
		Assert.Equal(2, board[4][3].moveCost);
		Assert.False(board[3][4].validMoveTarget);
		Assert.False(board[2][3].validMoveTarget);
		// The ally's tile is passed, not stopped on; behind the enemy and the cliffs is out of reach.
		Assert.False(board[2][2].validMoveTarget);
		Assert.True(board[1][2].validMoveTarget);
		Assert.Equal(3, board[1][2].moveCost);
		Assert.False(board[2][4].validMoveTarget);

		Do("tap 3 1");
		Assert.Same(mover, board[3][1].unit);
		Do("tap 6 0");
		Assert.Same(mover, board[3][3].unit);
		Assert.Null(board[3][1].unit);
		Assert.False(mover.turnDone);

		Do("tap 3 3", "tap 3 1", "tap 3 1");
		Assert.Same(mover, board[3][1].unit);
		Assert.True(mover.turnDone);
		string screen = Do("tap next");
		Assert.Contains("unitCountText: 2", screen);
		Tile origin = board.SelectMany(r => r).Single(t => t && t.moveCost == 0);
		Assert.Equal(1, origin.unit.faction);
		Assert.False(origin.unit.turnDone);
	}

	[Fact]
	public void AnAttackIsCounteredAndAKillFreesTheTileAndDefeatsTheFaction()
	{
		// Faction 1: gunslingers on (2,2) and (3,3); faction 2: only a gunslinger at 40 on cover (2,3).
		MotherBrain brain = Battle("2|2|0|1|100", "3|3|0|1|100", "2|3|0|2|40");
		Unit first = board[2][2].unit, enemy = board[2][3].unit;

		Do("tap 2 2");
		Assert.Contains("damagePreviewText0: 24-32\n", Do("tap 2 3"));
		Do("tap 2 3", "wait 2");
		Assert.InRange(enemy.health, 8, 16);
		// The counter at 8-16 health: 2-4 to 3-6 (at least 5 at most).
		Assert.InRange(first.health, 94, 98);
		Assert.True(first.turnDone);

		Do("tap 3 3", "tap 2 3", "tap 2 3", "wait 2");
		Assert.False(enemy);
		Assert.Null(board[2][3].unit);
		Assert.Equal(1, brain.killsByPlayer);
		Assert.Equal(PlayerStatus.defeated, brain.players[1]);
	}

	[Fact]
	public void ACaptureTakesItsShareAndTurnsTheBuildingAtZero()
	{
		// Faction 1: gunslingers on (6,6) and (5,7), beside faction 2's saloon at 30 on (6,7).
		Battle("6|6|0|1|100", "5|7|0|1|100", "9|12|0|2|100");
		Building saloon = board[6][7].building;

		Do("tap 6 6");
		Assert.Contains("damagePreviewText0: 25%\n", Do("tap 6 7"));
		Do("tap 6 7", "wait 2");
		Assert.Equal(5, saloon.health);
		Assert.Equal(2, saloon.faction);

		Do("tap 5 7", "tap 6 7", "tap 6 7", "wait 2");
		Assert.Equal(1, saloon.faction);
		Assert.Equal(100, saloon.health);
	}

	[Fact]
	public void ACaptureTapWithNoFreeTileBesideTheBuildingDropsTheSelection()
	{
		// Faction 1: gunslingers on the four tiles beside faction 2's saloon on (6,7), a rifleman on (4,7).
		MotherBrain brain = Battle("5|7|0|1|100", "7|7|0|1|100", "6|6|0|1|100", "6|8|0|1|100", "4|7|1|1|100", "9|12|0|2|100");
		Unit other = board[6][6].unit;

		Do("tap 4 7", "tap 6 7", "wait 1");
		Do("tap 6 6", "tap 6 4", "tap 6 4", "wait 2", "tap Menu", "tap EndTurn", "wait 1");
		Assert.Same(other, board[6][4].unit);
		Assert.Equal(2, brain.activeFaction);
	}

	[Fact]
	public void MoveCostsFollowTheTerrainAndABridgeCostsAsRoad()
	{
		// An enemy gunslinger on (8,1), west of the road, the bridge and the rubble; its tap shows its reach only.
		Battle("3|3|0|1|100", "8|1|0|2|100");
		Unit enemy = board[8][1].unit;

		Do("tap 8 1");
		Assert.Equal(new[] { 0, 1, 2, 4 }, new[] { board[8][1].moveCost, board[8][2].moveCost, board[8][3].moveCost, board[8][4].moveCost });
		Assert.Equal(-1, board[7][3].moveCost);
		Assert.Equal(-1, board[9][3].moveCost);
		Do("tap 8 2");
		Assert.Same(enemy, board[8][1].unit);
	}

	[Fact]
	public void DamageFollowsTerrainDefenceHealthAndTheDaysModifier()
	{
		// A gunslinger of faction 1 on (5,5) with one of a night perk's 1.5; faction 2 on cover
		// (2,3), rubble (8,4) and desert (6,5) with an ally on (6,6).
		MotherBrain brain = Battle("5|5|0|1|100", "2|3|0|2|100", "8|4|0|2|100", "6|5|0|2|100", "6|6|0|2|100");
		Unit shooter = board[5][5].unit;
		shooter.nightDamageMod = 1.5f;
		Func<int, int, string> range = (r, c) =>
		{
			shooter.calculateDamage(board[r][c].unit, false);
			return shooter.minPotential + "-" + shooter.maxPotential;
		};

		Assert.Equal("24-32", range(2, 3));
		Assert.Equal("27-36", range(8, 4));
		Assert.Equal("30-40", range(6, 5));
		brain.day = false;
		Assert.Equal("45-60", range(6, 5));
		Assert.Equal("36-48", range(2, 3));
		shooter.health = 50;
		Assert.Equal("22-30", range(6, 5));
		// A shield guards its own side: the shooter's does not, the victim's ally's does.
		shooter.neighborShielding = 0.5f;
		Assert.Equal("22-30", range(6, 5));
		board[6][6].unit.neighborShielding = 0.5f;
		Assert.Equal("11-15", range(6, 5));

		// A legend's monster armor perk cuts what a monster deals.
		Unit monster = board[6][5].unit;
		monster.isMonster = true;
		monster.calculateDamage(shooter, false);
		Assert.Equal(40, monster.maxPotential);
		brain.legendPowers[0] = LegendPowerSetting.normal;
		brain.DB.legends[0].perkList = new[] { new Perk { effects = new[] { new PerkEffect { effectAllUnits = true, buffType = BuffType.monsterArmor, power = 0.5f } } } };
		shooter.applyPerks(0, true);
		monster.calculateDamage(shooter, false);
		Assert.Equal(20, monster.maxPotential);
	}

	[Fact]
	public void AnImmuneAttackerIsNotCountered()
	{
		// Gunslingers of faction 1 on (2,2) and (5,5) beside a ghoul (2,3) and a slayer (5,6) of faction 2.
		Battle("2|2|0|1|100", "5|5|0|1|100", "2|3|9|2|100", "5|6|17|2|100");
		Unit ghoulHunter = board[2][2].unit, slayerHunter = board[5][5].unit, ghoul = board[2][3].unit, slayer = board[5][6].unit;
		ghoulHunter.immuneToUndeadCounters = true;
		slayerHunter.immuneToSlayerCounters = true;

		Do("tap 2 2", "tap 2 3", "tap 2 3", "wait 2", "tap 5 5", "tap 5 6", "tap 5 6", "wait 2");
		Assert.InRange(ghoul.health, 68, 76);
		Assert.InRange(slayer.health, 60, 70);
		Assert.Equal(100, ghoulHunter.health);
		Assert.Equal(100, slayerHunter.health);
	}
}
