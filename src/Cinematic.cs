/*
 * A labelled sequence of cinematic steps, held as serializable data.
 */
using System;

[Serializable]
public class Cinematic
{
	public string cinematicLabel;
	public CinematicStep[] steps;
	public Cinematic(){}
}
