/*
 * Allowed flags for one unit type, used as part of a map definition.
 */
using System;

[Serializable]
public class UnitPermission
{
	public UnitType whichUnit;
	public bool[] allowed;
	public UnitPermission(){}
}
