/*
 * Plays an already loaded battle effect while moving it in a straight line from the deck to a
 * target position over SUMMON_TIME, then waits that long again so later steps start only after the
 * move has had time to finish.
 */
using System;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class DeckSelfSummonEffectBattleVfx : EffectBattleVfxBase
    {

        private const float SUMMON_TIME = 0.5f;

        public DeckSelfSummonEffectBattleVfx(EffectBattle effect, BattleCardView cardView, Wizard.Battle.Resource.IBattleResourceMgr resourceMgr, Func<Vector3> getTargetPositionFunc)
            : base(effect, cardView, resourceMgr, getTargetPositionFunc)
        {
            // A null effect means nothing is registered, so this player has no steps to run.
            if (effect == null)
            {
                return;
            }

            CardParameter cardParameter = cardView.CardInfo.BaseParameter;

            Register(ParallelVfxPlayer.Create(CreatePlayVfx(), CreateStartTweenVfx(EffectMgr.MoveType.LINEAR_FROM_DECK, EffectMgr.TargetType.NONE, getTargetPositionFunc, SUMMON_TIME, cardView.CardInfo.IsPlayer, null)));
            Register(WaitVfx.Create(SUMMON_TIME));
        }
    }
}
