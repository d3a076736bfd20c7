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

		// The item of the active picture set first, then the others by alias.
		public static int SortByCurrentActivePictureSetReverse(this Transform first, Transform second)
		{
			string active = GameState.LastPictureSetAlias;
			string firstAlias = first.GetComponent<IComparableByPictureSetAlias>().Alias;
			string secondAlias = second.GetComponent<IComparableByPictureSetAlias>().Alias;
			int result = (secondAlias == active).CompareTo(firstAlias == active);
			return result != 0 ? result : string.CompareOrdinal(firstAlias, secondAlias);
		}

		private static DateTime creationDate(Transform item)
		{
			var comparable = item.GetComponent<IComparableByCreationDate>();
			return comparable != null ? comparable.CreationDateTime : DateTime.MinValue;
		}
	}
}
