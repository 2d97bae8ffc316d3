/*
 * A named perk with an unlocked flag and its list of effects.
 */
using System;

[Serializable]
public class Perk
{
	public string name;
	public string description;
	public bool unlocked;
	public PerkEffect[] effects;
	public Perk(){}
}
