/*
 * Each test boots the program on a save folder, taps named menu buttons, then reads the Database
 * and the battle's MotherBrain. Boot returns that folder, so a later Boot(folder) restarts on the
 * same saves; this is how the kept legend choice, the suspended battle and the volumes are checked
 * after a restart.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Setup;

// Battles started and resumed from the main menu, and the options kept, as the program runs them.
public class MenuStartTests
{
	[Fact]
	public void StoryStartsTheChosenLegendsMissionAfterItsCinematic()
	{
		string folder = Boot();
		MenuBrain menu = Find<MenuBrain>("MENUBRAIN");
		Database DB = menu.DB;
		Do("tap Title", "tap StoryMode", "tap SwipeLeft", "tap Select");
		Assert.True(GameObject.Find("MapNode(Clone)").GetComponent<MapNode>().starHoles[0].enabled);
		// Cancel on the mission map goes back to the legend carousel, not to the main menu.
		Do("tap Cancel");
		Assert.True(menu.showLegendSelect);
		// The first tap on a mission selects it, the second opens its cinematic (three steps).
		Do("tap Select", "tap MapNode", "tap MapNode");
		Assert.True(menu.cinematicMode);
		Do("tap MapNode", "tap MapNode", "tap MapNode", "wait 2");
		MotherBrain brain = Find<MotherBrain>("MOTHERBRAIN");
		Assert.Equal(DB.legends[1].storyMissions[0].map, DB.levelToLoad);
		Assert.Equal(1, DB.activeStoryChapter);
		// Slot 0 holds the chosen legend and slot 1 holds the map's own second legend: one human
		// against one AI, on teams 1 and 2.
		Assert.Equal(new[] { LegendEnum.Wyatt, DB.maps[DB.levelToLoad].activeLegends[1] }, brain.legends[0..2]);
		Assert.Equal(new[] { PlayerStatus.player, PlayerStatus.AI, PlayerStatus.empty }, brain.players[0..3]);
		Assert.Equal(new[] { 1, 2 }, brain.teams[0..2]);
		// The next start opens the carousel on the same legend.
		Boot(folder);
		menu = Find<MenuBrain>("MENUBRAIN");
		Do("tap Title", "tap StoryMode");
		// selectedLegendSlot indexes validLegendList, so the restored choice is read through the
		// list of legends that are currently available.
		Assert.Equal(LegendEnum.Wyatt, menu.validLegendList[menu.selectedLegendSlot]);
	}

	[Fact]
	public void ChallengeStartsTheChosenLegendsChallenge()
	{
		string folder = Boot();
		MenuBrain menu = Find<MenuBrain>("MENUBRAIN");
		Database DB = menu.DB;
		// SwipeRight from Johnny lands on legends[2], Valentine, and that index is what gets
		// stored under ChallengeLegend.
		Do("tap Title", "tap Challenge", "tap SwipeRight", "tap Select", "tap MapNode", "tap MapNode", "wait 2");
		MotherBrain brain = Find<MotherBrain>("MOTHERBRAIN");
		Assert.Equal(DB.legends[2].challengeMissions[0].map, DB.levelToLoad);
		// A challenge sets its own chapter to 1 and leaves the story chapter at -1.
		Assert.Equal(new[] { -1, 1 }, new[] { DB.activeStoryChapter, DB.activeChallengeChapter });
		Assert.Equal(VictoryCondition.soloMission, DB.victoryCondition);
		Assert.Equal(LegendEnum.Valentine, brain.legends[0]);
		Assert.Equal(2, PlayerPrefs.GetInt("ChallengeLegend"));

		// With Johnny the only legend, a swipe back from him keeps him.
		Boot();
		menu = Find<MenuBrain>("MENUBRAIN");
		// Setting both other legends to level 0 leaves Johnny as the only entry in
		// validLegendList.
		menu.DB.legends[1].level = menu.DB.legends[2].level = 0;
		Do("tap Title", "tap Challenge", "tap SwipeRight", "wait 1");
		Assert.Equal(LegendEnum.Johnny, menu.validLegendList[menu.selectedLegendSlot]);
	}

	[Fact]
	public void CustomGameStartsWithTheSlotsSettings()
	{
		string folder = Boot();
		MenuBrain menu = Find<MenuBrain>("MENUBRAIN");
		Database DB = menu.DB;
		// 2 -> 4 -> 3 players; the map wraps within the three-player list.
		Do("tap Title", "tap Custom", "tap LeftArrow_Players", "tap LeftArrow_Players", "tap LeftArrow_Map", "tap ContinueButton");
		Do("tap LegendSlot3", "tap RightArrow_1", "tap RightArrow_2", "tap BackToMap", "tap StartBattle", "wait 2");
		MotherBrain brain = Find<MotherBrain>("MOTHERBRAIN");
		// threePlayerMaps[^1] is the list's last entry, which the single LeftArrow_Map tap reaches
		// by wrapping.
		Assert.Equal(menu.threePlayerMaps[^1], DB.levelToLoad);
		Assert.Equal(new[] { PlayerStatus.player, PlayerStatus.AI, PlayerStatus.player, PlayerStatus.empty }, brain.players);
		Assert.Equal(4, brain.teams[2]);
		Assert.Equal(VictoryCondition.lastTeamStanding, DB.victoryCondition);
	}

	[Fact]
	public void TheModesButtonResumesTheSuspendedGameAtTheNextStart()
	{
		string folder = Boot();
		// The battle autosaves at its first turn.
		Do("tap Title", "tap Challenge", "tap SwipeLeft", "tap Select", "tap MapNode", "tap MapNode", "wait 5");
		// The suspend key is named after the mode: SuspendChallenge here, SuspendCustom for custom
		// games.
		Assert.True(PlayerPrefs.HasKey("SuspendChallenge"));
		Boot(folder);
		MenuBrain menu = Find<MenuBrain>("MENUBRAIN");
		// With a challenge suspended, the Challenge button goes straight into the battle, with no
		// legend select or map taps.
		Do("tap Title", "tap Challenge", "wait 2");
		MotherBrain brain = Find<MotherBrain>("MOTHERBRAIN");
		Assert.Equal(menu.DB.legends[1].challengeMissions[0].map, menu.DB.levelToLoad);
		Assert.Equal(1, menu.DB.activeChallengeChapter);
		Assert.Equal(LegendEnum.Wyatt, brain.legends[0]);
	}

	[Fact]
	public void VolumesAreSavedOnCancelAndReadAtTheNextStart()
	{
		string folder = Boot();
		// Each LeftArrow lowers the music by 0.1, so two taps take it from 1.0 to 0.8.
		Do("tap Title", "tap Options", "tap LeftArrow", "tap LeftArrow", "tap RightArrow2", "tap LeftArrow2", "tap Cancel");
		Boot(folder);
		MenuBrain menu = Find<MenuBrain>("MENUBRAIN");
		Assert.Equal((0.8f, 0.9f), (menu.DB.musicVolume, menu.DB.SFXVolume));
		Do("tap Title", "tap Options");
		// The volume text shows music on a 0 to 10 scale, so 0.8 reads as "8".
		Assert.Equal("8", menu.volumeText[0].text);
	}
}
