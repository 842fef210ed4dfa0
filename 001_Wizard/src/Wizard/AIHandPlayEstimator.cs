/*
 * Estimates what playing one hand card would do by running the play on a throwaway virtual field
 * built from the given player pair with EnemyAI.EmptyPlayPtn. Cards that are new on the ally side
 * after the play become InplayEstimations. Those cards then have their base stats adjusted through
 * paramQuery.Tag_PlayptnBaseStatsRate. The drop in the opponent leader's life is also stored. A
 * card that Movable(true) rejects gets null and 0 instead.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    // 手札プレイ予測用パラメータ
    public class AIHandPlayEstimator
    {
        // 手札のインデックス
        public int HandIndex { get; private set; }

        /// <summary>
        /// Null, not empty, when the card could not be played; callers such as AILethalSimulator
        /// check for null before reading Count.
        /// </summary>
        public List<AIVirtualCard> InplayEstimations { get; private set; }

        // リーダーへのダメージの増減分
        public int SkillDamageToOpponentLeaderByPlay { get; private set; }

        private AIOperationSimulatorAccessor _operationSim;
        public AIHandPlayEstimator(AIParamQuery paramQuery, int handIndex, AIVirtualCard handOriginal, BattlePlayerPair sourcePair, EnemyAI ai)
        {
            // Unlike the evolution estimator, the temporary field starts from
            // EnemyAI.EmptyPlayPtn, not from the AI's best play pattern.
            _operationSim = new AIOperationSimulatorAccessor(ai, AIVirtualField.CreateTemporaryVirtualField(ai, paramQuery,
                ai.StyleQuery, sourcePair, EnemyAI.EmptyPlayPtn));

            HandIndex = handIndex;

            BattleCardBase handCard = handOriginal.BaseCard;

            // Only cards accepted by Movable(true) are simulated; otherwise both results are set
            // to their empty values below.
            if (handCard.Movable(true))
            {
                BattlePlayerPair afterPair = null;

                // Targets are only looked up when the card has a select-target or choice skill on
                // play; other cards are played with a null target list.
                if (handCard.Skills.CheckWhenPlaySelectTargetSkillCondition || handCard.Skills.CheckWhenPlayChoice)
                {
                    var selectSkills = handCard.GetSelectTypeSkill(false).ToList();
                    List<BattleCardBase> selectTargets = paramQuery.GetSkillTargetsForEstimator(handCard, selectSkills, sourcePair);

                    // The last argument is the card's position in its own field's ally hand, found
                    // by CardIndex; FindIndex returns -1 if it is absent.
                    afterPair = _operationSim.CallPlay(sourcePair, handCard, selectTargets, new List<int>() { handOriginal.SelfField.AllyHandCards.FindIndex(c => { return c.CardIndex == handOriginal.CardIndex; }) });
                }
                else
                {
                    afterPair = _operationSim.CallPlay(sourcePair, handCard, null, new List<int>() { handOriginal.SelfField.AllyHandCards.FindIndex(c => { return c.CardIndex == handOriginal.CardIndex; }) });
                }
                // Compares handOriginal.SelfField with the simulated field, so it must run after
                // CallPlay has updated _operationSim.CurrentField.
                InplayEstimations = GetInplayEstimations(handOriginal.SelfField, _operationSim.CurrentField);

                List<BattleCardBase> estimatedCards = new List<BattleCardBase>();
                for (int i = 0; i < InplayEstimations.Count; i++)
                {
                    estimatedCards.Add(InplayEstimations[i].BaseCard);
                }
                // 追加したInplayカードについては、ステータスを補正する
                paramQuery.Tag_PlayptnBaseStatsRate(afterPair.Self.ClassAndInPlayCardList, estimatedCards);

                // Life before minus life after on the opponent leader, so 20 and 18 give 2; a heal
                // gives a negative number.
                SkillDamageToOpponentLeaderByPlay = sourcePair.Opponent.Class.Life - afterPair.Opponent.Class.Life;
            }
            else
            {
                // Both properties are set on this path too, so the estimator never keeps values
                // from a partial simulation.
                InplayEstimations = null;
                SkillDamageToOpponentLeaderByPlay = 0;
            }
        }

        /// <summary>
        /// プレイを行った結果、増加したInplayカードを取得
        /// </summary>
        private List<AIVirtualCard> GetInplayEstimations(AIVirtualField sourceField, AIVirtualField resultField)
        {
            // Only the ally class and in-play cards are compared, so cards added to the opponent's
            // board are ignored here.
            List<AIVirtualCard> inplays = resultField.CardListSet.AllyClassAndInplayCards.FindAll(
                card =>
                {
                    int index = card.CardIndex;
                    //プレイ前の盤面にindexが存在しないカードは追加
                    if (sourceField.CardListSet.AllyClassAndInplayCards.Any(sourceInplay =>
                    {
                        // Matching is by CardIndex; any card whose index already existed before
                        // the play is left out, even if its stats changed.
                        return sourceInplay.CardIndex == index;
                    }))
                        return false;
                    return true;
                });
            return inplays;
        }
    }
}
