/*
 * Stops the STT_LOOP_PROTECTION_1 loop that ProtectionStartVfx starts on the card's wrap object,
 * and ends within the same Play call.
 */
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View.Vfx
{
    public class ProtectionStopVfx : VfxBase
    {
        private BattleCardView _cardView;

        public ProtectionStopVfx(BattleCardView cardView)
        {
            _cardView = cardView;
        }

        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.STT_LOOP_PROTECTION_1, _cardView.CardWrapObject);
            IsEnd = true;
        }
    }
}
