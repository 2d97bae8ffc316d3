/*
 * Pairs a unit type with its price as plain serializable data.
 */
using System;

[Serializable]
public class BasePrice
{
	public UnitType whichUnit;
	public int price;
	public BasePrice(){}
}
