/*
 * Searches for a turn that kills the opponent leader. Each run starts from a virtual clone of the
 * players, plays the hand cards named by a play pattern together with tokens that fit the
 * remaining PP, then attacks the leader with every unit that survives doing so. Simulate is a
 * coroutine. It makes several passes: pass 0 evolves nothing, and each later pass evolves a
 * different board card before the attacks. Each pass rebuilds the operation simulator and restarts
 * from the same cloned pair. A pass also ends the turn and starts the opponent's turn. As soon as
 * the opponent leader's life reaches 0, the actions taken in that pass are stored in
 * _ai.Cr_playoutActionSequence and the coroutine stops.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using Random = UnityEngine.Random;
using Wizard.Battle.Touch;

namespace Wizard
{
    public class AILethalSimulator
    {
        private EnemyAI _ai;
        private AIParamQuery _paramQuery;
        /// <summary>
        /// Replaced at the start of every pass in Simulate, so CurrentField always reflects the
        /// pass in progress.
        /// </summary>
        private AIOperationSimulatorAccessor _operator;
        /// <summary>
        /// The player pair returned by the most recent simulated action; each CallPlay, CallEvolve
        /// or CallAttack result is written back here before the next step.
        /// </summary>
        private BattlePlayerPair _currentPair;

        /// <summary>
        /// The first accessor is built without a field; Simulate swaps it for one built on a
        /// temporary field before any action is simulated.
        /// </summary>
        public AILethalSimulator(EnemyAI ai)
        {
            _ai = ai;
            _paramQuery = ai.ParamQuery;
            _operator = new AIOperationSimulatorAccessor(_ai);
        }

        public AIVirtualField CurrentField
        {
            get
            {
                return _operator.CurrentField;
            }
        }

        /// <summary>
        /// playPtn holds positions in orgSourcePair.Self.HandCardList; a null pattern ends the
        /// coroutine at once without setting any action sequence.
        /// </summary>
        public IEnumerator Simulate(BattlePlayerPair orgSourcePair, List<int> playPtn)
        {
            if (playPtn == null)
            {
                yield break;
            }

            List<BattleCardBase> cardsToPlay = new List<BattleCardBase>();
            for (int i = 0; i < playPtn.Count; i++)
            {
                // The hand cards are resolved from the original pair, in the order of the pattern.
                cardsToPlay.Add(orgSourcePair.Self.HandCardList[playPtn[i]]);
            }

            // Every later step works on this clone, so the caller's pair is never passed to the
            // simulator.
            BattlePlayerPair sourcePair = orgSourcePair.VirtualClone(CloneActualFlags.All);
            _paramQuery.Tag_PlayptnBaseStatsRate(sourcePair.Self.ClassAndInPlayCardList.ToList(), sourcePair.Self.HandCardList, playPtn);

            // トークン付きカードリスト
            List<BattleCardBase> cardsToPlayIncludingToken = GetAllCardsToPlay(cardsToPlay, playPtn, sourcePair);

            // Starts from the current count of class and in-play cards and adds the cards each
            // planned play is estimated to put on the board; this total decides how many evolution
            // passes run.
            int inplayCount = sourcePair.Self.ClassAndInPlayCardList.Count;
            for (int i = 0; i < playPtn.Count; i++)
            {
                // The entry at position i is looked up in the original hand by Index; a token
                // placed there is not found, and that entry is skipped.
                var card = orgSourcePair.Self.HandCardList.FirstOrDefault(c => c.Index == cardsToPlayIncludingToken[i].Index);
                int handIndex = orgSourcePair.Self.HandCardList.IndexOf(card);
                if (card != null)
                {
                    // Reuses the AI's per-hand-index estimator, whose InplayEstimations is null
                    // when the card cannot be played.
                    AIHandPlayEstimator estimator = _ai.GetHandPlayEstimator(handIndex);
                    if (estimator.InplayEstimations != null && estimator.InplayEstimations.Count > 0)
                    {
                        inplayCount += estimator.InplayEstimations.Count;
                        // Counting stops once the total reaches 6.
                        if (inplayCount >= 6)
                        {
                            break;
                        }
                    }
                }
            }

            // Without evolution only pass 0 runs; otherwise passes 1 to inplayCount each try
            // evolving a different card during the battle step.
            int loopNum = !sourcePair.Self.IsEvolve ? 0 : inplayCount;
            for (int evoIndex = 0; evoIndex <= loopNum; evoIndex++)
            {
                _currentPair = sourcePair;
                // A fresh temporary field per pass, built from the cloned pair and the play
                // pattern, so actions from an earlier pass are not built on.
                _operator = new AIOperationSimulatorAccessor(_ai, AIVirtualField.CreateTemporaryVirtualField(_ai, _paramQuery,
                    _ai.StyleQuery, _currentPair, playPtn));

                List<AIPlayOutAction> playoutActionSequence = new List<AIPlayOutAction>();

                for (int playIndex = 0; playIndex < cardsToPlayIncludingToken.Count; playIndex++)
                {
                    BattleCardBase orgHandCard = cardsToPlayIncludingToken[playIndex];
                    // A card matches on Index or on CardId, so a hand card with the same id stands
                    // in when the exact instance is not there, as with the tokens added in
                    // GetAllCardsToPlay.
                    if (_currentPair.Self.HandCardList.Any(card => card.Index == orgHandCard.Index || card.CardId == orgHandCard.CardId))
                    {
                        BattleCardBase tempHandCard = _currentPair.Self.HandCardList.First(card => card.Index == orgHandCard.Index || card.CardId == orgHandCard.CardId);
                        AIVirtualCard virtualHandCard = _operator.CurrentField.SearchVirtualCard(tempHandCard);
                        // Cards with no virtual counterpart on the current field are skipped
                        // without recording an action.
                        if (virtualHandCard == null)
                        {
                            continue;
                        }

                        if (tempHandCard.Movable(true))
                        {
                            // プレイ回避
                            List<int> tempPlayPtn = CurrentField.BestPlayPtn;
                            bool isUseEvo = false;
                            // When the card's skip tag fires, the board attacks first and the card
                            // is still played afterwards, unless those attacks already win.
                            if (virtualHandCard.TagCollections.PlaySkipTags.IsPlaySkip(virtualHandCard, tempPlayPtn, out isUseEvo))
                            {
                                // プレイ回避に入ったタイミングで、一旦盤面の戦闘を挟む。
                                yield return SimulateBattleOnField(playoutActionSequence, evoIndex);

                                // Both life and IsDead are checked after a battle, since either
                                // can mark the leader as defeated.
                                if (_currentPair.Opponent.Class.Life <= 0 || _currentPair.Opponent.Class.IsDead)
                                {
                                    _ai.Cr_playoutActionSequence = playoutActionSequence;
                                    yield break;
                                }
                            }

                            // プレイ
                            List<BattleCardBase> targetCardList = null;
                            // SimulatePlay picks the skill targets and returns them, so the
                            // recorded PLAY action carries the same targets the simulation used.
                            _currentPair = SimulatePlay(_currentPair, tempHandCard, cardsToPlayIncludingToken, out targetCardList, tempPlayPtn);

                            // The action keeps the card from the planned list, not the instance
                            // found in the simulated hand.
                            playoutActionSequence.Add(new AIPlayOutAction(PlayOutCommand.PLAY, orgHandCard, targetCardList));

                            // プレイで相手リーダーを倒せた場合は終了
                            if (_currentPair.Opponent.Class.Life <= 0)
                            {
                                _ai.Cr_playoutActionSequence = playoutActionSequence;
                                yield break;
                            }
                        }
                    }
                }

                // 盤面の戦闘
                yield return SimulateBattleOnField(playoutActionSequence, evoIndex);

                if (_currentPair.Opponent.Class.Life <= 0 || _currentPair.Opponent.Class.IsDead)
                {
                    _ai.Cr_playoutActionSequence = playoutActionSequence;
                    // 勝つ攻撃ができた場合、ターンエンドを呼ぶ必要はない
                    yield break;
                }

                // Reached only when the pass has not won; end-of-turn effects can still finish the
                // leader, so the sequence then includes TURNEND.
                _currentPair = _operator.CallTurnEnd(_currentPair);
                playoutActionSequence.Add(new AIPlayOutAction(PlayOutCommand.TURNEND, null, null));

                if (_currentPair.Opponent.Class.Life <= 0)
                {
                    _ai.Cr_playoutActionSequence = playoutActionSequence;
                    // ターンエンドで相手リーダーがなくなった場合、これ以上試算しても意味はない。
                    yield break;
                }

                // The opponent's turn start is simulated as well; if that kills the opponent
                // leader, the sequence is stored without a separate action for it.
                _currentPair = _operator.CallOpponentTurnStart(_currentPair);

                if (_currentPair.Opponent.Class.Life <= 0)
                {
                    _ai.Cr_playoutActionSequence = playoutActionSequence;
                    yield break;
                }
                // Yields one frame between passes; a pass that did not win leaves
                // _ai.Cr_playoutActionSequence untouched.
                yield return null;
            }
        }

        private List<BattleCardBase> GetAllCardsToPlay(List<BattleCardBase> cardsToPlay, List<int> playPtn, BattlePlayerPair pair)
        {
            // The PP left after the whole pattern is played; tokens are only added while this
            // budget covers them.
            int currentCost = _ai.CurrentVirtualField.PlayPtnCostCache.GetRestPpAfterPlayPtn(playPtn, _ai.CurrentVirtualField);

            List<BattleCardBase> retList = new List<BattleCardBase>(cardsToPlay);
            for (int i = 0; i < cardsToPlay.Count; i++)
            {
                List<int> tokenSource = _paramQuery.GetAddedCardIdsWhenPlayout(cardsToPlay[i]);
                foreach (int tokenCardId in tokenSource)
                {
                    BattleCardBase token = _ai.tokenManager.GetTokenFromId(tokenCardId, true);

                    bool tokenWillPlayout = false;
                    // A fixed use cost takes precedence when it is not -1 and is affordable;
                    // otherwise the normal cost is tried, so FixedUseCost 5, Cost 2 and 3 PP left
                    // adds the token and leaves 1.
                    if (token.FixedUseCost != -1 && token.FixedUseCost <= currentCost)
                    {
                        currentCost -= token.FixedUseCost;
                        tokenWillPlayout = true;
                    }
                    else if (token.Cost <= currentCost)
                    {
                        currentCost -= token.Cost;
                        tokenWillPlayout = true;
                    }

                    if (tokenWillPlayout)
                    {
                        // The token is placed among the cards after its source by priority bonus,
                        // higher priority first.
                        float tokenPriority = _paramQuery.GetPriorityBonus(token, null);

                        // Searching from position i + 1 of the growing list, the token goes before
                        // the first card with lower priority, or equal priority and lower cost; if
                        // none is found, it is appended.
                        for (int j = (i + 1); j <= retList.Count; j++)
                        {
                            if (j == retList.Count)
                            {
                                retList.Add(token);
                                break;
                            }
                            else
                            {
                                float infoPriority = _paramQuery.GetPriorityBonus(retList[j], null);
                                // For example, with token priority 2 and cost 3, a later card of
                                // priority 2 and cost 1 makes the token go in front of it.
                                if (infoPriority < tokenPriority ||
                                    (infoPriority == tokenPriority && retList[j].Cost < token.Cost))
                                {
                                    retList.Insert(j, token);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return retList;
        }

        private IEnumerator SimulateBattleOnField(List<AIPlayOutAction> playoutActionSequence, int evoIndex)
        {
            // 進化先の戦闘
            if (evoIndex > 0 && _currentPair.Self.ClassAndInPlayCardList.Count > evoIndex)
            {
                // AllyInplayCards is read at evoIndex - 1 and ClassAndInPlayCardList at evoIndex,
                // and both are treated as the card chosen for this pass.
                AIVirtualCard inplay = CurrentField.AllyInplayCards[evoIndex - 1];
                if (inplay.IsAbleEvolution())
                {
                    // The evolution happens before any attack in this battle, so the evolved stats
                    // and any evolve skill damage count toward lethal.
                    BattleCardBase evolveCard = _currentPair.Self.ClassAndInPlayCardList[evoIndex];
                    BattleCardBase skillTarget = null;
                    _currentPair = SimulateEvolution(_currentPair, evolveCard, out skillTarget);
                    playoutActionSequence.Add(new AIPlayOutAction(PlayOutCommand.EVOLVE, evolveCard,
                        skillTarget != null ? new List<BattleCardBase> { skillTarget } : null));

                    if (_currentPair.Opponent.Class.Life <= 0)
                    {
                        yield break;
                    }
                }
            }

            // 今ある盤面でとりあえず攻撃できるだけカードを突撃させる
            while (true)
            {
                // Picks the first class or in-play card that may attack the opponent leader, given
                // the opponent's in-play cards, and whose final self-damage is below its life, so
                // it survives the attack.
                BattleCardBase attackableKilledCard = _currentPair.Self.ClassAndInPlayCardList.FirstOrDefault(card =>
                {
                    // Damage of 3 to a card with 3 life makes it ineligible; only strictly smaller
                    // damage passes.
                    if (_paramQuery.IsAttackPossible(card, _currentPair.Opponent.Class, _currentPair.Opponent.InPlayCards) &&
                        (card.CalculateFinalDamageAmount(_paramQuery.GetAttackSelfDamage(card), true, false) < card.Life))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                });
                if (attackableKilledCard == null)
                {
                    break;
                }

                // Every attack targets the opponent leader; other enemy cards are never attacked
                // here.
                _currentPair = _operator.CallAttack(_currentPair, attackableKilledCard, _currentPair.Opponent.Class, CurrentField.BestPlayPtn);

                playoutActionSequence.Add(new AIPlayOutAction(PlayOutCommand.ATTACK, attackableKilledCard,
                    new List<BattleCardBase> { _currentPair.Opponent.Class }));

                // The loop also ends when no card qualifies any more, as checked above.
                if (_currentPair.Opponent.Class.Life <= 0)
                {
                    break;
                }
            }
        }

        private BattlePlayerPair SimulateEvolution(BattlePlayerPair sourcePair, BattleCardBase evoCard, out BattleCardBase skillTarget)
        {
            skillTarget = null;
            // The opponent leader is chosen when it is a candidate, otherwise the first candidate;
            // with no candidates the evolution runs with a null target.
            List<BattleCardBase> evoTargetCards = _paramQuery.GetEvoSelectCandidates(evoCard, sourcePair);
            if (evoTargetCards != null && evoTargetCards.Count > 0)
            {
                // プレイヤーリーダーを優先する
                skillTarget = !evoTargetCards.Contains(sourcePair.Opponent.Class) ? evoTargetCards[0] : sourcePair.Opponent.Class;

            }

            return _operator.CallEvolve(sourcePair, evoCard, skillTarget, CurrentField.BestPlayPtn);
        }

        private BattlePlayerPair SimulatePlay(BattlePlayerPair sourcePair, BattleCardBase playCard, List<BattleCardBase> playPlan, out List<BattleCardBase> targetCardList, List<int> playPtn)
        {
            // handCard is only used on the non-choice path below, to read the card's
            // playout-target tags.
            AIVirtualCard handCard = CurrentField.SearchVirtualCard(playCard);

            // playCardが、プレイする際にターゲットを取る必要があるカードだった場合ターゲットを取得する
            List<BattleCardBase> skillTargets = new List<BattleCardBase>();

            // Targets from every select skill on the card are collected into one list and passed
            // to a single CallPlay.
            IEnumerable<SkillBase> selectSkills = playCard.GetSelectTypeSkill(false);
            foreach (var skill in selectSkills)
            {
                // Discard candidates and board targets are both handled for the same skill, so one
                // skill can add targets of both kinds.
                IEnumerable<BattleCardBase> burialSelectTargets = _paramQuery.GetBurialSelectableCards(skill, playCard);
                IEnumerable<BattleCardBase> selectTargets = _paramQuery.GetSelectableCards(skill, sourcePair);

                // 捨てる対象を選択する
                if (burialSelectTargets.IsNotNullOrEmpty())
                {
                    BattleCardBase target = null;
                    foreach (var burialCard in burialSelectTargets)
                    {
                        // まだ選択しておらず、プレイ予定にも含まれないカードを優先する
                        if (!skillTargets.Contains(burialCard) && !playPlan.Any(card => card.Index == burialCard.Index))
                        {
                            target = burialCard;
                            break;
                        }
                    }

                    if (target != null)
                    {
                        skillTargets.Add(target);
                    }
                    else
                    {
                        // When every burial candidate is already chosen or planned for play, the
                        // first one not yet chosen is used, if any.
                        BattleCardBase fallbackTarget = burialSelectTargets.FirstOrDefault(c => !skillTargets.Contains(c));
                        if (fallbackTarget != null)
                        {
                            skillTargets.Add(fallbackTarget);
                        }
                    }
                }

                // 選択対象が居る。
                if (selectTargets.IsNotNullOrEmpty())
                {
                    //  三択タグがあれば、タグの結果を使う
                    if (skill.IsChoiceType)
                    {
                        // The choice tag's picks are used in order; each missing, invalid or
                        // already chosen pick is replaced with the first target not yet chosen.
                        List<BattleCardBase> choiceCards = _paramQuery.Tag_CondChoice(playCard, playPtn, selectTargets);
                        int selectCount = ChoiceUtility.GetNumberOfCardsToSelect(skill);

                        for (int i = 0; i < selectCount; i++)
                        {
                            BattleCardBase currentChoiceCard = null;
                            if (i < choiceCards.Count)
                            {
                                currentChoiceCard = choiceCards[i];
                            }

                            // TagCardが無い、存在しないカードと被ったらitr取得で物を置換する
                            if (currentChoiceCard == null || !selectTargets.Contains(currentChoiceCard) || skillTargets.Contains(currentChoiceCard))
                            {
                                // If every select target is already chosen, nothing is added for
                                // this slot, so fewer than selectCount targets can result.
                                foreach (BattleCardBase cardItr in selectTargets)
                                {
                                    if (!skillTargets.Contains(cardItr))
                                    {
                                        skillTargets.Add(cardItr);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                skillTargets.Add(currentChoiceCard);
                            }
                        }
                    }
                    else
                    {
                        // プレイが必要な、選択対象だった
                        List<AIVirtualCard> virtualSelectTargets = GetVirtualCardList(selectTargets);
                        // The playout-target tags narrow the selectable virtual cards before they
                        // are scored.
                        List<AIVirtualCard> playoutTargets = handCard.TagCollections.PlayoutTargetTags.GetPlayoutTargets(handCard, CurrentField, virtualSelectTargets);

                        // One slot per target the skill selects; each slot starts at priority -1
                        // so any candidate, even one scoring 0, can fill it.
                        int count = skill.GetSkillSelectCount();
                        // ターゲットの優先度を算出する
                        List<int> priority = new List<int>();
                        List<BattleCardBase> findTargets = new List<BattleCardBase>();

                        for (int i = 0; i < count; i++)
                        {
                            priority.Add(-1);
                            findTargets.Add(null);
                        }

                        // Each candidate scores 1 as an attackable unit and 1 as the opponent's
                        // leader, and replaces the first slot whose score is lower; the replaced
                        // card is dropped, not moved down.
                        for (int i = 0; i < playoutTargets.Count; i++)
                        {
                            int returnCount = 0;
                            if (playoutTargets[i].IsUnit && playoutTargets[i].Attackable)
                            {
                                returnCount += 1;
                            }

                            if (playoutTargets[i].IsLeader && playoutTargets[i].IsAlly == false)
                            {
                                returnCount += 1;
                            }

                            // With 2 slots and candidates A (0), B (1), C (1) in order: A takes
                            // slot 0, B replaces A there, and C takes slot 1, so B and C are
                            // chosen.
                            for (int num = 0; num < count; num++)
                            {
                                if (returnCount > priority[num])
                                {
                                    priority[num] = returnCount;
                                    findTargets[num] = playoutTargets[i].BaseCard;
                                    break;
                                }
                            }
                        }

                        // Slots no candidate filled stay null and are left out.
                        skillTargets.AddRange(findTargets.Where(c => c != null));
                    }
                }
            }

            targetCardList = skillTargets;
            // The play uses the current field's best play pattern, not the playPtn argument, which
            // is only used for the choice tag.
            return _operator.CallPlay(sourcePair, playCard, skillTargets, CurrentField.BestPlayPtn);
        }

        private List<AIVirtualCard> GetVirtualCardList(IEnumerable<BattleCardBase> cardList)
        {
            // Cards with no virtual counterpart on the current field are dropped, so the result
            // can be shorter than the input.
            List<AIVirtualCard> retList = new List<AIVirtualCard>();
            foreach (BattleCardBase card in cardList)
            {
                AIVirtualCard aiCard = CurrentField.SearchVirtualCard(card);
                if (aiCard != null)
                {
                    retList.Add(aiCard);
                }
            }
            return retList;
        }
    }
}
