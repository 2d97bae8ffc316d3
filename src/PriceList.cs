/*
 * Serializable holder for a price modifier array and a priority array.
 */
using System;

[Serializable]
public class PriceList
{
    public float[] priceMod;
    public int[] priority;
}
