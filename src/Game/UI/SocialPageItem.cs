/*
 * Concrete unlocking page item that SocialPagesBuilder spawns, adding nothing to
 * UnlockingPageItem.
 */
using UnityEngine;
using System;
using SmartLocalization;
using Random = UnityEngine.Random;

namespace Game.UI
{
	public class SocialPageItem : UnlockingPageItem
    {
       
		 
	}
}
