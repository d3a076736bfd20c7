/*
 * A list that picks an element at random with probability proportional to its weight. The list's
 * own weight is the sum of its elements' weights, so lists can be nested.
 */
namespace Utility.Random
{
	using System;
	using System.Collections.Generic;
	using System.Linq;


	public class WeightedRandomList<T> : List<T>, IHaveWeight
		where T : IHaveWeight
	{
		#region Constructors

		public WeightedRandomList() { }

		public WeightedRandomList(int capacity) : base(capacity) { }

		public WeightedRandomList(IEnumerable<T> list) : base(list) { }

		#endregion
		
		public Random RandomProvider
		{
			get
			{
				if(randomProvider == null)
				{
					randomProvider = new Random();
				}
				return randomProvider;
			}
		}

		public double Weight
		{
			get
			{
                return this.Sum(item => item.Weight);
			}
		}

		public T GetRandom()
		{
			switch(Count)
			{
			case 0:
				return default(T);
			case 1:
				return this[0];
			}

			// Example: weights 1 and 3 with limit 2.0. The first item fails because 1 < 2, the
			// limit drops to 1.0, and the second item is returned.
			var limit = Weight * RandomProvider.NextDouble();
			for(var index = 0; index < Count; index++)
			{
				var item = this[index];
				if (item.Weight >= limit)
				{
					return this[index];
				}
				limit -= item.Weight;
			}
			// Reached only if rounding leaves the limit above the remaining weights.
			return this[Count-1];
		}

		private Random randomProvider;
	}
}
