using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Setup;

// The battle's cinematics and its endings as the program runs them: started from the menu, then
// taps on the board and the corner menu.
public class EndingTests
{
	static MotherBrain Brain()
	{
		return GameObject.Find("MOTHERBRAIN").GetComponent<MotherBrain>();
	}

	static string Scene()
	{
		return SceneManager.GetActiveScene().name;
	}

	// The story mission's node tapped twice, then taps through its story cinematic into the battle.
	static MotherBrain Story(int mission)
	{
		Do("tap Title", "tap StoryMode", "tap Select");
		for (int i = 0; i < 8 && Scene() != "main"; i++) Do("tap MapNode " + mission);
		Do("wait 3");
		return Brain();
	}

	static MotherBrain Custom()
	{
		Do("tap Title", "tap Custom", "tap ContinueButton", "tap StartBattle", "wait 5");
		return Brain();
	}

	// The board, the money, the round and the active faction as the screen shows them.
	static string Board(string screen)
	{
		return string.Join("\n", screen.Split('\n').Where(l => l.StartsWith("money") || l.StartsWith("round") || l.Length > 3 && l[2] == ':'));
	}

	[Fact]
	public void FirstAndRoundCinematicsPlayTheirSteps()
	{
		Boot();
		Database DB = Find<Database>("DATABASE");
		// Mission 2 (map 0) opens once mission 1 has a score.
		DB.legends[0].storyMissions[0].score = 1;
		MotherBrain brain = Story(2);
		Assert.Equal(0, DB.levelToLoad);
		Assert.True(brain.cinematicMode);
		Assert.Equal(1, brain.activeCinematic);
		Assert.Contains("dialog/myText: There they are. Take the settlement in the middle.", Play.Show());
		Assert.Equal(CharacterPortraitEnum.Johnny, brain.portraitSlots[0].activePortrait);
		// A tap: the camera goes to the settlement, which flashes; the dialogue closes.
		Do("tap 0 0", "wait 1");
		Tile settlement = brain.grid.row[5].column[7];
		Assert.Equal(settlement.myTransform.position, brain.tileSelectEffect.myTransform.position);
		Assert.False(brain.cinematicMode);
		Assert.False(brain.showDescriptionWindow);
		Assert.Equal(CharacterPortraitEnum.empty, brain.portraitSlots[0].activePortrait);

		// Round 2, faction 1: its cinematic; after the tap it walks the legend to (3,2).
		Unit legend = brain.grid.row[2].column[2].unit;
		Do("wait 3", "tap Menu", "tap EndTurn", "wait 30");
		Assert.Equal(2, brain.currentRound);
		Assert.Equal(1, brain.activeFaction);
		Assert.Equal(2, brain.activeCinematic);
		Assert.Contains("dialog/myText: They are falling back. Keep pushing!", Play.Show());
		Do("tap 0 0");
		Assert.Same(legend, brain.grid.row[3].column[2].unit);
		Assert.Null(brain.grid.row[2].column[2].unit);
		Assert.False(brain.cinematicMode);
	}

	[Fact]
	public void TutorialVictoryShowsTheStarsAndAwardsXP()
	{
		string folder = Directory.CreateTempSubdirectory().FullName;
		Boot(folder);
		Database DB = Find<Database>("DATABASE");
		// One round allowed: a win in round 1 earns all three stars, so allow none to miss one.
		DB.maps[3].allowedTurns = 0;
		MotherBrain brain = Story(1);
		Assert.Contains("dialog/myText: Tap your gunslinger to select him.", Play.Show());
		Do("tap 0 0");
		// Input is held to the gunslinger's tile: the legend beside it does not answer.
		Assert.Equal(new Vector2(2, 4), brain.restrictInputToTile);
		Do("tap 2 2");
		Assert.False(brain.grid.row[3].column[2].validMoveTarget);
		// Each taught action fires the tutorial's next cinematic.
		Do("tap 2 4");
		Assert.Equal(5, brain.activeCinematic);
		Do("tap 0 0", "tap 2 5", "tap 2 6", "tap 2 6");
		Assert.Equal(6, brain.activeCinematic);
		// The outlaw falls: the victory cinematic, then the victory screen.
		Do("wait 3");
		Assert.Equal(3, brain.activeCinematic);
		Assert.Contains("dialog/myText: The town is ours.", Play.Show());
		Do("tap 0 0", "wait 2");
		Assert.Equal("Victory!", brain.victoryText[0].text);
		Assert.True(brain.stars[0].enabled && brain.stars[1].enabled);
		Assert.False(brain.stars[2].enabled);
		// One kill x 5 and 100 for the first clear: level 2 at 100, 5 left over.
		Do("wait 2");
		Assert.Equal("+105xp", brain.xpGainText[0].text);
		Do("wait 4");
		Assert.Equal("mainMenu", Scene());
		Legend johnny = DB.legends[0];
		Assert.Equal((2, 5, 2), (johnny.level, johnny.xp, johnny.storyMissions[0].score));
		// The progress is saved: the next start reads it back.
		Boot(folder);
		DB = Find<Database>("DATABASE");
		Assert.Equal((2, 5, 2), (DB.legends[0].level, DB.legends[0].xp, DB.legends[0].storyMissions[0].score));
	}

	[Fact]
	public void ChallengeTwoIsWonWhenAllThreeEnemiesAreDestroyed()
	{
		Boot();
		Database DB = Find<Database>("DATABASE");
		DB.legends[0].challengeMissions[0].score = 1;
		Do("tap Title", "tap Challenge", "tap Select", "tap MapNode 2", "tap MapNode 2", "wait 3");
		MotherBrain brain = Brain();
		Assert.Equal(VictoryCondition.defeatAll, DB.victoryCondition);
		Unit legend = brain.grid.row[1].column[1].unit;
		foreach (Unit enemy in brain.masterUnitArray.Where(u => u.faction != 1).ToArray()) legend.StartCoroutine(enemy.die(legend));
		Do("wait 3");
		Assert.Equal("Victory!", brain.victoryText[0].text);
	}

	[Fact]
	public void ACustomGameIsLostWhenTheHumansTeamFalls()
	{
		Boot();
		MotherBrain brain = Custom();
		Unit enemy = brain.masterUnitArray.First(u => u.faction == 2);
		foreach (Unit unit in brain.masterUnitArray.Where(u => u.faction == 1).ToArray()) enemy.StartCoroutine(unit.die(enemy));
		Do("wait 3");
		Assert.Equal("Defeat", brain.victoryText[0].text);
	}

	[Fact]
	public void SaveAndExitResumesTheBattleAsItWas()
	{
		Boot();
		Custom();
		// Round 2 after the AI's turn, and a unit moved with its turn done.
		Do("tap Menu", "tap EndTurn", "wait 40", "tap 1 2", "tap 1 3", "tap 1 3");
		string board = Board(Play.Show());
		Assert.Contains("round 2 faction 1", board);
		Do("tap Menu", "tap SaveAndExit", "tap SaveAndExit", "wait 3");
		Assert.Equal("mainMenu", Scene());
		Assert.True(PlayerPrefs.HasKey("SuspendCustom"));

		Do("tap Title", "tap Custom", "wait 3");
		Assert.Equal("main", Scene());
		Assert.Equal(board, Board(Play.Show()));
		Assert.True(Brain().grid.row[1].column[3].unit.turnDone);
	}

	[Fact]
	public void SurrenderQuitsACustomGameAndLosesAStory()
	{
		Boot();
		Database DB = Find<Database>("DATABASE");
		Custom();
		Assert.True(PlayerPrefs.HasKey("SuspendCustom"));
		Do("tap Menu", "tap Surrender", "tap Surrender", "wait 3");
		Assert.Equal("mainMenu", Scene());
		Assert.False(PlayerPrefs.HasKey("SuspendCustom"));

		DB.legends[0].storyMissions[0].score = 1;
		MotherBrain brain = Story(2);
		Do("tap 0 0", "wait 3", "tap Menu", "tap Surrender", "tap Surrender", "wait 3");
		Assert.Equal("Defeat", brain.victoryText[0].text);
		Assert.False(brain.stars[0].enabled || brain.starHoles[0].enabled);
		Do("wait 4");
		Assert.Equal("mainMenu", Scene());
		Assert.Equal((1, 0, 0), (DB.legends[0].level, DB.legends[0].xp, DB.legends[0].storyMissions[1].score));
	}
}
