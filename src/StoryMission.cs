/*
 * Links a mission to a map index and holds the score that Database saves.
 */
using System;

[Serializable]
public class StoryMission
{
	public int map;
	public int score;
	public StoryMission(){}
}
