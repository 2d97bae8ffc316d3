/*
 * A serializable conditional adjustment to a priority; totalUnitCountLessThan starts at -1 rather
 * than zero.
 */
using System;

[Serializable]
public class PriorityAdjustment
{
	public bool alreadyHave;

	public bool enemyHas;

	public UnitType whichUnit;

	public int totalUnitCountLessThan;

	public int adjustment;

	public PriorityAdjustment()
	{
		totalUnitCountLessThan = -1;
	}
}
