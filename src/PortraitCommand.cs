/*
 * Puts a given character portrait into a given portrait slot.
 */
using System;

[Serializable]
public class PortraitCommand
{
	public PortraitSlot whichSlot;
	public CharacterPortraitEnum whichPortrait;
	public PortraitCommand(){}
}
