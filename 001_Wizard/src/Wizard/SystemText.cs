using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The texts of the UI in the current text language (CustomPreference), read by Initialize from
	/// the resource SystemText/&lt;language&gt;, a CSV of key and text. A key with no text gives an
	/// empty string.
	/// </summary>
	public class SystemText
	{
		private const string RESOURCE_PATH = "SystemText/";

		private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

		public void Initialize()
		{
			texts.Clear();
			TextAsset asset = Resources.Load<TextAsset>(RESOURCE_PATH + CustomPreference.GetTextLanguage());
			if (asset == null)
			{
				return;
			}
			foreach (ArrayList row in Cute.Utility.ConvertCSV(asset.text))
			{
				if (row.Count >= 2)
				{
					texts[(string)row[0]] = (string)row[1];
				}
			}
		}

		/// <summary>
		/// The text of key, with {0}, {1} ... replaced by args.
		/// </summary>
		public string Get(string key, params object[] args)
		{
			string text;
			if (key == null || !texts.TryGetValue(key, out text))
			{
				return string.Empty;
			}
			return (args == null || args.Length == 0) ? text : string.Format(text, args);
		}

		/// <summary>
		/// How many keys start with prefix (a numbered series such as Load_Title0001 ...).
		/// </summary>
		public int Count(string prefix)
		{
			int count = 0;
			foreach (string key in texts.Keys)
			{
				if (key.StartsWith(prefix, System.StringComparison.Ordinal))
				{
					count++;
				}
			}
			return count;
		}
	}
}
