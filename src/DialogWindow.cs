/*
 * Lays out a stretchable dialog frame every frame, in the editor as well as in play: parchment
 * pieces, two poles, wooden bars and an optional banner are placed and stretched on the x-z plane
 * around parchment pieces 0 and 8, which redraw reads but never moves. Update only calls redraw,
 * which must run its steps in this order because most pieces take their position from pieces set
 * just before them. Each stretch follows one pattern: reset that axis scale to 1, measure the
 * renderer bounds, then divide the gap to cover by the measured size.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class DialogWindow : MonoBehaviour
{
    /// <summary>
    /// Parchment pieces, read at every index from 0 to 8, so at least nine entries are needed; each
    /// index matches the same index in parchmentRenderer.
    /// </summary>
    public Transform[] parchmentTransform;

    /// <summary>
    /// These bounds supply the widths (x) and depths (z) used to place and stretch the matching
    /// transforms.
    /// </summary>
    public SpriteRenderer[] parchmentRenderer;

    public Transform[] poleTransform;

    /// <summary>
    /// Only index 0 is read, to size pole 0; pole 1 copies pole 0's scale.
    /// </summary>
    public Renderer[] poleRenderer;

    /// <summary>
    /// Wooden bars, indexes 0 to 5: bars 0, 1 and 2 form a run near piece 0's z and bars 3, 4 and 5
    /// a run near piece 8's z, with 1 and 4 stretched to fill each gap.
    /// </summary>
    public Transform[] longWoodTransform;

    public SpriteRenderer[] longWoodRenderer;

    /// <summary>
    /// Only localScale.x is read: every fixed offset in redraw is multiplied by it, so a 0.09 gap
    /// becomes 0.18 at group scale 2.
    /// </summary>
    public Transform groupParent;

    public Transform topBanner;

    /// <summary>
    /// Added in world space after the banner is aligned, so it shifts from the centred spot.
    /// </summary>
    public Vector3 topBannerOffset;

    public virtual void Update()
    {
        redraw();
    }

    public virtual void redraw()
    {
        Vector3 position;
        Vector3 scale;
        float distance;

        // Piece 1 starts at piece 0's right edge (piece 0's x plus its bounds width), on piece 0's
        // z.
        position = parchmentTransform[1].position;
        position.x = parchmentTransform[0].position.x + parchmentRenderer[0].bounds.size.x;
        parchmentTransform[1].position = position;
        position = parchmentTransform[1].position;
        position.z = parchmentTransform[0].position.z;
        parchmentTransform[1].position = position;

        // Piece 2 lines up with anchor 8 in x; it has to be placed before piece 1 is stretched
        // toward it.
        position = parchmentTransform[2].position;
        position.x = parchmentTransform[8].position.x;
        parchmentTransform[2].position = position;
        position = parchmentTransform[2].position;
        position.z = parchmentTransform[0].position.z;
        parchmentTransform[2].position = position;

        // Scale is reset to 1 first because bounds include the current scale; without it the
        // divisor would be last frame's stretched width and the result would compound each frame.
        // Example: a 0.5-wide sprite and a gap of 3 give scale 6, making the piece as wide as the
        // gap.
        scale = parchmentTransform[1].localScale;
        scale.x = 1;
        parchmentTransform[1].localScale = scale;
        // Abs keeps the scale positive whichever side piece 2 lies on.
        distance = Mathf.Abs(parchmentTransform[2].position.x - parchmentTransform[1].position.x);
        scale = parchmentTransform[1].localScale;
        scale.x = distance / parchmentRenderer[1].bounds.size.x;
        parchmentTransform[1].localScale = scale;

        // Piece 3 sits below piece 0: same x, with z lowered by piece 0's depth.
        position = parchmentTransform[3].position;
        position.x = parchmentTransform[0].position.x;
        parchmentTransform[3].position = position;
        position = parchmentTransform[3].position;
        position.z = parchmentTransform[0].position.z - parchmentRenderer[0].bounds.size.z;
        parchmentTransform[3].position = position;

        // Local y scale is derived from world z extents, the axis along which this piece must
        // reach anchor 8's z.
        scale = parchmentTransform[3].localScale;
        scale.y = 1;
        parchmentTransform[3].localScale = scale;
        distance = Mathf.Abs(parchmentTransform[8].position.z - parchmentTransform[3].position.z);
        scale = parchmentTransform[3].localScale;
        scale.y = distance / parchmentRenderer[3].bounds.size.z;
        parchmentTransform[3].localScale = scale;

        // Piece 6 takes piece 0's x and anchor 8's z.
        position = parchmentTransform[6].position;
        position.x = parchmentTransform[0].position.x;
        parchmentTransform[6].position = position;
        position = parchmentTransform[6].position;
        position.z = parchmentTransform[8].position.z;
        parchmentTransform[6].position = position;

        // Piece 7 reads piece 1's x, so piece 1 must be placed first; it is then stretched in x to
        // anchor 8.
        position = parchmentTransform[7].position;
        position.x = parchmentTransform[1].position.x;
        parchmentTransform[7].position = position;
        position = parchmentTransform[7].position;
        position.z = parchmentTransform[8].position.z;
        parchmentTransform[7].position = position;

        scale = parchmentTransform[7].localScale;
        scale.x = 1;
        parchmentTransform[7].localScale = scale;
        distance = Mathf.Abs(parchmentTransform[8].position.x - parchmentTransform[7].position.x);
        scale = parchmentTransform[7].localScale;
        scale.x = distance / parchmentRenderer[7].bounds.size.x;
        parchmentTransform[7].localScale = scale;

        // Piece 5 takes piece 2's x and piece 3's z, so both must already be placed; it is
        // stretched along z to anchor 8.
        position = parchmentTransform[5].position;
        position.x = parchmentTransform[2].position.x;
        parchmentTransform[5].position = position;
        position = parchmentTransform[5].position;
        position.z = parchmentTransform[3].position.z;
        parchmentTransform[5].position = position;

        scale = parchmentTransform[5].localScale;
        scale.y = 1;
        parchmentTransform[5].localScale = scale;
        distance = Mathf.Abs(parchmentTransform[8].position.z - parchmentTransform[5].position.z);
        scale = parchmentTransform[5].localScale;
        scale.y = distance / parchmentRenderer[5].bounds.size.z;
        parchmentTransform[5].localScale = scale;

        // Piece 4 fills the middle: starting from piece 1's x and piece 3's z, it is stretched in
        // both axes toward anchor 8.
        position = parchmentTransform[4].position;
        position.x = parchmentTransform[1].position.x;
        parchmentTransform[4].position = position;
        position = parchmentTransform[4].position;
        position.z = parchmentTransform[3].position.z;
        parchmentTransform[4].position = position;

        scale = parchmentTransform[4].localScale;
        scale.y = 1;
        parchmentTransform[4].localScale = scale;
        distance = Mathf.Abs(parchmentTransform[4].position.z - parchmentTransform[8].position.z);
        scale = parchmentTransform[4].localScale;
        // The added 1.5 overscales the middle piece past the gap: a gap of two bounds depths gives
        // 3.5 instead of 2.
        scale.y = distance / parchmentRenderer[4].bounds.size.z + 1.5f;
        parchmentTransform[4].localScale = scale;

        // Only x is reset here, so the y stretch just computed is kept.
        scale = parchmentTransform[4].localScale;
        scale.x = 1;
        parchmentTransform[4].localScale = scale;
        distance = Mathf.Abs(parchmentTransform[8].position.x - parchmentTransform[4].position.x);
        scale = parchmentTransform[4].localScale;
        scale.x = distance / parchmentRenderer[4].bounds.size.x;
        parchmentTransform[4].localScale = scale;

        // Pole 0 stands left of piece 0 by a gap of 0.09 group units.
        position = poleTransform[0].position;
        position.x = parchmentTransform[0].position.x - 0.09f * groupParent.localScale.x;
        poleTransform[0].position = position;
        position = poleTransform[0].position;
        position.z = parchmentTransform[0].position.z;
        poleTransform[0].position = position;

        scale = poleTransform[0].localScale;
        scale.y = 1;
        poleTransform[0].localScale = scale;
        // The height covers piece 0's z to anchor 8's z plus anchor 8's own depth, so the pole
        // reaches that piece's far edge.
        distance = Mathf.Abs(parchmentTransform[0].position.z - parchmentTransform[8].position.z) + parchmentRenderer[8].bounds.size.z;
        scale = poleTransform[0].localScale;
        scale.y = distance / poleRenderer[0].bounds.size.z;
        poleTransform[0].localScale = scale;

        // Pole 1 mirrors pole 0, placed past piece 2's right edge.
        position = poleTransform[1].position;
        position.x = parchmentTransform[2].position.x + 0.09f * groupParent.localScale.x + parchmentRenderer[2].bounds.size.x;
        poleTransform[1].position = position;
        position = poleTransform[1].position;
        position.z = parchmentTransform[0].position.z;
        poleTransform[1].position = position;

        scale = poleTransform[1].localScale;
        // Copying pole 0's y scale gives both poles the same factor, so pole 0 must be stretched
        // before this.
        scale.y = poleTransform[0].localScale.y;
        poleTransform[1].localScale = scale;

        // Left end of the first bar run, offset left of piece 0 and forward in z by group-scaled
        // amounts.
        position = longWoodTransform[0].position;
        position.x = parchmentTransform[0].position.x - 0.32f * groupParent.localScale.x;
        longWoodTransform[0].position = position;
        position = longWoodTransform[0].position;
        position.z = parchmentTransform[0].position.z + 0.43f * groupParent.localScale.x;
        longWoodTransform[0].position = position;

        // Right end of that run, past piece 2's right edge.
        position = longWoodTransform[2].position;
        position.x = parchmentTransform[2].position.x + 0.02f * groupParent.localScale.x + parchmentRenderer[2].bounds.size.x;
        longWoodTransform[2].position = position;
        position = longWoodTransform[2].position;
        position.z = parchmentTransform[2].position.z + 0.43f * groupParent.localScale.x;
        longWoodTransform[2].position = position;

        // Bar 1 starts at bar 0's right edge and is stretched to bar 2 with the same reset,
        // measure and divide steps as the parchment.
        position = longWoodTransform[1].position;
        position.x = longWoodTransform[0].position.x + longWoodRenderer[0].bounds.size.x;
        longWoodTransform[1].position = position;
        position = longWoodTransform[1].position;
        position.z = longWoodTransform[0].position.z;
        longWoodTransform[1].position = position;

        scale = longWoodTransform[1].localScale;
        scale.x = 1;
        longWoodTransform[1].localScale = scale;
        distance = Mathf.Abs(longWoodTransform[2].position.x - longWoodTransform[1].position.x);
        scale = longWoodTransform[1].localScale;
        scale.x = distance / longWoodRenderer[1].bounds.size.x;
        longWoodTransform[1].localScale = scale;

        // Right end of the second bar run, offset from anchor 8.
        position = longWoodTransform[3].position;
        position.x = parchmentTransform[8].position.x + 0.67f * groupParent.localScale.x;
        longWoodTransform[3].position = position;
        position = longWoodTransform[3].position;
        position.z = parchmentTransform[8].position.z - 0.8f * groupParent.localScale.x;
        longWoodTransform[3].position = position;

        // Left end of that run, just left of piece 6's x, on bar 3's z.
        position = longWoodTransform[5].position;
        position.x = parchmentTransform[6].position.x - 0.02f * groupParent.localScale.x;
        longWoodTransform[5].position = position;
        position = longWoodTransform[5].position;
        position.z = longWoodTransform[3].position.z;
        longWoodTransform[5].position = position;

        // Bar 4 starts one bar-3 width left of bar 3 and stretches leftward to bar 5; Abs makes
        // the direction irrelevant to the scale.
        position = longWoodTransform[4].position;
        position.x = longWoodTransform[3].position.x - longWoodRenderer[3].bounds.size.x;
        longWoodTransform[4].position = position;
        position = longWoodTransform[4].position;
        position.z = longWoodTransform[3].position.z;
        longWoodTransform[4].position = position;

        scale = longWoodTransform[4].localScale;
        scale.x = 1;
        longWoodTransform[4].localScale = scale;
        distance = Mathf.Abs(longWoodTransform[4].position.x - longWoodTransform[5].position.x);
        scale = longWoodTransform[4].localScale;
        scale.x = distance / longWoodRenderer[4].bounds.size.x;
        longWoodTransform[4].localScale = scale;

        // The banner is optional; without one, redraw ends after the bars.
        if (topBanner)
        {
            position = topBanner.position;
            // Piece 1's width now equals its gap to piece 2, so stepping back half of it centres
            // the banner: piece 1 at x 1 and piece 2 at x 4 give width 3 and banner x 2.5.
            position.x = parchmentTransform[2].position.x - 0.5f * parchmentRenderer[1].bounds.size.x;
            topBanner.position = position;
            position = topBanner.position;
            position.z = parchmentTransform[1].position.z;
            topBanner.position = position;
            position = topBanner.position;
            position.y = parchmentTransform[1].position.y;
            topBanner.position = position;
            topBanner.position = topBanner.position + topBannerOffset;
        }
    }
}
