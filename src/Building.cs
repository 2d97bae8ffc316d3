/*
 * Keeps a building's look in step with its owner and health. Each Update does several things. It
 * swaps the sprite and health-bar colours when faction changes, and starts or stops the particles
 * depending on whether faction is 0. It fades the hit flash, shrinks the lagging deficit bar
 * toward the health bar, and turns off the jiggle animator when the timer set by jiggle runs out.
 * Update never reads health, so updateHealthBar must be called after health changes.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Building : MonoBehaviour
{
	public SpriteRenderer myRenderer;
	public Transform myTransform;
	public Animator myJiggler;
	/// <summary>
	/// Indexed directly by faction, so it needs an entry for every faction value in use, 0
	/// included.
	/// </summary>
	public Sprite[] variants;
	public int faction;
	/// <summary>
	/// Counted out of 100; updateHealthBar treats 100 as a full bar and does nothing at that value.
	/// </summary>
	public int health = 100;
	public BuildingType buildingType;
	public ParticleSystem[] activeParticles;
	public UnitType[] buildableUnits;
	public Tile myTile;
	public Transform healthBar;
	public SpriteRenderer healthBarFlash;
	public Transform healthBarDeficit;
	public SpriteRenderer[] healthBarRenderers;
	public Sprite[] healthBarWhite;
	public Sprite[] healthBarRed;
	public Sprite[] healthBarBlue;
	public Sprite[] healthBarGreen;
	public Sprite[] healthBarYellow;
	/// <summary>
	/// Seconds left before the jiggle animator is switched off; 0 or less means no shutoff is
	/// pending.
	/// </summary>
	float turnOffJiggler;
	public virtual void Awake()
	{
		myTransform = transform;
		myJiggler.enabled = false;
	}

	public virtual void Update()
	{
		healthBarAnimation();
		// Comparing against the current variant means the art is only rebuilt on the frame the
		// faction changes.
		if (myRenderer.sprite != variants[faction])
		{
			updateFactionArt();
		}
		if (activeParticles.Length > 0)
		{
			// Only the first particle system's state is checked, and the whole set is started or
			// stopped together from it.
			if (faction == 0 && activeParticles[0].isPlaying)
			{
				for (int index = 0; index < activeParticles.Length; index += 1)
				{
					activeParticles[index].Stop();
				}
			}
			else
			{
				if (faction != 0 && !activeParticles[0].isPlaying)
				{
					for (int index = 0; index < activeParticles.Length; index += 1)
					{
						activeParticles[index].Play();
					}
				}
			}
		}
		if (turnOffJiggler > 0)
		{
			turnOffJiggler -= Time.deltaTime;
			if (turnOffJiggler <= 0)
			{
				myJiggler.enabled = false;
			}
		}
	}

	public void updateFactionArt()
	{
		myRenderer.sprite = variants[faction];
		// Recolours the first three health-bar renderers; a faction outside 0 to 4 leaves them as
		// they were.
		for (int index = 0; index < 3; index += 1)
		{
			if (faction == 0)
			{
				healthBarRenderers[index].sprite = healthBarWhite[index];
				continue;
			}
			if (faction == 1)
			{
				healthBarRenderers[index].sprite = healthBarRed[index];
				continue;
			}
			if (faction == 2)
			{
				healthBarRenderers[index].sprite = healthBarBlue[index];
				continue;
			}
			if (faction == 4)
			{
				healthBarRenderers[index].sprite = healthBarGreen[index];
				continue;
			}
			if (faction == 3)
			{
				healthBarRenderers[index].sprite = healthBarYellow[index];
				continue;
			}
		}
	}

	public void updateHealthBar()
	{
		if (health < 100)
		{
			showHealthBar(true);
			float desiredDeficitWidth;
			// The deficit bar first snaps to the old health width. healthBarAnimation then shrinks
			// it toward the new width, so the lost amount shows briefly.
			float newWidth = healthBar.localScale.x;
			Vector3 deficitScale = healthBarDeficit.localScale;
			deficitScale.x = newWidth;
			healthBarDeficit.localScale = deficitScale;
			desiredDeficitWidth = health;
			// Negative health is clamped to 0 before scaling.
			if (!(desiredDeficitWidth >= 0))
			{
				desiredDeficitWidth = 0;
			}
			float ratio;
			ratio = desiredDeficitWidth / 100f;
			Vector3 barScale = healthBar.localScale;
			// Full health maps to width 20, so health 40 gives 0.4 * 20 = 8.
			barScale.x = ratio * 20f;
			healthBar.localScale = barScale;
			// A building still alive keeps a minimum width of 1.2. Health 5 would give width 1 but
			// shows 1.2, and only health 0 or below gives an empty bar.
			if (healthBar.localScale.x < 1.2f && health > 0)
			{
				Vector3 minimumScale = healthBar.localScale;
				minimumScale.x = 1.2f;
				healthBar.localScale = minimumScale;
			}
			healthBarFlash.enabled = true;
			Color flashColor = healthBarFlash.color;
			flashColor.a = 1f;
			healthBarFlash.color = flashColor;
		}
	}

	public void healthBarAnimation()
	{
		if (healthBarFlash.enabled)
		{
			if (healthBarFlash.color.a > 0)
			{
				float newAlpha;
				// Alpha falls by 4 per second, so a full flash fades out in a quarter second.
				newAlpha = healthBarFlash.color.a - (Time.deltaTime * 4f);
				Color flashColor = healthBarFlash.color;
				flashColor.a = newAlpha;
				healthBarFlash.color = flashColor;
				if (!(healthBarFlash.color.a > 0))
				{
					healthBarFlash.enabled = false;
				}
			}
		}
		if (healthBarDeficit.localScale.x > healthBar.localScale.x)
		{
			float newWidth;
			// Shrinks by 20 units per second, the full bar width, so draining the whole bar takes
			// about one second.
			newWidth = healthBarDeficit.localScale.x - (Time.deltaTime * 20f);
			Vector3 deficitScale = healthBarDeficit.localScale;
			deficitScale.x = newWidth;
			healthBarDeficit.localScale = deficitScale;
			if (healthBarDeficit.localScale.x < 0)
			{
				Vector3 clampedScale = healthBarDeficit.localScale;
				clampedScale.x = 0;
				healthBarDeficit.localScale = clampedScale;
			}
		}
	}

	public void showHealthBar(bool showOrNot)
	{
		for (int index = 0; index < healthBarRenderers.Length; index += 1)
		{
			healthBarRenderers[index].enabled = showOrNot;
		}
	}

	public void jiggle(string whichClip)
	{
		myJiggler.enabled = true;
		myJiggler.Play(whichClip, 0, 0);
		// Update counts this down and disables the animator at zero; a new jiggle restarts the
		// full half second.
		turnOffJiggler = 0.5f;
	}
}
