/*
 * Groups an array of sprites into one serializable set.
 */
using System;
using UnityEngine;

[Serializable]
public class ArtSet
{
	public Sprite[] sprites;
}
