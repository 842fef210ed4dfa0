/*
 * Plays one side's turn with a simple greedy rule. A coroutine waits one frame at a time, skipping
 * frames until the effects have finished. It then lists every legal move, runs the move chosen by
 * SelectMove, and repeats. When no move is chosen it ends that side's turn; if the battle ends
 * first, it stops without ending the turn. Playing a card always takes precedence over attacking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard
{
    public class EnemyAITimeOverLogic
    {
        public static System.Collections.IEnumerator Move(BattleMgrBase mgr, BattlePlayerBase ally, BattlePlayerBase oppo)
        {
            while(true)
            {
                yield return null;

                if (mgr.IsBattleEnd)
                {
                    yield break;
                }

                if (!mgr.VfxMgr.IsEnd)
                {
                    continue;
                }

                // Moves are listed again on every pass, because each executed move changes the
                // board.
                List<AIMove> moves = EnemyAIUtil.GetAllMoves(new BattlePlayerPair(ally, oppo));
                AIMove move = SelectMove(moves);

                if (move == null)
                {
                    break;
                }

                move.RunOperation(mgr, ally.IsPlayer);
            }

            EnemyAIUtil.TurnEnd(mgr, ally.IsPlayer);
        }

        private static AIMove SelectMove(List<AIMove> moves)
        {
            //プレイできるカードがある場合
            List<AIPlayMove> playMoves = moves.Where(m => m.Type == AIMoveType.Play).Select(m => m as AIPlayMove).ToList();
            // Only the highest-cost plays are considered. Among them, the one whose targets score
            // highest wins, and the earliest one wins a tie. Because the best score starts at
            // int.MinValue, a play with no targets (score 0) can still be chosen.
            if (playMoves.Count() > 0)
            {
                int maxCost = playMoves.Max(m => m.Src.Cost);
                List<AIPlayMove> maxCostPlayMoves = playMoves.Where(m => m.Src.Cost == maxCost).ToList();

                AIMove bestMove = null;
                int bestTargetFactor = int.MinValue;

                for (int i = 0; i < maxCostPlayMoves.Count; i++)
                {
                    AIPlayMove move = maxCostPlayMoves[i];
                    int targetFactorSum = 0;

                    if (move.Targets != null)
                    {
                        for (int targetCount = 0; targetCount < move.Targets.Count; targetCount++)
                        {
                            BattleCardBase target = move.Targets[targetCount];

                            if (target == null)
                            {
                                continue;
                            }

                            if (target.IsClass)
                            {
                                targetFactorSum++;
                            }
                            else
                            {
                                // A follower target adds (attack + life) * 1000 + cost * 10, while
                                // a class target adds 1. For example, a 2/3 follower costing 2
                                // scores 5020, far above a class target.
                                targetFactorSum += (target.Atk + target.Life) * 1000 + target.Cost * 10;
                            }
                        }
                    }

                    if (targetFactorSum > bestTargetFactor)
                    {
                        bestTargetFactor = targetFactorSum;
                        bestMove = move;
                    }
                }

                return bestMove;
            }

            //攻撃できる場合
            List<AIAttackMove> attackMoves = moves.Where(m => m.Type == AIMoveType.Attack).Select(m => m as AIAttackMove).ToList();
            // Targets with the independent or shield-attack flag are skipped. Each attack scores
            // its attacker's cost * 100000 plus the same target weighting: a cost 3 attacker
            // hitting the class scores 300001. Because the best score starts at 0, an attack needs
            // a positive score to be chosen; if none has one, null is returned and the turn ends.
            if (attackMoves.Count() > 0)
            {
                int bestTargetFactor = 0;
                AIMove bestMove = null;
                foreach (AIAttackMove m in attackMoves)
                {
                    int targetFactorSum = 0;

                    if (m.Target != null)
                    {
                        //バリアターゲットは無視する
                        if (m.Target.SkillApplyInformation.IsIndependent || m.Target.SkillApplyInformation.IsShieldAttack)
                        {
                            continue;
                        }

                        targetFactorSum += m.Src.Cost * 100000;

                        if (m.Target.IsClass)
                        {
                            targetFactorSum += 1;
                        }
                        else
                        {
                            targetFactorSum += (m.Target.Atk + m.Target.Life) * 1000 + m.Target.Cost * 10;
                        }
                    }

                    if (targetFactorSum > bestTargetFactor)
                    {
                        bestTargetFactor = targetFactorSum;

                        bestMove = m;
                    }
                }

                return bestMove;
            }

            // With no play and no attack moves, returning null ends the turn loop.
            return null;
        }
    }
}
