using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Setup;

// The AI faction's whole turn in play/'s default custom battle (map 4 of data/game.json, "Twin
// Towns": the human is faction 1; the AI, faction 2, has its legend on (8,11), a gunslinger on (9,11)
// and a saloon on (9,12)), from the human's end of turn to the human's next turn.
public class AITurnTests
{
	[Fact]
	public void TheAIMovesItsUnitsBuysAUnitAndHandsTheTurnBack()
	{
		Boot();
		Do("tap Title", "tap Custom", "tap ContinueButton", "tap StartBattle", "wait 5", "tap EndTurn", "tap EndTurn", "wait 2");
		MotherBrain brain = GameObject.Find("MOTHERBRAIN").GetComponent<MotherBrain>();
		Unit legend = brain.grid.row[8].column[11].unit, gunslinger = brain.grid.row[9].column[11].unit;
		Assert.Equal(2, brain.activeFaction);
		// The FF icon (the corner menu button) speeds the AI turn up.
		Play.Command("tap Menu");
		Assert.Equal(2.5f, Time.timeScale);
		for (int i = 0; i < 30 * 60 && brain.activeFaction == 2 && Engine.errors.Count == 0; i++)
			Engine.Frame();

		Assert.Empty(Engine.errors);
		Assert.Equal(1, brain.activeFaction);
		Assert.Equal(1f, Time.timeScale);
		// Both its units walked toward the enemy, its legend (last in AIPriority order) too.
		Assert.NotEqual((8, 11), (legend.myTile.r, legend.myTile.c));
		Assert.NotEqual((9, 11), (gunslinger.myTile.r, gunslinger.myTile.c));
		// Its 100 of income bought a gunslinger, at 100 on its price list, beside the saloon.
		Unit bought = brain.masterUnitArray.Single(u => u && u.faction == 2 && u != legend && u != gunslinger);
		Assert.Equal(UnitType.gunslinger, bought.unitType);
		Assert.Equal(1, Math.Abs(bought.myTile.r - 9) + Math.Abs(bought.myTile.c - 12));
		Assert.Equal(0, brain.money[1]);
	}
}
