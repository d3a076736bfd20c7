using System;
using System.Linq;

public static class ArrayWizard
{
	public static T[] Add<T>(T[] array, T item)
	{
		T[] result = new T[array.Length + 1];
		array.CopyTo(result, 0);
		result[array.Length] = item;
		return result;
	}

	// Without the first occurrence of the item.
	public static T[] Remove<T>(T[] array, T item)
	{
		int index = Array.IndexOf(array, item);
		if (index >= 0)
		{
			RemoveAt(ref array, index);
		}
		return array;
	}

	public static void RemoveAt<T>(ref T[] array, int index)
	{
		T[] result = new T[array.Length - 1];
		Array.Copy(array, 0, result, 0, index);
		Array.Copy(array, index + 1, result, index, array.Length - index - 1);
		array = result;
	}

	// Grows the array to the given length; a shorter or equal length leaves it as it is.
	public static void IncreaseSize<T>(ref T[] array, int size)
	{
		if (size > array.Length)
		{
			Array.Resize(ref array, size);
		}
	}

	// The items of both arrays, each once.
	public static T[] Merge<T>(T[] first, T[] second)
	{
		return first.Union(second).ToArray();
	}

	public static bool Contains<T>(T[] array, T item)
	{
		return Array.IndexOf(array, item) >= 0;
	}

	// Applies "+", "-", "*" or "/" with the value to every item.
	public static int[] MassOperation(int[] array, string operation, int value)
	{
		return array.Select(item =>
		{
			switch (operation)
			{
				case "+": return item + value;
				case "-": return item - value;
				case "*": return item * value;
				case "/": return item / value;
				default: throw new ArgumentException("Unknown operation " + operation);
			}
		}).ToArray();
	}
}
