using System;
using DLC;
using UnityEngine;

namespace Assets.Scripts.Shared
{
	public static class SortingComparison
	{
		// Newest first; children without a creation date go last.
		public static int SortByCreationPictureSetTimeReverse(Transform first, Transform second)
		{
			return creationDate(second).CompareTo(creationDate(first));
		}

		// Sets still to be bought first, bought ones after them.
		public static int SortPictureSetPurchaseStatus(PictureSet first, PictureSet second)
		{
			return second.CouldBePurchased.CompareTo(first.CouldBePurchased);
		}

		private static DateTime creationDate(Transform item)
		{
			var comparable = item.GetComponent<IComparableByCreationDate>();
			return comparable != null ? comparable.CreationDateTime : DateTime.MinValue;
		}
	}
}
