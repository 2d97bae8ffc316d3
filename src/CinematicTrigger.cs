/*
 * Says which cinematic to play and when; round and faction both default to -1.
 */
using System;

[Serializable]
public class CinematicTrigger
{
	public int whichCinematic;
	public int round = -1;
	public int faction = -1;
	public bool onVictory;
	public CinematicTrigger(){}
}
