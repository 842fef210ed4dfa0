/*
 * Builds the enemy side's battle objects for an AI opponent: an empty player emotion, an AI-driven
 * emotion and default card options, each created anew on every call.
 */
using Wizard.Battle.Card.InnerOptions;
using Wizard.Battle.Player.Emotion;
using Wizard.Battle.View;

namespace Wizard.Battle
{
    /// <summary>
    /// 敵のAI生成
    /// </summary>
    public class EnemyAIInnerOptionsBuilder : IInnerOptionsBuilder 
    {   
        /// <summary>
        /// プレイヤー情緒生成
        /// AIではプレイヤー情緒は存在しない為Nullを返す
        /// </summary>
        /// <param name="classCardView"></param>
        /// <returns></returns>
        public IPlayerEmotion CreatePlayerEmotion(IClassBattleCardView classCardView)
        {
            // Returns a null-object rather than null, so callers always receive a usable
            // IPlayerEmotion.
            return new NullPlayerEmotion();
        }

        /// <summary>
        /// 敵情緒を作成する
        /// </summary>
        /// <param name="classCardView"></param>
        /// <returns></returns>
        public IEmotion CreateEnemyEmotion(IClassBattleCardView classCardView)
        {
          // The emotion id is read from the global data manager on each call and is not cached.
          string emotionId = GameMgr.GetIns().GetDataMgr().GetEnemyEmotionId();
          // The battle manager's EnemyAI is handed in here, so the battle manager must already
          // exist when this runs.
          return new EnemyAIEmotion(emotionId, classCardView.ClassCharacter, BattleMgrBase.GetIns().EnemyAI);
        }

        /// <summary>
        /// カードの挙動
        /// </summary>
        /// <returns></returns>
        public CardInnerOptionsBase CreateCardOptions()
        {
            return new CardInnerOptionsBase();
        }
    }
}
