/*
 * Groups the renderers, animators, transforms, art sets and particles for one facing direction;
 * werewolfCutoff starts at -1 rather than zero.
 */
using System;
using UnityEngine;

[Serializable]
public class Facing
{
	public FacingDirection facingDirection;

	public int werewolfCutoff;

	public SpriteRenderer[] renderers;

	public Animator[] animator;

	public Transform[] myTransform;

	public ArtSet[] artSets;

	public int attackAnimation;

	public ParticleSystem[] particles;

	public Facing()
	{
		werewolfCutoff = -1;
	}
}
