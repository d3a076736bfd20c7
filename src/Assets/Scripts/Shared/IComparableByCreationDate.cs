/*
 * Lets items be sorted by the creation date they expose.
 */
using System;

namespace Assets.Scripts.Shared
{
	public interface IComparableByCreationDate
	{
		DateTime CreationDateTime { get; }
	}
}
