/*
 * Lets Unity keep a dictionary in serialized data as a list of pair objects. The list is turned
 * into a Dictionary on the first request, and that result is cached.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Serialize
{
	[System.Serializable]
	public class TableBase<TKey, TValue, Type> where Type : KeyAndValue<TKey, TValue>
	{
		[SerializeField]
		private List<Type> list;
		/// <summary>
		/// Not serialized. GetTable builds it once from list and then keeps returning the same
		/// object, so later changes to list are not reflected.
		/// </summary>
		private Dictionary<TKey, TValue> table;

		public Dictionary<TKey, TValue> GetTable()
		{
			if (table == null)
			{
				table = ConvertListToDictionary(list);
			}
			return table;
		}

		public List<Type> GetList()
		{
			return list;
		}

		private static Dictionary<TKey, TValue> ConvertListToDictionary(List<Type> list)
		{
			Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();
			foreach (Type item in list)
			{
				KeyAndValue<TKey, TValue> pair = item;
				// Dictionary.Add throws on a repeated key, so duplicate entries in the list make
				// the first GetTable call fail; a null list fails in the foreach.
				dictionary.Add(pair.Key, pair.Value);
			}
			return dictionary;
		}
	}

	[System.Serializable]
	public class KeyAndValue<TKey, TValue>
	{
		public TKey Key;
		public TValue Value;

		public KeyAndValue(TKey key, TValue value)
		{
			Key = key;
			Value = value;
		}

		public KeyAndValue(KeyValuePair<TKey, TValue> pair)
		{
			Key = pair.Key;
			Value = pair.Value;
		}
	}
}
