/*
 * Splits a recovery JSON object into the player's and the enemy's starting conditions, passing the
 * same in-play-card flag to both parsers.
 */
using LitJson;
using Cute;

namespace Wizard.Battle.Recovery
{
    /// <summary>
    /// 戦闘の初期条件
    /// </summary>
    public class BattleConditionInfo
    {
        public BattleConditionInfo(JsonData jsonData, bool useDefaultInPlayCardValue)
        {
            // The constructor reads the "player" and "enemy" keys of jsonData, and both sides get
            // the same useDefaultInPlayCardValue.
            this.PlayerInfo = new BattleConditionPlayerInfo(jsonData["player"], useDefaultInPlayCardValue);
            this.EnemyInfo = new BattleConditionEnemyInfo(jsonData["enemy"], useDefaultInPlayCardValue);
        }

        /// <summary>
        /// プレイヤーの初期条件
        /// </summary>
        public BattleConditionPlayerInfo PlayerInfo { get; private set; }
        /// <summary>
        /// 敵の初期条件
        /// </summary>
        public BattleConditionEnemyInfo EnemyInfo { get; private set; }
    }
}
