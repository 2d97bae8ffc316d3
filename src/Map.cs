/*
 * Serializable map definition with its text, unit permissions, cinematic triggers and the default
 * lineup of legends, players, teams and powers. The constructor sets both cinematic indices to -1.
 */
using System;

[Serializable]
public class Map
{
	public string mapName;
	public string mapDescription;
	public string terrain;
	public UnitPermission[] unitPermissions;
	public int storyCinematic;
	public int firstCinematic;
	public CinematicTrigger[] cinematics;
	public LegendEnum[] activeLegends;
	public PlayerStatus[] activePlayers;
	public int[] activeTeams;
	public LegendPowerSetting[] legendPowers;
	public int allowedDeaths;
	public int allowedTurns = 3;
	public Map()
	{
		storyCinematic = -1;
		firstCinematic = -1;
	}
}
