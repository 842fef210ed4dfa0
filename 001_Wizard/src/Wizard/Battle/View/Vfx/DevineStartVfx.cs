/*
 * Starts the looping STT_LOOP_PROTECTION_1 buff on the card's CardWrapObject and ends at once;
 * DevineStopVfx stops it.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class DevineStartVfx : VfxBase
    {
        private BattleCardView cardView;

        public DevineStartVfx(BattleCardView cardView)
        {
            this.cardView = cardView;
        }

        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.STT_LOOP_PROTECTION_1, cardView.CardWrapObject);
            IsEnd = true;
        }
    }
}
