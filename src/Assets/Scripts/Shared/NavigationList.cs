using System.Collections.Generic;

namespace Assets.Scripts.Shared
{
	// A list with a current position that moves forward and back, stopping at the ends or wrapping round.
	public class NavigationList<T> : List<T>
	{
		public NavigationList()
		{
		}

		public NavigationList(IEnumerable<T> items) : base(items)
		{
		}

		public int CurrnetIndex { get; set; }

		public T Current
		{
			get { return this[CurrnetIndex]; }
		}

		public T First
		{
			get { return this[0]; }
		}

		public T Last
		{
			get { return this[Count - 1]; }
		}

		public T MoveNext
		{
			get
			{
				if (CurrnetIndex < Count - 1)
				{
					CurrnetIndex++;
				}
				return Current;
			}
		}

		public T MovePrevious
		{
			get
			{
				if (CurrnetIndex > 0)
				{
					CurrnetIndex--;
				}
				return Current;
			}
		}

		public T MoveNextCircular
		{
			get
			{
				CurrnetIndex = (CurrnetIndex + 1) % Count;
				return Current;
			}
		}
	}
}
