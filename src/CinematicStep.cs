/*
 * One cinematic step: dialog text, portrait changes, a tile action at a tile, a delay, and a sound
 * index that defaults to -1.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class CinematicStep
{
	public string dialogString;
	public PortraitCommand[] portraitCommands;
	public TileAction tileAction;
	public Vector2 cinematicTile;
	public float stepDelay;
	public int soundTrigger = -1;
}
