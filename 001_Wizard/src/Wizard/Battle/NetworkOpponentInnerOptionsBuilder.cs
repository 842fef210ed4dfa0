/*
 * Builds the enemy side's battle objects for a network opponent: an empty player emotion, an
 * opponent emotion and default card options, each created anew on every call.
 */
using Wizard.Battle.Card.InnerOptions;
using Wizard.Battle.Player.Emotion;
using Wizard.Battle.View;

namespace Wizard.Battle
{
    /// <summary>
    /// 敵にネットワーク対戦の相手を割り当てるやつ
    /// </summary>
    public class NetworkOpponentInnerOptionsBuilder : IInnerOptionsBuilder 
    {   
        /// <summary>
        /// プレイヤー情緒生成
        /// NetWorkOpponentでのプレイヤー情緒は存在しない為Nullを返す
        /// </summary>
        /// <param name="classCardView"></param>
        /// <returns></returns>
        public IPlayerEmotion CreatePlayerEmotion(IClassBattleCardView classCardView)
        {
            // Returns a null-object rather than null, as the AI builder does.
            return new NullPlayerEmotion();
        }

        /// <summary>
        /// 敵情緒を作成する
        /// </summary>
        /// <param name="classCardView"></param>
        /// <returns></returns>
        public IEmotion CreateEnemyEmotion(IClassBattleCardView classCardView)
        {
            // Keyed by the enemy character id turned into a string rather than an emotion id, and
            // given no AI reference.
            return new NetworkOpponentEmotion(GameMgr.GetIns().GetDataMgr().GetEnemyCharaId().ToString(), classCardView.ClassCharacter);
        }

        /// <summary>
        /// カードの挙動
        /// </summary>
        /// <returns></returns>
        public CardInnerOptionsBase CreateCardOptions()
        {
            // Card behaviour uses the unchanged base options, the same as for the AI.
            return new CardInnerOptionsBase();
        }
    }
}
