using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// 読み込んだAIデッキ (ファイル名 "ai/..." → デッキ)
	/// </summary>
	public class AIDataLibrary
	{
		private readonly Dictionary<string, AIDeckData> _deckDataDict = new Dictionary<string, AIDeckData>();

		public void RegisterDeckData(string fileName, AIDeckData deckData)
		{
			_deckDataDict[fileName] = deckData;
		}

		/// <summary>
		/// Null when that deck is not loaded.
		/// </summary>
		public AIDeckData SearchDeckData(string fileName)
		{
			AIDeckData deckData;
			return _deckDataDict.TryGetValue(fileName, out deckData) ? deckData : null;
		}
	}
}
