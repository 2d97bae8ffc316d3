/*
 * Plays an attack animation made of sprites and animators. Play recolours the sprites for a
 * faction, moves the object to a point, mirrors it and restarts its animators from the "start"
 * state. Stop parks the object at a fixed spot and halts the animators. While the attack runs, the
 * sound and effect methods call into the MotherBrain found at Awake. They place its global effects
 * at this object's pivots and rotate them to match the mirror state that Play stored in
 * currentlyFlipped.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class SpriteSet
{
	/// <summary>
	/// Sprites for one faction's colours; Play hands them out across its renderers in order.
	/// </summary>
	public Sprite[] sprites;
	public SpriteSet(){}
}

[Serializable]
public class AttackAnimation : MonoBehaviour
{
	public float damageDelay;
	public float finishDelay;
	public MotherBrain motherBrain;
	public Transform myTransform;
	public Transform[] flippers;
	public Animator[] myAnimator;
	public SpriteRenderer[] renderers;
	/// <summary>
	/// Indexed by faction minus one, so faction 1 uses entry 0 and faction must be at least 1.
	/// </summary>
	public SpriteSet[] colorSets;
	/// <summary>
	/// Base Y rotation in degrees for muzzle effects; 180 is added to it when the attack is
	/// mirrored.
	/// </summary>
	public float muzzleOrientation;
	/// <summary>
	/// Set by Play, or by another AttackAnimation whose flipper this is, and read by the muzzle
	/// effect methods to choose rotation and mirroring.
	/// </summary>
	bool currentlyFlipped;
	public Transform effectPivot;
	public Transform effectPivot2;
	public virtual void Awake()
	{
		if (GameObject.Find("MOTHERBRAIN"))
		{
			motherBrain = (MotherBrain)GameObject.Find("MOTHERBRAIN").GetComponent(typeof(MotherBrain));
		}
		// The animators run from the start; half a second later this switches them off, and they
		// stay idle until Play enables them again.
		StartCoroutine(turnOffAnimators());
	}

	public virtual IEnumerator turnOffAnimators()
	{
		yield return new WaitForSeconds(0.5f);
		for (int index = 0; index < myAnimator.Length; index += 1)
		{
			myAnimator[index].enabled = false;
		}
	}

	public void Play(Vector3 where, int faction, bool flip)
	{
		int index = 0;
		// Sprites are reused in up to three passes. With 3 sprites and 7 renderers, renderers 0-2
		// and 3-5 get sprites 0-2 and renderer 6 gets sprite 0. More than three times the sprite
		// count of renderers would index past the array.
		for (; index < renderers.Length; index += 1)
		{
			int count = colorSets[faction - 1].sprites.Length;
			if (index >= (count * 2))
			{
				renderers[index].sprite = colorSets[faction - 1].sprites[index - (count * 2)];
			}
			else
			{
				if (index >= count)
				{
					renderers[index].sprite = colorSets[faction - 1].sprites[index - count];
				}
				else
				{
					renderers[index].sprite = colorSets[faction - 1].sprites[index];
				}
			}
		}
		myTransform.position = where;
		if (flip)
		{
			currentlyFlipped = true;
			for (index = 0; index < flippers.Length; index += 1)
			{
				Vector3 scale = flippers[index].localScale;
				// Sets X scale to exactly -1 rather than negating the current value, so repeated
				// Play calls never undo the mirror.
				scale.x = -1;
				flippers[index].localScale = scale;
				// A flipper that carries its own AttackAnimation is told about the flip, so its
				// muzzle effects rotate the same way.
				AttackAnimation other = (AttackAnimation)flippers[index].GetComponent(typeof(AttackAnimation));
				if (other)
				{
					other.currentlyFlipped = true;
				}
			}
		}
		else
		{
			if (!flip)
			{
				currentlyFlipped = false;
				for (index = 0; index < flippers.Length; index += 1)
				{
					Vector3 scale = flippers[index].localScale;
					scale.x = 1;
					flippers[index].localScale = scale;
					AttackAnimation other = (AttackAnimation)flippers[index].GetComponent(typeof(AttackAnimation));
					if (other)
					{
						other.currentlyFlipped = false;
					}
				}
			}
		}
		for (index = 0; index < myAnimator.Length; index += 1)
		{
			myAnimator[index].enabled = true;
			// Restarts the "start" state on layer 0 from its first frame, so a replay does not
			// continue from where the last run stopped.
			myAnimator[index].Play("start", 0, 0);
		}
	}

	public void Stop()
	{
		// Moves the object out of the way rather than destroying it, so a later Play can position
		// it again.
		myTransform.position = new Vector3(-10, 0, -10);
		for (int index = 0; index < myAnimator.Length; index += 1)
		{
			myAnimator[index].enabled = false;
		}
	}

	public void playSound(int whichSound)
	{
		motherBrain.soundPool.Play(whichSound);
	}

	/// <summary>
	/// Does nothing when effectPivot is unset. The effect objects are shared through MotherBrain,
	/// so their orientation is set afresh on every call.
	/// </summary>
	public void triggerMuzzleEffect(int whichEffect)
	{
		if (effectPivot)
		{
			// A swipe effect is mirrored as well as rotated. Its X scale is first made positive
			// and then negated only when flipped, so mirroring left over from an earlier call does
			// not carry into this one.
			if (motherBrain.globalEffects[whichEffect].swipe)
			{
				if (motherBrain.globalEffects[whichEffect].myTransform.localScale.x < 0)
				{
					float newValue = motherBrain.globalEffects[whichEffect].myTransform.localScale.x * -1;
					Vector3 scale = motherBrain.globalEffects[whichEffect].myTransform.localScale;
					scale.x = newValue;
					motherBrain.globalEffects[whichEffect].myTransform.localScale = scale;
				}
				if (currentlyFlipped)
				{
					if (motherBrain.globalEffects[whichEffect].myTransform.localScale.x > 0)
					{
						float newValue = motherBrain.globalEffects[whichEffect].myTransform.localScale.x * -1;
						Vector3 scale = motherBrain.globalEffects[whichEffect].myTransform.localScale;
						scale.x = newValue;
						motherBrain.globalEffects[whichEffect].myTransform.localScale = scale;
					}
					// For example, with muzzleOrientation 30 a flipped attack turns the effect to
					// 210 degrees on Y.
					float yAngle = muzzleOrientation + 180;
					Vector3 angles = motherBrain.globalEffects[whichEffect].myTransform.localEulerAngles;
					angles.y = yAngle;
					motherBrain.globalEffects[whichEffect].myTransform.localEulerAngles = angles;
				}
				else
				{
					float yAngle = muzzleOrientation;
					Vector3 angles = motherBrain.globalEffects[whichEffect].myTransform.localEulerAngles;
					angles.y = yAngle;
					motherBrain.globalEffects[whichEffect].myTransform.localEulerAngles = angles;
				}
			}
			else
			{
				if (currentlyFlipped)
				{
					float yAngle = muzzleOrientation + 180;
					Vector3 angles = motherBrain.globalEffects[whichEffect].myTransform.localEulerAngles;
					angles.y = yAngle;
					motherBrain.globalEffects[whichEffect].myTransform.localEulerAngles = angles;
				}
				else
				{
					float yAngle = muzzleOrientation;
					Vector3 angles = motherBrain.globalEffects[whichEffect].myTransform.localEulerAngles;
					angles.y = yAngle;
					motherBrain.globalEffects[whichEffect].myTransform.localEulerAngles = angles;
				}
			}
			motherBrain.globalEffects[whichEffect].Play(effectPivot.position);
		}
	}

	/// <summary>
	/// Same rotation rule as triggerMuzzleEffect, but it plays at effectPivot2 and never mirrors
	/// swipe effects.
	/// </summary>
	public void triggerMuzzleEffect2(int whichEffect)
	{
		if (effectPivot2)
		{
			if (currentlyFlipped)
			{
				float yAngle = muzzleOrientation + 180;
				Vector3 angles = motherBrain.globalEffects[whichEffect].myTransform.localEulerAngles;
				angles.y = yAngle;
				motherBrain.globalEffects[whichEffect].myTransform.localEulerAngles = angles;
			}
			else
			{
				float yAngle = muzzleOrientation;
				Vector3 angles = motherBrain.globalEffects[whichEffect].myTransform.localEulerAngles;
				angles.y = yAngle;
				motherBrain.globalEffects[whichEffect].myTransform.localEulerAngles = angles;
			}
			motherBrain.globalEffects[whichEffect].Play(effectPivot2.position);
		}
	}

	public void triggerHitEffect(int whichEffect)
	{
		// Plays at the position MotherBrain holds, not at a pivot on this object.
		motherBrain.globalEffects[whichEffect].Play(motherBrain.hitEffectPosition);
	}
}
