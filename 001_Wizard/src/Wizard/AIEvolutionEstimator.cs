/*
 * Estimates what evolving one card would do without touching the real match. A throwaway virtual
 * field is built from the given player pair and the AI's current best play pattern, and the
 * evolution is run on it through an operation simulator. The simulated field is then compared with
 * the card's own field. The cards that appear or newly become evolved, and the change in the
 * opponent leader's life, are kept as read-only properties. When the card cannot evolve, both
 * results stay empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    // 進化予測用パラメータ
    public class AIEvolutionEstimator
    {
        /// <summary>
        /// The card whose evolution is being estimated; its SelfField is the "before" side of the
        /// comparison in GetEvolveEstimations.
        /// </summary>
        public AIVirtualCard EvoCard { get; private set; }

        // リーダーへのダメージの増減分
        public int SkillDamageToOpponentLeaderByEvolving { get; private set; }

        /// <summary>
        /// Owns the temporary field the evolution is simulated on, so the simulation never changes
        /// the AI's live field.
        /// </summary>
        private AIOperationSimulatorAccessor _operationSim;

        public AIEvolutionEstimator(AIVirtualCard evoCard, BattlePlayerPair sourcePair, AIParamQuery paramQuery, EnemyAI ai)
        {
            // The temporary field carries ai.CurrentVirtualField.BestPlayPtn, which is passed on
            // again to CallEvolve below.
            _operationSim = new AIOperationSimulatorAccessor(ai, AIVirtualField.CreateTemporaryVirtualField(ai, paramQuery,
                ai.StyleQuery, sourcePair, ai.CurrentVirtualField.BestPlayPtn));

            EvoCard = evoCard;

            // Both properties get a value on each branch, so EvolutionEstimations is null rather
            // than empty when evolving is not possible; readers must check for null.
            if (paramQuery.IsAbleEvoCard(evoCard.BaseCard))
            {
                BattlePlayerPair afterPair = null;

                // The opponent leader is taken when it is among the candidates, otherwise the
                // first candidate; with no candidates the evolution runs with a null target.
                List<BattleCardBase> evoTargetCards = paramQuery.GetEvoSelectCandidates(evoCard.BaseCard, sourcePair);
                if (evoTargetCards != null && evoTargetCards.Count > 0)
                {
                    BattleCardBase skillTarget = null;
                    // プレイヤーリーダーを優先する
                    skillTarget = !evoTargetCards.Contains(sourcePair.Opponent.Class) ? evoTargetCards[0] : sourcePair.Opponent.Class;

                    afterPair = _operationSim.CallEvolve(sourcePair, EvoCard.BaseCard, skillTarget, _operationSim.CurrentField.BestPlayPtn);
                }
                else
                {
                    afterPair = _operationSim.CallEvolve(sourcePair, EvoCard.BaseCard, null, _operationSim.CurrentField.BestPlayPtn);
                }

                // Must run after CallEvolve, because _operationSim.CurrentField is the field the
                // evolution was applied to.
                EvolutionEstimations = GetEvolveEstimations(EvoCard.SelfField, _operationSim.CurrentField);

                // Life before minus life after, so 20 before and 17 after gives 3; a heal to that
                // leader gives a negative value.
                SkillDamageToOpponentLeaderByEvolving = sourcePair.Opponent.Class.Life - afterPair.Opponent.Class.Life;
            }
            else
            {
                EvolutionEstimations = null;
                SkillDamageToOpponentLeaderByEvolving = 0;
            }
        }

        /// <summary>
        /// 進化を行った結果、増加したInplay系カードを取得
        /// </summary>
        public List<AIVirtualCard> EvolutionEstimations { get; private set; }
        /// <summary>
        /// Scans both sides' in-play cards on the result field, so cards added to the opponent's
        /// board count too.
        /// </summary>
        private List<AIVirtualCard> GetEvolveEstimations(AIVirtualField sourceField, AIVirtualField resultField)
        {
            List<AIVirtualCard> inplays = resultField.CardListSet.BothInplayCards.FindAll(
                card =>
                {
                    // Cards are matched between the two fields by CardIndex, not by object
                    // identity.
                    int index = card.CardIndex;
                    //プレイ前の盤面にindexが存在しないカードは追加
                    if (!sourceField.CardListSet.BothInplayCards.Any(sourceInplay =>
                    {
                        return sourceInplay.CardIndex == index;
                    }))
                        return true;
                    // 進化元は対象外
                    if (card.IsEvolution)
                    {
                        // First cannot fail here: the check above already returned for every index
                        // missing from the source field.
                        AIVirtualCard sourceInplay = sourceField.CardListSet.BothInplayCards.First(sourcePlay =>
                        {
                            return sourcePlay.CardIndex == index;
                        });
                        // A card counts only if it was not evolved before, so a follower that was
                        // already evolved is not reported again.
                        return sourceInplay.IsEvolution == false;
                    }
                    return false;
                });
            return inplays;
        }
    }
}
