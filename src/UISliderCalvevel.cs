/*
 * Redraws an NGUI slider from its current value, as the base slider does, but with its own thumb
 * track. A Filled foreground sprite is turned to the slider's orientation and given the value as
 * its fill amount; any other foreground is clipped through its draw region. The thumb track is the
 * foreground's corners, or the background's when there is no foreground, moved inward by the
 * sprite border and a fixed 70 units at two corners. For vertical sliders it is also shifted by
 * small world-space offsets, and the thumb is placed by interpolating along it in world space.
 */
using UnityEngine;




public class UISliderCalvevel : UISlider {

    public UISliderCalvevel() : base() {}

    public override void ForceUpdate () {
		// Clearing the dirty flag first marks the bar as redrawn for this value.
		mIsDirty = false;

		if (mFG != null) {
            UIBasicSprite bs = mFG as UIBasicSprite;

            if (isHorizontal) {

                if (bs != null && bs.type == UIBasicSprite.Type.Filled) {
                    // Only straight horizontal or vertical fills are turned to match the
                    // orientation; radial fills keep their direction and just take the fill
                    // amount.
                    if (bs.fillDirection == UIBasicSprite.FillDirection.Horizontal || bs.fillDirection == UIBasicSprite.FillDirection.Vertical) {
                        bs.fillDirection = UIBasicSprite.FillDirection.Horizontal;
                        bs.invert = isInverted;
                    }
                    bs.fillAmount = value;
                } else {
                    // The draw region keeps only the filled part, e.g. value 0.3 shows x 0 to 0.3,
                    // or x 0.7 to 1 when inverted.
                    mFG.drawRegion = isInverted ? new Vector4(1f - value, 0f, 1f, 1f) : new Vector4(0f, 0f, value, 1f);
                    // The foreground is switched off once the value is practically zero.
                    mFG.enabled = value > 0.001f;
                }
			}
			else
			{
				if (bs != null && bs.type == UIBasicSprite.Type.Filled)
				{
					if (bs.fillDirection == UIBasicSprite.FillDirection.Horizontal || bs.fillDirection == UIBasicSprite.FillDirection.Vertical)
					{
						bs.fillDirection = UIBasicSprite.FillDirection.Vertical;
						bs.invert = isInverted;
					}
					bs.fillAmount = value;
				}
				else
				{
					mFG.drawRegion = isInverted ? new Vector4(0f, 1f - value, 1f, 1f) : new Vector4(0f, 0f, 1f, value);
					mFG.enabled = value > 0.001f;
				}
			}
		}

		if (thumb != null && (mFG != null || mBG != null))
		{
			Vector3[] wcs = mFG != null ? mFG.localCorners : mBG.localCorners;
			Vector4 pad = mFG != null ? mFG.border : mBG.border;

            // Corners 0 and 2 come in by the border plus an extra 70 local units, while corners 1
            // and 3 come in by the border only.
            wcs[0].x += pad.x + 70f;
            wcs[1].x += pad.x;
            wcs[2].x -= pad.z + 70f;
            wcs[3].x -= pad.z;

            wcs[0].y += pad.y;
            wcs[1].y -= pad.w;
            wcs[2].y -= pad.w;
            wcs[3].y += pad.y;

            Transform wt = (mFG != null) ? mFG.cachedTransform : mBG.cachedTransform;
            // The corners are moved into world space because the thumb is positioned with world
            // points.
            for(int i = 0; i < 4; ++i)
                wcs[i] = wt.TransformPoint(wcs[i]);

            if (isHorizontal)
            {
                // The thumb moves between the midpoint of corners 0 and 1 and the midpoint of
                // corners 2 and 3; inverting flips the factor, so value 0.25 inverted lands at
                // 0.75 of the way.
                Vector3 top = Vector3.Lerp(wcs[0], wcs[1], 0.5f);
                Vector3 bot = Vector3.Lerp(wcs[2], wcs[3], 0.5f);

                SetThumbPosition(Vector3.Lerp(top, bot, isInverted ? 1f - value : value));

                
            }
            else
            {
                // Fixed world-space offsets nudge the vertical track ends.
                Vector3 globalOffsetCenter = new Vector3(0, -0.14f, 0);
                Vector3 globalOffset = new Vector3(0, -0.18f, 0);

                // Each end point lies 40% of the way along the shifted corner pair, and the thumb
                // then interpolates between them by value.
                Vector3 top = Vector3.Lerp(wcs[0] - globalOffset, wcs[3], 0.4f);
                Vector3 bot = Vector3.Lerp(wcs[1] + globalOffsetCenter, wcs[2], 0.4f);

                SetThumbPosition(Vector3.Lerp(top, bot, isInverted ? 1f - value : value));
            }
        }
    }
}
