using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Setup;

// Heal, snake oil, buying units and the end of a round, played through play/'s scenes on map 8 of
// data/game.json ("Doc's Camp", a custom game for two human players): faction 1 holds a saloon on
// (1,1) and a graveyard on (5,5), with a doctor on (3,3) beside a gunslinger at 40 on (3,4), a
// snake-oil seller on (2,6) beside a rifleman on (2,7), a werewolf on (0,3), its legend on (0,0) oiled
// for one turn and a gunslinger at 50 on (5,4); faction 2 has a gunslinger at 50 on (5,6), beside
// faction 1's graveyard. Doctors are not allowed to faction 1 on this map.
public class TurnTests
{
	static MotherBrain Battle(params string[] setup)
	{
		Boot();
		Do("tap Title", "tap Custom", "tap RightArrow_Map", "tap ContinueButton", "tap LegendSlot2", "tap RightArrow_1");
		Do(setup);
		Do("tap BackToMap", "tap StartBattle", "wait 5");
		return GameObject.Find("MOTHERBRAIN").GetComponent<MotherBrain>();
	}

	static Unit At(MotherBrain brain, int row, int col)
	{
		return brain.grid.row[row].column[col].unit;
	}

	[Fact]
	public void DoctorHealsAHurtAllyByARollInTheShownRange()
	{
		MotherBrain brain = Battle();
		Unit doctor = At(brain, 3, 3), hurt = At(brain, 3, 4);
		string screen = Do("tap 3 3", "tap 3 4");
		Assert.Contains("damagePreviewText0: " + doctor.minPotential + "-" + doctor.maxPotential, screen);
		Do("tap 3 4", "wait 1");
		int healed = int.Parse(brain.healingNumbersText[0].text);
		Assert.InRange(healed, doctor.minPotential, doctor.maxPotential);
		Assert.Equal(Math.Min(100, 40 + healed), hurt.health);
		Assert.True(doctor.turnDone);
	}

	[Fact]
	public void SnakeOilGivesTurnsPowerAndTheOiledMoveBonus()
	{
		MotherBrain brain = Battle();
		Unit oiler = At(brain, 2, 6), rifleman = At(brain, 2, 7);
		// As a legend's perk gives it.
		rifleman.bonusMovementWhileOiled = 1;
		int move = rifleman.movementRange;
		Do("tap 2 6", "tap 2 7", "tap 2 7", "wait 1");
		Assert.Equal(oiler.snakeOilBaseTurns, rifleman.snakeOilTurns);
		Assert.Equal(oiler.snakeOilBasePower, rifleman.snakeOilPower);
		Assert.Equal(move + 1, rifleman.movementRange);
		Assert.True(oiler.turnDone);
	}

	[Fact]
	public void BuyingAUnitPaysItsPriceAndPutsItBesideTheSaloonDone()
	{
		MotherBrain brain = Battle();
		Do("tap 1 1", "tap slot0", "tap slot0", "tap 1 2", "wait 1");
		Assert.Equal(200 - 100, brain.money[0]);
		Unit bought = At(brain, 1, 2);
		Assert.Equal(UnitType.gunslinger, bought.unitType);
		Assert.Equal(1, bought.faction);
		Assert.True(bought.turnDone);
	}

	[Fact]
	public void EachShopOffersTheUnitsThatBuildThereAndTheSaloonTheFallenLegend()
	{
		MotherBrain brain = Battle();
		IEnumerable<UnitType> Listed() => brain.unitPurchaseSlots.Where(s => s.myUnit).Select(s => s.myUnit.unitType);
		Do("tap 5 5");
		Assert.Equal(new[] { UnitType.ghoul, UnitType.ghoulpack, UnitType.warlock, UnitType.vampire, UnitType.werewolf }, Listed());
		// The saloon builds doctors too, but this map does not allow them to faction 1; its legend stands.
		UnitType[] saloon = { UnitType.gunslinger, UnitType.rifleman, UnitType.snakeoil, UnitType.posse, UnitType.cavalry,
			UnitType.bountyhunter, UnitType.slayer, UnitType.engineer };
		Do("tap CancelShop", "wait 1", "tap 1 1");
		Assert.Equal(saloon, Listed());
		brain.StartCoroutine(At(brain, 0, 0).die(null));
		Do("tap CancelShop", "wait 1", "tap 1 1");
		Assert.Equal(saloon.Append(UnitType.mcgraw), Listed());
	}

	[Fact]
	public void EndingBothTurnsStartsANightRoundForFactionOne()
	{
		// Player 2 with handicap 2.
		MotherBrain brain = Battle("tap RightArrow_4", "tap RightArrow_4");
		Unit wolf = At(brain, 0, 3), legend = At(brain, 0, 0), own = At(brain, 5, 4), enemy = At(brain, 5, 6);
		Assert.False(wolf.canAttack);
		Do("tap Menu", "tap EndTurn", "wait 6");
		Assert.Equal(2, brain.activeFaction);
		// Faction 2's saloon and its handicap of 2 by day.
		Assert.Equal((1 + 2) * 100, brain.money[1]);
		Do("tap Menu", "tap EndTurn", "wait 6");
		Assert.Equal(2, brain.currentRound);
		Assert.Equal(1, brain.activeFaction);
		Assert.False(brain.day);
		Assert.True(wolf.canAttack);
		// The saloon and the graveyard: the turn starts before the crossfade to night is over, so
		// at the day rate.
		Assert.Equal(200 + 2 * 100, brain.money[0]);
		Assert.Equal(0, legend.snakeOilTurns);
		Assert.Equal(100, own.health);
		Assert.Equal(50, enemy.health);
		string[] saved = PlayerPrefs.GetString("SuspendCustom").Split('*');
		Assert.Equal("2", saved[10].Split('|')[1]);
	}

	[Fact]
	public void PriceIsTheBasePriceTimesTheFactionPriceList()
	{
		MotherBrain brain = Battle();
		brain.priceLists[0].priceMod[(int)UnitType.rifleman] = 0.85f;
		Do("tap 1 1", "tap slot1");
		// 150 x 0.85, truncated.
		Assert.Equal(127, brain.truePrice);
		Assert.Equal(" $127", brain.unitBuyNameText[2].text);
	}

	[Fact]
	public void BuyingWithTooLittleMoneyIsRefusedAndATapElsewhereCancels()
	{
		MotherBrain brain = Battle();
		brain.money[0] = 50;
		Do("tap 1 1", "tap slot0", "tap slot0");
		Assert.Equal(50, brain.money[0]);
		Assert.False(brain.finalizingPurchase);
		Assert.Equal(UnitType.gunslinger, brain.consideringPurchase.unitType);
		Do("tap 6 9");
		Assert.Null(brain.consideringPurchase);
		Assert.True(brain.showUnitPurchaseWindow);
		Do("tap 6 9");
		Assert.False(brain.showUnitPurchaseWindow);
		Assert.Null(At(brain, 1, 2));
	}
}
