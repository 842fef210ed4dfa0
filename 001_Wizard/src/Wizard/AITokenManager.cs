using System.Collections.Generic;
using Battle.EnemyAI.Options;

namespace Wizard
{
    /// <summary>
    /// The cards the AI sees tokens as: one card a token id and side, made by the battle the first
    /// time it is asked for and kept out of every zone.
    /// </summary>
    public class AITokenManager
    {
        private readonly Dictionary<long, BattleCardBase> _tokens = new Dictionary<long, BattleCardBase>();
        private readonly EnemyAI _ai;

        public AITokenManager(EnemyAI ai)
        {
            _ai = ai;
        }

        /// <summary>
        /// isAlly: the token belongs to the AI's side. Null when the battle can't make the card.
        /// </summary>
        public BattleCardBase GetTokenFromId(int tokenCardId, bool isAlly)
        {
            bool isPlayer = _ai.SelfBattlePlayer != null ? (_ai.SelfBattlePlayer.IsPlayer == isAlly) : !isAlly;
            long key = ((long)tokenCardId << 1) | (isPlayer ? 1L : 0L);
            BattleCardBase token;
            if (!_tokens.TryGetValue(key, out token))
            {
                var mgr = BattleMgrBase.GetIns();
                if (mgr == null)
                {
                    return null;
                }
                var created = mgr.CreateBattleCardWithGameObject(new CardCreateInfo(tokenCardId, isPlayer), new IndexInfo(-1, -1, false, -1));
                token = created != null ? created.Value : null;
                if (token != null)
                {
                    _tokens.Add(key, token);
                }
            }
            return token;
        }

        public void Clear()
        {
            _tokens.Clear();
        }
    }
}
