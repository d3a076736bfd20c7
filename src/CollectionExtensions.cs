using System.Collections.Generic;

public static class CollectionExtensions
{
	// False for a missing list.
	public static bool IsContains<T>(this ICollection<T> collection, T item)
	{
		return collection != null && collection.Contains(item);
	}
}
