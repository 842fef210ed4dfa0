using System;
using System.Collections.Generic;

/// <summary>
/// Emptiness and minimum checks on strings and collections, and shuffling a list in place.
/// </summary>
public static class CollectionExtension
{
	public static bool IsNotNullOrEmpty(this string text)
	{
		return !string.IsNullOrEmpty(text);
	}

	public static bool IsNotNullOrEmpty<T>(this IEnumerable<T> source)
	{
		if (source == null)
		{
			return false;
		}
		using (IEnumerator<T> e = source.GetEnumerator())
		{
			return e.MoveNext();
		}
	}

	/// <summary>
	/// The first element with the smallest key; default (null) when there is none.
	/// </summary>
	public static T FindMin<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector) where TKey : IComparable<TKey>
	{
		T min = default(T);
		TKey minKey = default(TKey);
		bool found = false;
		foreach (T item in source)
		{
			TKey key = keySelector(item);
			if (!found || key.CompareTo(minKey) < 0)
			{
				min = item;
				minKey = key;
				found = true;
			}
		}
		return min;
	}

	/// <summary>
	/// Shuffles the list in place (Fisher-Yates), each order equally likely.
	/// </summary>
	public static void FisherYatesShuffle<T>(this IList<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}
}
