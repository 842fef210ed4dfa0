/*
 * Helper types for enemy AI card-play planning: a comparer that orders hand card indices, plus
 * plain holders that pair a play pattern with its token plays, a hand index with a token value and
 * ids, and a pattern index with its score. The comparer reads cards from the AI's current virtual
 * field and gets their priority from its parameter query, using its own copy of the play pattern.
 */
using System.Collections;
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// パターンを渡して、指定したパターン優先度でソートするクラス
    /// </summary>
    public class PriorityComparer : IComparer<int>
    {
        private EnemyAI _ai;
        private List<int> _playPtn;

        public PriorityComparer(EnemyAI ai, List<int> playPtn)
        {
            _ai = ai;
            // Copying the pattern keeps comparisons consistent if the caller's list changes during
            // a sort.
            _playPtn = new List<int>(playPtn);
        }

        /// <summary>
        /// Both indices must be valid for AllyHandCards. Higher priority sorts first, then lower
        /// cost: priorities 3 and 5 put the 5 first, while equal priorities with costs 2 and 4 put
        /// the cost 2 card first. Equal priority and cost return 0.
        /// </summary>
        public int Compare(int leftIndex, int rightIndex)
        {
            AIVirtualCard left = _ai.CurrentVirtualField.AllyHandCards[leftIndex];
            AIVirtualCard right = _ai.CurrentVirtualField.AllyHandCards[rightIndex];

            float leftPriority = _ai.ParamQuery.GetPriority(left, _playPtn);
            float rightPriority = _ai.ParamQuery.GetPriority(right, _playPtn);

            if (leftPriority > rightPriority)
            {
                return -1;
            }
            else if (leftPriority < rightPriority)
            {
                return 1;
            }

            int leftCost = left.BaseCard.Cost;
            int rightCost = right.BaseCard.Cost;

            if (leftCost < rightCost)
            {
                return -1;
            }
            else if (leftCost > rightCost)
            {
                return 1;
            }
            
            return 0;
        }
    }

    /// <summary>
    /// 遊ぶパターンと、トークンプレイパターン群を組にして保持するクラス
    /// </summary>
    public class PlayPtnWithToken
    {
        public PlayPtnWithToken(List<int> playPtn, List<TokenPlayPattern> tokenPtn)
        {
            PlayPtn = playPtn;
            TokenPtn = tokenPtn;
        }

        public List<int> PlayPtn { get; private set; }
        public List<TokenPlayPattern> TokenPtn { get; private set; }
    }

    /// <summary>
    /// トークンを含めた、個別プレイング情報を保持するクラス
    /// </summary>
    public class TokenPlayPattern
    {
        public TokenPlayPattern(int index, float value, List<int> ids)
        {
            IndexOfHandCardList = index;
            tokenValue = value;
            tokenIds = ids;
        }

        /// <summary>
        /// カードを使用するインデックス
        /// </summary>
        public int IndexOfHandCardList { get; private set; }
        /// <summary>
        /// トークン価値
        /// </summary>
        public float tokenValue { get; private set; }
        /// <summary>
        /// 召喚するトークンのベースカードID群
        /// </summary>
        public List<int> tokenIds { get; private set; }
    }

    /// <summary>
    /// パターンのインデックスと評価値を保持するクラス
    /// </summary>
    public class PlayPtnInfo
    {
        public int ptnIndex;
        public float value;

        public PlayPtnInfo(int _ptnIndex, float _value)
        {
            ptnIndex = _ptnIndex;
            value = _value;
        }
    }
}
