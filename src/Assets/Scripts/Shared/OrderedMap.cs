/*
 * A dictionary serves lookups by key and a key list gives order and lookups by position; Add,
 * Remove and Clear change both together.
 */
using System.Collections;
using System.Collections.Generic;

namespace Assets.Scripts.Shared
{
	// A dictionary that keeps its entries in the order they were added; enumerates the values.
	public class OrderedMap<TKey, TValue> : IEnumerable<TValue>
	{
		private readonly Dictionary<TKey, TValue> _items = new Dictionary<TKey, TValue>();
		private readonly List<TKey> _keys = new List<TKey>();

		public int Count
		{
			get { return _keys.Count; }
		}

		public void Add(TKey key, TValue value)
		{
			// A duplicate key throws here, before the key list is touched, so the two collections
			// stay in step.
			_items.Add(key, value);
			_keys.Add(key);
		}

		public bool Remove(TKey key)
		{
			return _items.Remove(key) && _keys.Remove(key);
		}

		public bool ContainsKey(TKey key)
		{
			return _items.ContainsKey(key);
		}

		public TValue GetItem(TKey key)
		{
			return _items[key];
		}

		public TValue GetItem(int index)
		{
			// Position counts in insertion order: after adding a, b, c and removing b, index 1 is
			// c.
			return _items[_keys[index]];
		}

		public TValue First()
		{
			return GetItem(0);
		}

		public void Clear()
		{
			_items.Clear();
			_keys.Clear();
		}

		public IEnumerator<TValue> GetEnumerator()
		{
			foreach (TKey key in _keys)
			{
				yield return _items[key];
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
