using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    /// <summary>
    /// 読み込んだAIデッキ (ファイル名 "ai/..." → デッキ)
    /// </summary>
    public class AIDataLibrary
    {
        private readonly Dictionary<string, AIDeckData> _deckDataDict = new Dictionary<string, AIDeckData>();

        private readonly Dictionary<string, List<AIPolicyData>> _styleDataDict = new Dictionary<string, List<AIPolicyData>>();

        /// <summary>
        /// AIのプレイスタイル (ファイル名 "ai/...", 1行が方針: ID, カテゴリ, 優先度, 種別, 引数, 条件), read once.
        /// </summary>
        public List<AIPolicyData> LoadStyleData(string fileName)
        {
            List<AIPolicyData> policies;
            if (!_styleDataDict.TryGetValue(fileName, out policies))
            {
                policies = Master.ReadCsv(fileName).Where(c => c.Length >= 6).Select(c => new AIPolicyData(new AIPolicyDataAsset
                {
                    ID = int.Parse(c[0]), Category = c[1], Priority = int.Parse(c[2]), Type = c[3], Arg = c[4], Cond = c[5]
                })).ToList();
                _styleDataDict[fileName] = policies;
            }
            return policies;
        }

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
