/*
 * Maps a portrait enum value to a texture path string.
 */
using System;

[Serializable]
public class CharacterPortrait
{
	public CharacterPortraitEnum whichPortrait;
	public string texturePath;
	public CharacterPortrait(){}
}
