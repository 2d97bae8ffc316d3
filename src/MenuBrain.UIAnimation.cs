/*
 * Advances every menu animation by one frame, driven by flags and counters held elsewhere on
 * MenuBrain. Each block reads its flag and moves position, scale, camera size or material colour
 * part of the way toward a target. Hidden elements are pushed back along z, shrunk to zero, or
 * have their renderer disabled. Most easing uses Mathf.Lerp(current, target, rate *
 * Time.deltaTime), which covers a fixed fraction of the remaining gap each frame. Fades change
 * alpha by a fixed amount per second. Nothing finishes in one call, so the method has to run
 * repeatedly, once per frame, for any transition to complete.
 */
using UnityEngine;

public partial class MenuBrain : MonoBehaviour
{
    /// <summary>
    /// The blocks do not depend on one another, with two exceptions. Portrait renderer colours can
    /// be written by the fade-middle, selected and swipe blocks in the same frame. The side marker
    /// is placed only after the camera size for the frame has been set.
    /// </summary>
    public virtual void UIAnimation()
    {
        // invalidGameWarning works as a countdown in seconds. While it is positive the warning
        // sits at z -2.09, and the timer drops by the frame time. Setting it to 2, for example,
        // keeps the text in place for about two seconds before the else branch moves it back to z
        // -50.
        if (invalidGameWarning > 0)
        {
            invalidGameWarning -= Time.deltaTime;
            Vector3 warningPosition = invalidGameText.localPosition;
            warningPosition.z = -2.09f;
            invalidGameText.localPosition = warningPosition;
        }
        else if (invalidGameText.localPosition.z != -50)
        {
            Vector3 warningPosition = invalidGameText.localPosition;
            warningPosition.z = -50f;
            invalidGameText.localPosition = warningPosition;
        }

        // Mathf.Lerp clamps its fraction to 0..1. At 60 fps, 14 * deltaTime is about 0.233, so
        // each frame closes roughly 23% of the remaining gap to 0.1 or -10. The value only
        // approaches the target, so the matching guard keeps the block running for many frames.
        if (selectedCustomLegend != null && detailButtonGroup.localPosition.y < 0.1f)
        {
            Vector3 detailPosition = detailButtonGroup.localPosition;
            detailPosition.y = Mathf.Lerp(detailPosition.y, 0.1f, 14f * Time.deltaTime);
            detailButtonGroup.localPosition = detailPosition;
        }
        else if (selectedCustomLegend == null && detailButtonGroup.localPosition.y > -10)
        {
            Vector3 detailPosition = detailButtonGroup.localPosition;
            detailPosition.y = Mathf.Lerp(detailPosition.y, -10f, 14f * Time.deltaTime);
            detailButtonGroup.localPosition = detailPosition;
        }

        // Showing the toast brings its root to z 0 and grows the animator uniformly toward scale
        // 1. Hiding snaps the scale straight to zero and moves the root to z -50, so every
        // reopening starts again from nothing and grows.
        if (showToastWindow)
        {
            if (toastScaleRoot.localPosition.z != 0)
            {
                Vector3 toastPosition = toastScaleRoot.localPosition;
                toastPosition.z = 0f;
                toastScaleRoot.localPosition = toastPosition;
            }
            if (toastAnimator.localScale.x < 1)
            {
                Vector3 toastScale = toastAnimator.localScale;
                toastScale.x = Mathf.Lerp(toastScale.x, 1f, Time.deltaTime * 14f);
                // y and z copy the eased x so the toast grows uniformly from a single eased value.
                toastScale.y = toastScale.x;
                toastScale.z = toastScale.x;
                toastAnimator.localScale = toastScale;
            }
        }
        else
        {
            if (toastScaleRoot.localPosition.z != -50)
            {
                Vector3 toastPosition = toastScaleRoot.localPosition;
                toastPosition.z = -50f;
                toastScaleRoot.localPosition = toastPosition;
            }
            if (toastAnimator.localScale.x > 0)
            {
                toastAnimator.localScale = new Vector3(0f, 0f, 0f);
            }
        }

        // -360 degrees times the frame time gives one full turn per second around z, whatever the
        // frame rate. spinny is used without a null check; spinny2 and spinny3 may be absent.
        spinny.Rotate(new Vector3(0f, 0f, -360f * Time.deltaTime));
        if (spinny2 != null)
        {
            spinny2.Rotate(new Vector3(0f, 0f, -360f * Time.deltaTime));
        }
        if (spinny3 != null)
        {
            spinny3.Rotate(new Vector3(0f, 0f, -360f * Time.deltaTime));
        }

        // While enabled, the success image loses 4 alpha per second, so a fully opaque image fades
        // in a quarter second. Alpha is then clamped to 0 and the renderer disabled. Showing it
        // again needs both the alpha raised and the renderer re-enabled.
        if (purchaseSuccess.enabled)
        {
            Color successColor = purchaseSuccess.material.color;
            successColor.a -= Time.deltaTime * 4f;
            purchaseSuccess.material.color = successColor;
            if (purchaseSuccess.material.color.a <= 0)
            {
                successColor = purchaseSuccess.material.color;
                successColor.a = 0f;
                purchaseSuccess.material.color = successColor;
                purchaseSuccess.enabled = false;
            }
        }

        // State 2 eases the boost button to (0, 0.7) at full size. State 1 eases it to (4.52,
        // 2.91) at 0.8 scale. State 0 snaps it to y -50 at 0.8 scale with no easing. Any other
        // value leaves the button where it is.
        if (IAPbuttonState == 2)
        {
            boostButton.localPosition = Vector3.Lerp(boostButton.localPosition, new Vector3(0f, 0.7f, 0f), Time.deltaTime * 14f);
            boostButton.localScale = Vector3.Lerp(boostButton.localScale, Vector3.one, Time.deltaTime * 14f);
        }
        else if (IAPbuttonState == 1)
        {
            boostButton.localPosition = Vector3.Lerp(boostButton.localPosition, new Vector3(4.52f, 2.91f, 0f), Time.deltaTime * 14f);
            boostButton.localScale = Vector3.Lerp(boostButton.localScale, new Vector3(0.8f, 0.8f, 0.8f), Time.deltaTime * 14f);
        }
        else if (IAPbuttonState == 0)
        {
            boostButton.localPosition = new Vector3(4.52f, -50f, 0f);
            boostButton.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }

        // Only growth toward 1.4 happens here; when the flag clears, nothing in this method
        // shrinks the chapter text back.
        if (cinematicMode)
        {
            Vector3 chapterScale = chapterTextRoot.localScale;
            chapterScale.x = Mathf.Lerp(chapterScale.x, 1.4f, Time.deltaTime * 10f);
            chapterScale.y = chapterScale.x;
            chapterScale.z = chapterScale.x;
            chapterTextRoot.localScale = chapterScale;
        }

        // The scroll target is clamped before easing, and the clamp is written back into
        // mapTargetPosition so the stored target stays in range. Legend mode allows x from
        // -(DB.maxLevel - 1) * 2 up to 0. Otherwise the range is -(totalMapNodes - 1) * 3 up to 0.
        // For example, with 5 nodes a target of -20 becomes -12, and a target of 1 becomes 0.
        if (showMissionSelect)
        {
            if (mapTargetPosition.x > 0)
            {
                mapTargetPosition.x = 0f;
            }
            if (legendMode)
            {
                if (mapTargetPosition.x < (DB.maxLevel - 1) * -2)
                {
                    mapTargetPosition.x = (DB.maxLevel - 1) * -2;
                }
            }
            else if (mapTargetPosition.x < (totalMapNodes - 1) * -3)
            {
                mapTargetPosition.x = (totalMapNodes - 1) * -3;
            }
            Vector3 mapPosition = missionMapRoot.localPosition;
            // The map root then covers about a quarter of the gap per frame at 60 fps, with a rate
            // of 15 per second.
            mapPosition.x = Mathf.Lerp(mapPosition.x, mapTargetPosition.x, 15 * Time.deltaTime);
            missionMapRoot.localPosition = mapPosition;
        }

        // Portrait 2 fades at 4 * swipeSpeed alpha per second and is disabled once alpha reaches
        // 0. The alpha > 0 guard then stops further writes.
        if (fadeMiddleLegend && legendSelectPortraitRenderers[2].material.color.a > 0)
        {
            Color middleColor = legendSelectPortraitRenderers[2].material.color;
            middleColor.a -= Time.deltaTime * 4f * swipeSpeed;
            legendSelectPortraitRenderers[2].material.color = middleColor;
            if (legendSelectPortraitRenderers[2].material.color.a <= 0)
            {
                middleColor = legendSelectPortraitRenderers[2].material.color;
                middleColor.a = 0f;
                legendSelectPortraitRenderers[2].material.color = middleColor;
                legendSelectPortraitRenderers[2].enabled = false;
            }
        }

        // While a legend is selected, portraits 1 and 3 fade out at 6 * swipeSpeed per second and
        // are disabled at zero. Portrait 2 is dimmed instead of faded: its red channel drops 3 per
        // second to a floor of 0.5, so from 1 it takes about a sixth of a second.
        if (legendSelected)
        {
            if (legendSelectPortraitRenderers[1].material.color.a > 0)
            {
                Color color = legendSelectPortraitRenderers[1].material.color;
                color.a -= Time.deltaTime * 6f * swipeSpeed;
                legendSelectPortraitRenderers[1].material.color = color;
                if (legendSelectPortraitRenderers[1].material.color.a <= 0)
                {
                    color = legendSelectPortraitRenderers[1].material.color;
                    color.a = 0f;
                    legendSelectPortraitRenderers[1].material.color = color;
                    legendSelectPortraitRenderers[1].enabled = false;
                }
            }
            if (legendSelectPortraitRenderers[3].material.color.a > 0)
            {
                Color color = legendSelectPortraitRenderers[3].material.color;
                color.a -= Time.deltaTime * 6f * swipeSpeed;
                legendSelectPortraitRenderers[3].material.color = color;
                if (legendSelectPortraitRenderers[3].material.color.a <= 0)
                {
                    color = legendSelectPortraitRenderers[3].material.color;
                    color.a = 0f;
                    legendSelectPortraitRenderers[3].material.color = color;
                    legendSelectPortraitRenderers[3].enabled = false;
                }
            }
            // Red is clamped to 0.5 first and then copied into green and blue. This keeps the tint
            // a neutral grey multiplier that ends at exactly (0.5, 0.5, 0.5).
            if (legendSelectPortraitRenderers[2].material.color.r > 0.5f)
            {
                Color color = legendSelectPortraitRenderers[2].material.color;
                color.r -= Time.deltaTime * 3f;
                legendSelectPortraitRenderers[2].material.color = color;
                if (legendSelectPortraitRenderers[2].material.color.r < 0.5f)
                {
                    color = legendSelectPortraitRenderers[2].material.color;
                    color.r = 0.5f;
                    legendSelectPortraitRenderers[2].material.color = color;
                }
                color = legendSelectPortraitRenderers[2].material.color;
                color.g = color.r;
                color.b = color.r;
                legendSelectPortraitRenderers[2].material.color = color;
            }
        }

        // Left swipes take precedence when both swipe flags are set. Each portrait eases toward a
        // slot. Portrait 4 goes to the right side (x 2.75, scale 0.7) and fades in. Portrait 1
        // goes to x -3.5 at scale 0.4 and fades out. Portrait 2 goes to the left side and darkens
        // to 0.25. Portrait 3 takes the centre (x 0, z 0.16, scale 0.82) with brightness 0.5.
        // Nothing here clears the flag or reorders the arrays; values just converge.
        if (swipingLeft)
        {
            // Both steps scale with swipeSpeed. At 60 fps with swipeSpeed 1, moveStep is about
            // 0.133, closing 13% of each gap per frame. fadeStep is 0.1, so a full alpha fade
            // takes ten frames. Because Lerp clamps its fraction, a large swipeSpeed or a long
            // frame snaps positions straight to their slots.
            float moveStep = Time.deltaTime * 8f * swipeSpeed;
            float fadeStep = Time.deltaTime * 6f * swipeSpeed;

            Vector3 scale = legendSelectPortraits[4].localScale;
            scale.x = Mathf.Lerp(scale.x, 0.7f, moveStep);
            // Scale is kept uniform by copying the eased x into y and z, the same pattern used for
            // every portrait below.
            scale.y = scale.x;
            scale.z = scale.x;
            legendSelectPortraits[4].localScale = scale;
            Vector3 position = legendSelectPortraits[4].localPosition;
            position.x = Mathf.Lerp(position.x, 2.75f, moveStep);
            position.z = Mathf.Lerp(position.z, 0.39f, moveStep);
            legendSelectPortraits[4].localPosition = position;

            scale = legendSelectPortraits[1].localScale;
            scale.x = Mathf.Lerp(scale.x, 0.4f, moveStep);
            scale.y = scale.x;
            scale.z = scale.x;
            legendSelectPortraits[1].localScale = scale;
            position = legendSelectPortraits[1].localPosition;
            position.x = Mathf.Lerp(position.x, -3.5f, moveStep);
            position.z = Mathf.Lerp(position.z, 0.5f, moveStep);
            legendSelectPortraits[1].localPosition = position;

            scale = legendSelectPortraits[2].localScale;
            scale.x = Mathf.Lerp(scale.x, 0.7f, moveStep);
            scale.y = scale.x;
            scale.z = scale.x;
            legendSelectPortraits[2].localScale = scale;
            position = legendSelectPortraits[2].localPosition;
            position.x = Mathf.Lerp(position.x, -2.75f, moveStep);
            position.z = Mathf.Lerp(position.z, 0.39f, moveStep);
            legendSelectPortraits[2].localPosition = position;
            Color color = legendSelectPortraitRenderers[2].material.color;
            color.r = Mathf.Lerp(color.r, 0.25f, fadeStep);
            color.g = color.r;
            color.b = color.r;
            legendSelectPortraitRenderers[2].material.color = color;

            scale = legendSelectPortraits[3].localScale;
            scale.x = Mathf.Lerp(scale.x, 0.82f, moveStep);
            scale.y = scale.x;
            scale.z = scale.x;
            legendSelectPortraits[3].localScale = scale;
            position = legendSelectPortraits[3].localPosition;
            position.x = Mathf.Lerp(position.x, 0f, moveStep);
            position.z = Mathf.Lerp(position.z, 0.16f, moveStep);
            legendSelectPortraits[3].localPosition = position;
            color = legendSelectPortraitRenderers[3].material.color;
            color.r = Mathf.Lerp(color.r, 0.5f, fadeStep);
            color.g = color.r;
            color.b = color.r;
            legendSelectPortraitRenderers[3].material.color = color;

            if (legendSelectPortraitRenderers[1].material.color.a > 0)
            {
                color = legendSelectPortraitRenderers[1].material.color;
                color.a -= fadeStep;
                legendSelectPortraitRenderers[1].material.color = color;
                if (legendSelectPortraitRenderers[1].material.color.a <= 0)
                {
                    color = legendSelectPortraitRenderers[1].material.color;
                    color.a = 0f;
                    legendSelectPortraitRenderers[1].material.color = color;
                    legendSelectPortraitRenderers[1].enabled = false;
                }
            }
            // The renderer is enabled before alpha rises so the incoming portrait appears as soon
            // as the fade starts. Alpha is capped at 1 so the a < 1 guard ends the fade.
            if (legendSelectPortraitRenderers[4].material.color.a < 1)
            {
                if (!legendSelectPortraitRenderers[4].enabled)
                {
                    legendSelectPortraitRenderers[4].enabled = true;
                }
                color = legendSelectPortraitRenderers[4].material.color;
                color.a += fadeStep;
                legendSelectPortraitRenderers[4].material.color = color;
                if (legendSelectPortraitRenderers[4].material.color.a > 1)
                {
                    color = legendSelectPortraitRenderers[4].material.color;
                    color.a = 1f;
                    legendSelectPortraitRenderers[4].material.color = color;
                }
            }
        }
        else if (swipingRight)
        {
            // Mirror of the left swipe with the same step rates. Portrait 0 comes to x -2.75 and
            // fades in. Portrait 3 leaves to x 3.5 at scale 0.4 and fades out. Portrait 2 moves to
            // x 2.75 and darkens to 0.25. Portrait 1 takes the centre with brightness 0.5.
            float moveStep = Time.deltaTime * 8f * swipeSpeed;
            float fadeStep = Time.deltaTime * 6f * swipeSpeed;

            Vector3 scale = legendSelectPortraits[0].localScale;
            scale.x = Mathf.Lerp(scale.x, 0.7f, moveStep);
            scale.y = scale.x;
            scale.z = scale.x;
            legendSelectPortraits[0].localScale = scale;
            Vector3 position = legendSelectPortraits[0].localPosition;
            position.x = Mathf.Lerp(position.x, -2.75f, moveStep);
            position.z = Mathf.Lerp(position.z, 0.39f, moveStep);
            legendSelectPortraits[0].localPosition = position;

            scale = legendSelectPortraits[3].localScale;
            scale.x = Mathf.Lerp(scale.x, 0.4f, moveStep);
            scale.y = scale.x;
            scale.z = scale.x;
            legendSelectPortraits[3].localScale = scale;
            position = legendSelectPortraits[3].localPosition;
            position.x = Mathf.Lerp(position.x, 3.5f, moveStep);
            position.z = Mathf.Lerp(position.z, 0.5f, moveStep);
            legendSelectPortraits[3].localPosition = position;

            scale = legendSelectPortraits[2].localScale;
            scale.x = Mathf.Lerp(scale.x, 0.7f, moveStep);
            scale.y = scale.x;
            scale.z = scale.x;
            legendSelectPortraits[2].localScale = scale;
            position = legendSelectPortraits[2].localPosition;
            position.x = Mathf.Lerp(position.x, 2.75f, moveStep);
            position.z = Mathf.Lerp(position.z, 0.39f, moveStep);
            legendSelectPortraits[2].localPosition = position;
            Color color = legendSelectPortraitRenderers[2].material.color;
            color.r = Mathf.Lerp(color.r, 0.25f, fadeStep);
            color.g = color.r;
            color.b = color.r;
            legendSelectPortraitRenderers[2].material.color = color;

            scale = legendSelectPortraits[1].localScale;
            scale.x = Mathf.Lerp(scale.x, 0.82f, moveStep);
            scale.y = scale.x;
            scale.z = scale.x;
            legendSelectPortraits[1].localScale = scale;
            position = legendSelectPortraits[1].localPosition;
            position.x = Mathf.Lerp(position.x, 0f, moveStep);
            position.z = Mathf.Lerp(position.z, 0.16f, moveStep);
            legendSelectPortraits[1].localPosition = position;
            color = legendSelectPortraitRenderers[1].material.color;
            color.r = Mathf.Lerp(color.r, 0.5f, fadeStep);
            color.g = color.r;
            color.b = color.r;
            legendSelectPortraitRenderers[1].material.color = color;

            if (legendSelectPortraitRenderers[3].material.color.a > 0)
            {
                color = legendSelectPortraitRenderers[3].material.color;
                color.a -= fadeStep;
                legendSelectPortraitRenderers[3].material.color = color;
                if (legendSelectPortraitRenderers[3].material.color.a <= 0)
                {
                    color = legendSelectPortraitRenderers[3].material.color;
                    color.a = 0f;
                    legendSelectPortraitRenderers[3].material.color = color;
                    legendSelectPortraitRenderers[3].enabled = false;
                }
            }
            // Portrait 0 is re-enabled before its alpha rises and is capped at 1, as portrait 4 is
            // in the left swipe.
            if (legendSelectPortraitRenderers[0].material.color.a < 1)
            {
                if (!legendSelectPortraitRenderers[0].enabled)
                {
                    legendSelectPortraitRenderers[0].enabled = true;
                }
                color = legendSelectPortraitRenderers[0].material.color;
                color.a += fadeStep;
                legendSelectPortraitRenderers[0].material.color = color;
                if (legendSelectPortraitRenderers[0].material.color.a > 1)
                {
                    color = legendSelectPortraitRenderers[0].material.color;
                    color.a = 1f;
                    legendSelectPortraitRenderers[0].material.color = color;
                }
            }
        }

        // Showing the menu restores z to 0, because hiding moved it to -15, and grows the scale at
        // rate 15.
        if (showLegendSelect)
        {
            if (legendSelectMenuScaleRoot.localPosition.z != 0)
            {
                Vector3 menuPosition = legendSelectMenuScaleRoot.localPosition;
                menuPosition.z = 0f;
                legendSelectMenuScaleRoot.localPosition = menuPosition;
            }
            if (legendSelectMenuScaleRoot.localScale.x < 1)
            {
                Vector3 menuScale = legendSelectMenuScaleRoot.localScale;
                menuScale.x = Mathf.Lerp(menuScale.x, 1f, Time.deltaTime * 15f);
                // Without the snap, Lerp would only creep toward 1, and the x < 1 guard would keep
                // this block running.
                if (menuScale.x >= 0.999f)
                {
                    menuScale.x = 1f;
                }
                menuScale.y = menuScale.x;
                menuScale.z = menuScale.x;
                legendSelectMenuScaleRoot.localScale = menuScale;
            }
        }
        else if (legendSelectMenuScaleRoot.localScale.x > 0)
        {
            Vector3 menuScale = legendSelectMenuScaleRoot.localScale;
            // Shrinking uses a faster rate of 22 and snaps to zero at 0.15. At 60 fps the fraction
            // is about 0.367, so scale runs 1, 0.633, 0.401, 0.254, 0.161, 0.102. The fifth frame
            // snaps it to 0 and sends the root to z -15.
            menuScale.x = Mathf.Lerp(menuScale.x, 0f, Time.deltaTime * 22f);
            if (menuScale.x <= 0.15f)
            {
                menuScale.x = 0f;
                Vector3 menuPosition = legendSelectMenuScaleRoot.localPosition;
                menuPosition.z = -15f;
                legendSelectMenuScaleRoot.localPosition = menuPosition;
            }
            menuScale.y = menuScale.x;
            menuScale.z = menuScale.x;
            legendSelectMenuScaleRoot.localScale = menuScale;
        }

        // All items slide in to x 2.1 together and snap once within 0.002 of it, which ends the <
        // 2.1 guard.
        if (showMainMenu)
        {
            for (int i = 0; i < mainMenuTransforms.Length; i++)
            {
                if (mainMenuTransforms[i].localPosition.x < 2.1f)
                {
                    Vector3 itemPosition = mainMenuTransforms[i].localPosition;
                    itemPosition.x = Mathf.Lerp(itemPosition.x, 2.1f, Time.deltaTime * 10f);
                    if (itemPosition.x >= 2.098f)
                    {
                        itemPosition.x = 2.1f;
                    }
                    mainMenuTransforms[i].localPosition = itemPosition;
                }
            }
        }
        else
        {
            // Hiding sends item i to x -2 - i, so the items stagger leftward: item 0 rests at -2
            // and item 3 at -5. The snap within 0.01 ends each item's movement.
            for (int i = 0; i < mainMenuTransforms.Length; i++)
            {
                if (mainMenuTransforms[i].localPosition.x > -2 - i)
                {
                    Vector3 itemPosition = mainMenuTransforms[i].localPosition;
                    itemPosition.x = Mathf.Lerp(itemPosition.x, -2 - i, Time.deltaTime * 10f);
                    if (itemPosition.x <= -2 - i + 0.01f)
                    {
                        itemPosition.x = -2 - i;
                    }
                    mainMenuTransforms[i].localPosition = itemPosition;
                }
            }
        }

        // The prompt fades in at 0.5 alpha per second to a ceiling of 0.5, taking one second from
        // zero. It fades out at 1 per second and disables its renderer on reaching 0.
        if (showTapToContinue)
        {
            if (tapToContinueText.material.color.a < 0.5f)
            {
                if (!tapToContinueText.enabled)
                {
                    tapToContinueText.enabled = true;
                }
                Color tapColor = tapToContinueText.material.color;
                tapColor.a += Time.deltaTime * 0.5f;
                if (tapColor.a >= 0.5f)
                {
                    tapColor.a = 0.5f;
                }
                tapToContinueText.material.color = tapColor;
            }
        }
        else if (tapToContinueText.material.color.a > 0)
        {
            Color tapColor = tapToContinueText.material.color;
            tapColor.a -= Time.deltaTime;
            if (tapColor.a <= 0)
            {
                tapColor.a = 0f;
                tapToContinueText.material.color = tapColor;
                tapToContinueText.enabled = false;
            }
            else
            {
                tapToContinueText.material.color = tapColor;
            }
        }

        // Dimming moves the art's alpha toward 0.5 at 1.5 per second, taking a third of a second
        // from full opacity. Undimming raises it back to 1. Both directions clamp at their limit
        // so the guards stop.
        if (partialDim)
        {
            if (lostFrontierArt.material.color.a > 0.5f)
            {
                Color artColor = lostFrontierArt.material.color;
                artColor.a -= Time.deltaTime * 1.5f;
                if (artColor.a < 0.5f)
                {
                    artColor.a = 0.5f;
                }
                lostFrontierArt.material.color = artColor;
            }
        }
        else if (lostFrontierArt.material.color.a < 1f)
        {
            Color artColor = lostFrontierArt.material.color;
            artColor.a += Time.deltaTime * 1.5f;
            if (artColor.a > 1f)
            {
                artColor.a = 1f;
            }
            lostFrontierArt.material.color = artColor;
        }

        // A smaller orthographic size shows less of the world, so zoom eases toward one unit below
        // defaultOrthoSize. Otherwise it eases back to the default, at rate 2.1 per second either
        // way.
        if (zoom)
        {
            cameraLens.orthographicSize = Mathf.Lerp(cameraLens.orthographicSize, defaultOrthoSize - 1, Time.deltaTime * 2.1f);
        }
        else
        {
            cameraLens.orthographicSize = Mathf.Lerp(cameraLens.orthographicSize, defaultOrthoSize, Time.deltaTime * 2.1f);
        }

        // Runs after the camera size is set for this frame. Viewport (0, 0.5) is the left edge at
        // mid-height, so side keeps tracking the visible edge while the zoom changes.
        side.position = cameraLens.ViewportToWorldPoint(new Vector3(0f, 0.5f, 0f));

        // The title fades in at 1 alpha per second and slides right to x -3.55 at rate 4, snapping
        // within 0.01.
        if (showLostFrontier)
        {
            if (lostFrontierTextRenderer.material.color.a < 1)
            {
                Color titleColor = lostFrontierTextRenderer.material.color;
                titleColor.a += Time.deltaTime;
                lostFrontierTextRenderer.material.color = titleColor;
                if (!lostFrontierTextRenderer.enabled)
                {
                    lostFrontierTextRenderer.enabled = true;
                }
            }
            if (lostFrontierText.localPosition.x < -3.55f)
            {
                Vector3 titlePosition = lostFrontierText.localPosition;
                titlePosition.x = Mathf.Lerp(titlePosition.x, -3.55f, Time.deltaTime * 4f);
                if (titlePosition.x >= -3.56f)
                {
                    titlePosition.x = -3.55f;
                }
                lostFrontierText.localPosition = titlePosition;
            }
        }
        else
        {
            // Hiding fades the title at 2.5 per second and disables its renderer once alpha is at
            // or below 0. It then slides to x -5 at the faster rate of 8, snapping at -4.99.
            if (lostFrontierTextRenderer.material.color.a > 0)
            {
                Color titleColor = lostFrontierTextRenderer.material.color;
                titleColor.a -= Time.deltaTime * 2.5f;
                lostFrontierTextRenderer.material.color = titleColor;
                if (lostFrontierTextRenderer.material.color.a <= 0)
                {
                    lostFrontierTextRenderer.enabled = false;
                }
            }
            if (lostFrontierText.localPosition.x > -5f)
            {
                Vector3 titlePosition = lostFrontierText.localPosition;
                titlePosition.x = Mathf.Lerp(titlePosition.x, -5f, Time.deltaTime * 8f);
                if (titlePosition.x <= -4.99f)
                {
                    titlePosition.x = -5f;
                }
                lostFrontierText.localPosition = titlePosition;
            }
        }
    }
}
