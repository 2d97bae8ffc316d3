using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Battles started and resumed from the main menu, and the options kept, as the program runs them.
public class MenuStartTests
{
	static string folder;

	// A start of the program; with the folder of an earlier start, its saved PlayerPrefs.
	static MenuBrain Boot(bool again = false)
	{
		if (!again) folder = Directory.CreateTempSubdirectory().FullName;
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
		Engine.Reset();
		Play.Boot();
		return GameObject.Find("MENUBRAIN").GetComponent<MenuBrain>();
	}

	static MotherBrain Do(params string[] commands)
	{
		foreach (string c in commands) Play.Command(c);
		Assert.Empty(Engine.errors);
		GameObject brain = GameObject.Find("MOTHERBRAIN");
		return brain ? brain.GetComponent<MotherBrain>() : null;
	}

	[Fact]
	public void StoryStartsTheChosenLegendsMissionAfterItsCinematic()
	{
		MenuBrain menu = Boot();
		Database DB = menu.DB;
		Do("tap Title", "tap StoryMode", "tap SwipeLeft", "tap Select");
		Assert.True(GameObject.Find("MapNode(Clone)").GetComponent<MapNode>().starHoles[0].enabled);
		Do("tap Cancel");
		Assert.True(menu.showLegendSelect);
		// The first tap on a mission selects it, the second opens its cinematic (three steps).
		Do("tap Select", "tap MapNode", "tap MapNode");
		Assert.True(menu.cinematicMode);
		MotherBrain brain = Do("tap MapNode", "tap MapNode", "tap MapNode", "wait 2");
		Assert.Equal(DB.legends[1].storyMissions[0].map, DB.levelToLoad);
		Assert.Equal(1, DB.activeStoryChapter);
		Assert.Equal(new[] { LegendEnum.Wyatt, DB.maps[DB.levelToLoad].activeLegends[1] }, brain.legends[0..2]);
		Assert.Equal(new[] { PlayerStatus.player, PlayerStatus.AI, PlayerStatus.empty }, brain.players[0..3]);
		Assert.Equal(new[] { 1, 2 }, brain.teams[0..2]);
		// The next start opens the carousel on the same legend.
		menu = Boot(again: true);
		Do("tap Title", "tap StoryMode");
		Assert.Equal(LegendEnum.Wyatt, menu.validLegendList[menu.selectedLegendSlot]);
	}

	[Fact]
	public void AStoryMissionOnAMapWithNoCinematicStartsAtOnce()
	{
		MenuBrain menu = Boot();
		menu.DB.maps[menu.DB.legends[0].storyMissions[0].map].storyCinematic = -1;
		Do("tap Title", "tap StoryMode", "tap Select", "tap MapNode", "tap MapNode", "wait 2");
		Assert.Equal("main", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void ChallengeStartsTheChosenLegendsChallenge()
	{
		MenuBrain menu = Boot();
		Database DB = menu.DB;
		MotherBrain brain = Do("tap Title", "tap Challenge", "tap SwipeRight", "tap Select", "tap MapNode", "tap MapNode", "wait 2");
		Assert.Equal(DB.legends[2].challengeMissions[0].map, DB.levelToLoad);
		Assert.Equal(new[] { -1, 1 }, new[] { DB.activeStoryChapter, DB.activeChallengeChapter });
		Assert.Equal(VictoryCondition.soloMission, DB.victoryCondition);
		Assert.Equal(LegendEnum.Valentine, brain.legends[0]);
		Assert.Equal(2, PlayerPrefs.GetInt("ChallengeLegend"));
	}

	[Fact]
	public void CustomGameStartsWithTheSlotsSettings()
	{
		MenuBrain menu = Boot();
		Database DB = menu.DB;
		// 2 -> 4 -> 3 players; the map wraps within the three-player list.
		Do("tap Title", "tap Custom", "tap LeftArrow_Players", "tap LeftArrow_Players", "tap LeftArrow_Map", "tap ContinueButton");
		MotherBrain brain = Do("tap LegendSlot3", "tap RightArrow_1", "tap RightArrow_2", "tap BackToMap", "tap StartBattle", "wait 2");
		Assert.Equal(menu.threePlayerMaps[^1], DB.levelToLoad);
		Assert.Equal(new[] { PlayerStatus.player, PlayerStatus.AI, PlayerStatus.player, PlayerStatus.empty }, brain.players);
		Assert.Equal(4, brain.teams[2]);
		Assert.Equal(VictoryCondition.lastTeamStanding, DB.victoryCondition);
	}

	[Fact]
	public void TheModesButtonResumesTheSuspendedGameAtTheNextStart()
	{
		Boot();
		// The battle autosaves at its first turn.
		Do("tap Title", "tap Challenge", "tap SwipeLeft", "tap Select", "tap MapNode", "tap MapNode", "wait 5");
		Assert.True(PlayerPrefs.HasKey("SuspendChallenge"));
		MenuBrain menu = Boot(again: true);
		MotherBrain brain = Do("tap Title", "tap Challenge", "wait 2");
		Assert.Equal(menu.DB.legends[1].challengeMissions[0].map, menu.DB.levelToLoad);
		Assert.Equal(1, menu.DB.activeChallengeChapter);
		Assert.Equal(LegendEnum.Wyatt, brain.legends[0]);
	}

	[Fact]
	public void VolumesAreSavedOnCancelAndReadAtTheNextStart()
	{
		Boot();
		Do("tap Title", "tap Options", "tap LeftArrow", "tap LeftArrow", "tap RightArrow2", "tap LeftArrow2", "tap Cancel");
		MenuBrain menu = Boot(again: true);
		Assert.Equal((0.8f, 0.9f), (menu.DB.musicVolume, menu.DB.SFXVolume));
		Do("tap Title", "tap Options");
		Assert.Equal("8", menu.volumeText[0].text);
	}
}
