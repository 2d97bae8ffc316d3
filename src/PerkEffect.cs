/*
 * One buff a perk applies, with flags choosing which units it reaches.
 */
using System;

[Serializable]
public class PerkEffect
{
	public bool effectAllUnits;
	public bool effectAllHumans;
	public bool globalEffect;
	public UnitType unitType;
	public BuffType buffType;
	public float power;
	public PerkEffect(){}
}
