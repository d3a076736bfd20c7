/*
 * Sets the avatar's alpha from its x scale: 1 at scale 1, 0.4 at scale 1.1, never below the
 * minimum.
 */
using UnityEngine;
using System;

namespace Carosel
{
    public class CaroselItemAvatar : CaroselItem
    {

        protected override void UpdateItemColor()
        {
            if (isAlphaExist)
            {
                float newAlphaVal = Math.Abs(1 - ((transform.localScale.x - 1) * 6));
                alpha.alpha = Math.Max(_alphaMinValue, newAlphaVal);
            }   
        }
    }
}
