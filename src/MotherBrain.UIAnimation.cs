/*
 * Advances the HUD animations by one frame. Each panel, button, bar and glow eases toward a target
 * position, scale or alpha chosen by a boolean flag, so flipping a flag elsewhere is enough to
 * show or hide an element. UIAnimation also runs the experience-bar fill, which writes level and
 * xp into DB and starts releaseToMenu when the fill ends, and it rolls the displayed cash toward
 * the active faction's money. The static setters at the end copy a Vector3 or Color out, change
 * one component and assign it back, because Transform and Material properties return struct
 * copies.
 */
using UnityEngine;

public partial class MotherBrain : MonoBehaviour {

	
	/// <summary>
	/// Every step is scaled by Time.deltaTime, so elements only reach their targets if this runs
	/// once per frame. Section order matters where cornerMenuButtonAnchor copies
	/// topLeftUIAnimator's y, which must already have moved this frame.
	/// </summary>
	public virtual void UIAnimation () 
	{
		if (editorMode) return;
		
		// ui fade-ins and outs (translation only)
		if ((!showTopLeft || cinematicMode || cornerMenuOpen || availableUnitCount == 0) || players[activeFaction-1] == PlayerStatus.AI)
		{
			// The hide test comes first, so cinematic mode, an open corner menu, zero available
			// units or an AI turn overrides showTopLeft. Lerp with a factor of 10 × deltaTime
			// (about 0.167 at 60 fps) moves from 0 to about -0.28 on the first frame and then only
			// approaches -1.7, never reaching it.
			if (nextButtonRoot.localPosition.y != -1.7f)
			{
				SetLocalPositionY(nextButtonRoot, Mathf.Lerp (nextButtonRoot.localPosition.y, -1.7f, Time.deltaTime * 10f));
				// Snaps to the exact target once within 0.01, so the != check above stops firing.
				if (nextButtonRoot.localPosition.y < -1.69f)
				SetLocalPositionY(nextButtonRoot, -1.7f);
			}
		}
		
		else if (showTopLeft)
		{
			if (nextButtonRoot.localPosition.y != 0)
			{
				SetLocalPositionY(nextButtonRoot, Mathf.Lerp (nextButtonRoot.localPosition.y, 0, Time.deltaTime * 15f));
				if (nextButtonRoot.localPosition.y > -0.01f)
				SetLocalPositionY(nextButtonRoot, 0);
			}
		}
		
		if (showObjectives)
		{
			// The three stars are eased independently, so each slides in from its own staggered
			// hidden x to the shared x of 0.41.
			if (objectiveStars[0].localPosition.x < 0.41f)
			{
				SetLocalPositionX(objectiveStars[0], Mathf.Lerp (objectiveStars[0].localPosition.x, 0.41f, Time.deltaTime * 9));
				if (objectiveStars[0].localPosition.x > 0.405f)
				SetLocalPositionX(objectiveStars[0], 0.41f);
			}
			
			if (objectiveStars[1].localPosition.x < 0.41f)
			{
				SetLocalPositionX(objectiveStars[1], Mathf.Lerp (objectiveStars[1].localPosition.x, 0.41f, Time.deltaTime * 9));
				if (objectiveStars[1].localPosition.x > 0.405f)
				SetLocalPositionX(objectiveStars[1], 0.41f);
			}
			
			if (objectiveStars[2].localPosition.x < 0.41f)
			{
				SetLocalPositionX(objectiveStars[2], Mathf.Lerp (objectiveStars[2].localPosition.x, 0.41f, Time.deltaTime * 9));
				if (objectiveStars[2].localPosition.x > 0.405f)
				SetLocalPositionX(objectiveStars[2], 0.41f);
			}
		}
		
		else if (!showObjectives)
		{
			// The hidden x positions are staggered at -7.6, -6.3 and -5 so the stars line up
			// offscreen one behind another.
			if (objectiveStars[0].localPosition.x > -7.6f)
			{
				SetLocalPositionX(objectiveStars[0], Mathf.Lerp (objectiveStars[0].localPosition.x, -7.6f, Time.deltaTime * 12));
				if (objectiveStars[0].localPosition.x < -7.59f)
				SetLocalPositionX(objectiveStars[0], -7.6f);
			}
			
			if (objectiveStars[1].localPosition.x > -6.3f)
			{
				SetLocalPositionX(objectiveStars[1], Mathf.Lerp (objectiveStars[1].localPosition.x, -6.3f, Time.deltaTime * 12));
				if (objectiveStars[1].localPosition.x < -6.29f)
				SetLocalPositionX(objectiveStars[1], -6.3f);
			}
			
			if (objectiveStars[2].localPosition.x > -5)
			{
				SetLocalPositionX(objectiveStars[2], Mathf.Lerp (objectiveStars[2].localPosition.x, -5, Time.deltaTime * 12));
				if (objectiveStars[2].localPosition.x < -4.99f)
				SetLocalPositionX(objectiveStars[2], -5);
			}
		}
		
		
		// xp bar display
		if (animateXPBar)
		{
			// barWidth is the target fill as a fraction of the current level. Example: currentXP
			// 150 and neededXP 100 give 1.5, so bar 0 grows past 1 and triggers a level-up.
			var barWidth = currentXP / neededXP;
			if (xpBars[0].localScale.x < barWidth)
			{
				// The bar grows linearly at one full width per second, not by Lerp.
				SetLocalScaleX(xpBars[0], xpBars[0].localScale.x + Time.deltaTime);
				
				// if first bar maxed and still xp left to distribute, reset bar1 and start bar 2
				if (xpBars[0].localScale.x >= 1 && currentXP >= neededXP)
				{
					soundPool.Play(45);
					SetLocalPositionY(levelUpText, 0.74f);
					levelUpText.localScale = new Vector3(1.9f, 1.9f, 1.9f);
					SetAlpha(levelUpGlow.material, 1.5f);
					levelUpGlow.enabled = true;
					SetLocalScaleX(xpBars[0], 0);
					DB.legends[(int)legends[0]].level += 1;
					DB.levelsGained += 1;
					
					// Below the cap, the spent xp is subtracted and the next requirement is read
					// from levelUpTable at level-1. Continuing the example with a next entry of
					// 200: 50 remains, so barWidth becomes 0.25 next frame, bar 0 refills from 0
					// and the clamp branch below ends the animation.
					if (DB.legends[(int)legends[0]].level < DB.maxLevel)
					{
						currentXP -= neededXP;
						neededXP = DB.levelUpTable[DB.legends[(int)legends[0]].level-1];
						
						if (currentXP > 0) 
						{
							// Bar 1 previews the leftover at once. It is capped at 1 when the
							// leftover exceeds the next requirement, in which case bar 0 will
							// reach 1 again and another level-up runs.
							SetLocalScaleX(xpBars[1], currentXP / neededXP);
							if (xpBars[1].localScale.x > 1) SetLocalScaleX(xpBars[1], 1);
						}
						
						else if (currentXP <= 0)
						{
							// Exactly nothing left over: both bars clear, the fill stops and the
							// remaining xp is stored before returning to the menu.
							SetLocalScaleX(xpBars[0], 0);
							SetLocalScaleX(xpBars[1], 0);
							animateXPBar = false;
							DB.legends[(int)legends[0]].xp = (int)currentXP;
							
							StartCoroutine(releaseToMenu(1));
						}
					}
					
					else
					{
						// At the level cap, xp is discarded and the bar is left shown full.
						currentXP = 0;
						DB.legends[(int)legends[0]].xp = 0;
						SetLocalScaleX(xpBars[0], 1);
						animateXPBar = false;
						StartCoroutine(releaseToMenu(1));
					}
				}
				
				// else if first bar maxed and no more xp to distribute
				else if (xpBars[0].localScale.x >= barWidth)
				{
					// Overshoot within a frame is clamped back to barWidth. The stored xp is
					// currentXP truncated to int.
					SetLocalScaleX(xpBars[0], barWidth);
					animateXPBar = false;
					DB.legends[(int)legends[0]].xp = (int)currentXP;
					StartCoroutine(releaseToMenu(1));
				}
			}
		}
		
		
		
		// The xp-gain text is scaled up elsewhere and shrinks back uniformly to 0.13, with y and z
		// copied from x.
		if (xpGainTextTran.localScale.x > 0.13f)
		{
			SetLocalScaleX(xpGainTextTran, Mathf.Lerp (xpGainTextTran.localScale.x, 0.13f, Time.deltaTime * 10f));
			SetLocalScaleY(xpGainTextTran, xpGainTextTran.localScale.x);
			SetLocalScaleZ(xpGainTextTran, xpGainTextTran.localScale.x);
		}
		
		
		if (levelUpGlow.enabled)
		{
			// At 5 per second the glow fades from 1.5 to 0 in 0.3 s. Alpha is reset to 1.5 on
			// disable so the next enable starts bright.
			SetAlpha(levelUpGlow.material, levelUpGlow.material.color.a - Time.deltaTime * 5);
			if (levelUpGlow.material.color.a <= 0)
			{
				SetAlpha(levelUpGlow.material, 1.5f);
				levelUpGlow.enabled = false;
			}
		}
		
		
		// Settles the level-up text from the 1.9 set at level-up down to 1.3.
		if (levelUpText.localScale.x > 1.3f)
		{
			SetLocalScaleX(levelUpText, Mathf.Lerp (levelUpText.localScale.x, 1.3f, Time.deltaTime * 10f));
			SetLocalScaleY(levelUpText, levelUpText.localScale.x);
			SetLocalScaleZ(levelUpText, levelUpText.localScale.x);
		}
		
		
		// xp bar animations
		if (showXPBar)
		{
			if (xpBarRoot.localPosition.y < 0.6f)
			{
				SetLocalPositionY(xpBarRoot, Mathf.Lerp (xpBarRoot.localPosition.y, 0.6f, Time.deltaTime * 10f));
				if (xpBarRoot.localPosition.y > 0.595f)
				SetLocalPositionY(xpBarRoot, 0.6f);
			}
		}
		
		else if (!showXPBar)
		{
			if (xpBarRoot.localPosition.y > -0.6f)
			{
				SetLocalPositionY(xpBarRoot, Mathf.Lerp (xpBarRoot.localPosition.y, -0.6f, Time.deltaTime * 10f));
				if (xpBarRoot.localPosition.y < -0.595f)
				SetLocalPositionY(xpBarRoot, -0.6f);
			}
		}
		
		
		if (showXPBar)
		{
			if (xpPortrait.material.color.a < 1)
			{
				// The renderer is enabled before fading in. Fading out below leaves it enabled at
				// alpha 0.
				if (!xpPortrait.enabled) xpPortrait.enabled = true;
				SetAlpha(xpPortrait.material, xpPortrait.material.color.a + Time.deltaTime * 4f);
				if (xpPortrait.material.color.a > 1) SetAlpha(xpPortrait.material, 1);
			}
		}
		
		else if (!showXPBar)
		{
			// portrait animations
			if (xpPortrait.material.color.a > 0)
			{
				SetAlpha(xpPortrait.material, xpPortrait.material.color.a - Time.deltaTime * 4f);
				if (xpPortrait.material.color.a < 0) SetAlpha(xpPortrait.material, 0);
			}
		}
		
		
		
		// ui fade-ins and outs (translation only)
		if (showTopLeft)
		{
			// Slides the top-left panel up to y 2.25 when hidden and back to 0 when shown.
			if (topLeftUIAnimator.localPosition.y > 0)
			{
				SetLocalPositionY(topLeftUIAnimator, Mathf.Lerp (topLeftUIAnimator.localPosition.y, 0, Time.deltaTime * 10f));
				if (topLeftUIAnimator.localPosition.y < 0.015f)
				SetLocalPositionY(topLeftUIAnimator, 0);
			}
		}
		
		else if (!showTopLeft)
		{
			if (topLeftUIAnimator.localPosition.y < 2.25f)
			{
				SetLocalPositionY(topLeftUIAnimator, Mathf.Lerp (topLeftUIAnimator.localPosition.y, 2.25f, Time.deltaTime * 10f));
				if (topLeftUIAnimator.localPosition.y > 2.245f)
				SetLocalPositionY(topLeftUIAnimator, 2.25f);
			}
		}
		
		// With the cancel button shown, the corner-menu button is parked at the hidden height
		// 2.25. Otherwise it tracks the top-left panel's y exactly, with no easing of its own.
		if (showCancelButton)
		{
			SetLocalPositionY(cornerMenuButtonAnchor, 2.25f);
		}
		
		else
		{
			SetLocalPositionY(cornerMenuButtonAnchor, topLeftUIAnimator.localPosition.y);
		}
		
		
		if (showCancelButton)
		{
			// The shop cancel button drops from y 1 to 0 when shown.
			if (shopCancelAnchor.localPosition.y > 0)
			{
				SetLocalPositionY(shopCancelAnchor, Mathf.Lerp (shopCancelAnchor.localPosition.y, 0, Time.deltaTime * 10f));
				if (shopCancelAnchor.localPosition.y < 0.01f)
				SetLocalPositionY(shopCancelAnchor, 0);
			}
		}
		
		else if (!showCancelButton)
		{
			if (shopCancelAnchor.localPosition.y < 1)
			{
				SetLocalPositionY(shopCancelAnchor, Mathf.Lerp (shopCancelAnchor.localPosition.y, 1, Time.deltaTime * 10f));
				if (shopCancelAnchor.localPosition.y > 0.99f)
				SetLocalPositionY(shopCancelAnchor, 1);
			}
		}

		// cornerMenu
		if (cornerMenuOpen)
		{
			// Opening the corner menu moves its button right to x 1.5 while the menu itself slides
			// in from x 4 to 0.
			if (cornerMenuButtonAnchor.localPosition.x < 1.5f)
			{
				SetLocalPositionX(cornerMenuButtonAnchor, Mathf.Lerp (cornerMenuButtonAnchor.localPosition.x, 1.5f, Time.deltaTime * 10f));
				if (cornerMenuButtonAnchor.localPosition.x > 1.49f)
				SetLocalPositionX(cornerMenuButtonAnchor, 1.5f);
			}
		}
		
		else if (!cornerMenuOpen)
		{
			if (cornerMenuButtonAnchor.localPosition.x > 0)
			{
				SetLocalPositionX(cornerMenuButtonAnchor, Mathf.Lerp (cornerMenuButtonAnchor.localPosition.x, 0f, Time.deltaTime * 10f));
				if (cornerMenuButtonAnchor.localPosition.x < 0.01f)
				SetLocalPositionX(cornerMenuButtonAnchor, 0);
			}
		}
		
		if (cornerMenuOpen)
		{
			if (cornerMenuAnchor.localPosition.x > 0)
			{
				SetLocalPositionX(cornerMenuAnchor, Mathf.Lerp (cornerMenuAnchor.localPosition.x, 0, Time.deltaTime * 10f));
				if (cornerMenuAnchor.localPosition.x < 0.01f)
				SetLocalPositionX(cornerMenuAnchor, 0);
			}
		}
		
		else if (!cornerMenuOpen)
		{
			if (cornerMenuAnchor.localPosition.x < 4)
			{
				SetLocalPositionX(cornerMenuAnchor, Mathf.Lerp (cornerMenuAnchor.localPosition.x, 4, Time.deltaTime * 10f));
				if (cornerMenuAnchor.localPosition.x > 3.99f)
				SetLocalPositionX(cornerMenuAnchor, 4);
			}
		}
		
		
		
		// bottom right
		if (showBottomRight)
		{
			// The bottom-right panel enters faster (factor 15) than it leaves (factor 10).
			if (bottomRightUIAnimator.localPosition.y < 0)
			{
				SetLocalPositionY(bottomRightUIAnimator, Mathf.Lerp (bottomRightUIAnimator.localPosition.y, 0, Time.deltaTime * 15f));
				if (bottomRightUIAnimator.localPosition.y > -0.015f)
				SetLocalPositionY(bottomRightUIAnimator, 0);
			}
		}
		
		else if (!showBottomRight)
		{
			if (bottomRightUIAnimator.localPosition.y > -1.7f)
			{
				SetLocalPositionY(bottomRightUIAnimator, Mathf.Lerp (bottomRightUIAnimator.localPosition.y, -1.7f, Time.deltaTime * 10f));
				if (bottomRightUIAnimator.localPosition.y < -1.695f)
				SetLocalPositionY(bottomRightUIAnimator, -1.7f);
			}
		}
		
		
		if (showDescriptionWindow)
		{
			if (descriptionWindowAnchor.localPosition.y < 0)
			{
				SetLocalPositionY(descriptionWindowAnchor, Mathf.Lerp (descriptionWindowAnchor.localPosition.y, 0, Time.deltaTime * 15f));
				if (descriptionWindowAnchor.localPosition.y > -0.015f)
				SetLocalPositionY(descriptionWindowAnchor, 0);
			}
		}
		
		else if (!showDescriptionWindow)
		{
			if (descriptionWindowAnchor.localPosition.y > -2.2f)
			{
				SetLocalPositionY(descriptionWindowAnchor, Mathf.Lerp (descriptionWindowAnchor.localPosition.y, -2.2f, Time.deltaTime * 10f));
				if (descriptionWindowAnchor.localPosition.y < -2.19f)
				SetLocalPositionY(descriptionWindowAnchor, -2.2f);
			}
		}
		
		
		
		if (showUnitPurchaseWindow)
		{
			// Opening the purchase window first restores z to 0, then scales it up uniformly to
			// 0.8 at factor 20.
			if (unitPurchaseAnchor.localScale.x < 0.8f)
			{
				if (unitPurchaseAnchor.localPosition.z != 0)
				SetLocalPositionZ(unitPurchaseAnchor, 0);
				
				SetLocalScaleX(unitPurchaseAnchor, Mathf.Lerp (unitPurchaseAnchor.localScale.x, 0.8f, Time.deltaTime * 20));
				
				if (unitPurchaseAnchor.localScale.x > 0.795f)
				SetLocalScaleX(unitPurchaseAnchor, 0.8f);
				
				SetLocalScaleY(unitPurchaseAnchor, unitPurchaseAnchor.localScale.x);
				SetLocalScaleZ(unitPurchaseAnchor, unitPurchaseAnchor.localScale.x);
			}
		}
		
		else if (!showUnitPurchaseWindow)
		{
			if (unitPurchaseAnchor.localScale.x > 0)
			{
				SetLocalScaleX(unitPurchaseAnchor, Mathf.Lerp (unitPurchaseAnchor.localScale.x, 0, Time.deltaTime * 15f));
				// The close finishes once when scale drops under 0.01: previews are released,
				// scale snaps to 0 and z is pushed back to 5.2. After that the outer check fails,
				// so releaseAllUnitPreviews is not called again.
				if (unitPurchaseAnchor.localScale.x < 0.01f)
				{
					releaseAllUnitPreviews();
					SetLocalScaleX(unitPurchaseAnchor, 0);
					SetLocalPositionZ(unitPurchaseAnchor, 5.2f);
				}
				SetLocalScaleZ(unitPurchaseAnchor, unitPurchaseAnchor.localScale.x);
				SetLocalScaleY(unitPurchaseAnchor, unitPurchaseAnchor.localScale.x);
			}
		}
		
		
		// The shared backdrop dims to alpha 0.7 for either the purchase window or the corner menu.
		// It fades out only when both are closed, and its renderer is disabled at 0.
		if ((showUnitPurchaseWindow && unitPurchaseBG.material.color.a < 0.7f) || (cornerMenuOpen && unitPurchaseBG.material.color.a < 0.7f)) 
		{
			if (!unitPurchaseBG.enabled) unitPurchaseBG.enabled = true;
			SetAlpha(unitPurchaseBG.material, unitPurchaseBG.material.color.a + Time.deltaTime * 4f);
			if (unitPurchaseBG.material.color.a > 0.7f) SetAlpha(unitPurchaseBG.material, 0.7f); 
		}
		
		else if (!cornerMenuOpen && !showUnitPurchaseWindow)
		{
			if (unitPurchaseBG.material.color.a > 0)
			{
				SetAlpha(unitPurchaseBG.material, unitPurchaseBG.material.color.a - Time.deltaTime * 4f);
				if (unitPurchaseBG.material.color.a <= 0) 
				{
					SetAlpha(unitPurchaseBG.material, 0);
					unitPurchaseBG.enabled = false;
				}
			}
		}
		
		
		if (showUnitPrice) 
		{
			// The price tag moves along z between 0 and -1.39 rather than along x or y.
			if (unitPriceAnchor.localPosition.z > -1.39f)
			{
				SetLocalPositionZ(unitPriceAnchor, Mathf.Lerp (unitPriceAnchor.localPosition.z, -1.39f, Time.deltaTime * 15));
				if (unitPriceAnchor.localPosition.z < -1.385f)
				SetLocalPositionZ(unitPriceAnchor, -1.39f);
			}
		}
		
		else if (!showUnitPrice)
		{
			if (unitPriceAnchor.localPosition.z < 0)
			{
				SetLocalPositionZ(unitPriceAnchor, Mathf.Lerp (unitPriceAnchor.localPosition.z, 0, Time.deltaTime * 10f));
				if (unitPriceAnchor.localPosition.z > -0.01f)
				SetLocalPositionZ(unitPriceAnchor, 0);
			}
		}
		
		
		// The cash counter speed is 400 plus 0.6 per unit of gap, so large changes still finish
		// quickly. Example: displaying 0 with money 1000 gives speed 1000, and at 60 fps
		// (int)(16.67) = 16 on the first frame.
		var animationSpeed = 400f;
		
		if (cashDisplayCurrent < money[activeFaction-1])
		{
			animationSpeed = 400f + ((money[activeFaction-1] - cashDisplayCurrent) * 0.6f);
			cashDisplayCurrent = (int)(cashDisplayCurrent + Time.deltaTime * animationSpeed);
			
			// The clamp stops overshoot, so the two branches cannot alternate around the target.
			if (cashDisplayCurrent > money[activeFaction-1]) cashDisplayCurrent = money[activeFaction-1];
		}
		
		if (cashDisplayCurrent > money[activeFaction-1])
		{
			animationSpeed = 400f + ((cashDisplayCurrent - money[activeFaction-1]) * 0.6f);
			cashDisplayCurrent = (int)(cashDisplayCurrent - Time.deltaTime * animationSpeed);
			
			if (cashDisplayCurrent < money[activeFaction-1]) cashDisplayCurrent = money[activeFaction-1];
		}

		
		cashText[0].text = "$" + cashDisplayCurrent;
		// The second text mirrors the first, so both always show the same string.
		cashText[1].text = cashText[0].text;
		
		
		animatePortraits();
		
		
		if (turnWarmup)
		{
			// During turn warmup, the portrait alpha is read from portraitSpriteOpacity's x scale,
			// which serves as an animated value. The portrait is hidden when that scale is 0 or
			// the faction has no legend.
			if (legends[activeFaction-1] != LegendEnum.empty && portraitSpriteOpacity.localScale.x > 0)
			{
				if (!portraitSpriteRenderer.enabled) portraitSpriteRenderer.enabled = true;
				
				SetAlpha(portraitSpriteRenderer.material, portraitSpriteOpacity.localScale.x);
			}
			
			else portraitSpriteRenderer.enabled = false;
		}
		
		
		
		// star glows
		for (var i = 0; i < starGlows.Length; i++)
		{
			// Star glows fade at 4 per second and disable at 0. Unlike levelUpGlow, their alpha is
			// not restored here.
			if (starGlows[i].enabled)
			{
				SetAlpha(starGlows[i].material, starGlows[i].material.color.a - Time.deltaTime * 4);
				if (starGlows[i].material.color.a <= 0) starGlows[i].enabled = false;
			}
		}
	}
	
	
	/// <summary>
	/// The six transform setters share one pattern: they copy the vector, replace one axis and
	/// assign it back, since editing localPosition or localScale directly would change only a copy.
	/// </summary>
	static void SetLocalPositionX (Transform target, float value)
	{
		Vector3 position = target.localPosition;
		position.x = value;
		target.localPosition = position;
	}
	
	static void SetLocalPositionY (Transform target, float value)
	{
		Vector3 position = target.localPosition;
		position.y = value;
		target.localPosition = position;
	}
	
	static void SetLocalPositionZ (Transform target, float value)
	{
		Vector3 position = target.localPosition;
		position.z = value;
		target.localPosition = position;
	}
	
	static void SetLocalScaleX (Transform target, float value)
	{
		Vector3 scale = target.localScale;
		scale.x = value;
		target.localScale = scale;
	}
	
	static void SetLocalScaleY (Transform target, float value)
	{
		Vector3 scale = target.localScale;
		scale.y = value;
		target.localScale = scale;
	}
	
	static void SetLocalScaleZ (Transform target, float value)
	{
		Vector3 scale = target.localScale;
		scale.z = value;
		target.localScale = scale;
	}
	
	/// <summary>
	/// Color is copied, its alpha replaced and the color written back. Values above 1, such as 1.5,
	/// are stored as given.
	/// </summary>
	static void SetAlpha (Material material, float alpha)
	{
		Color color = material.color;
		color.a = alpha;
		material.color = color;
	}

}
