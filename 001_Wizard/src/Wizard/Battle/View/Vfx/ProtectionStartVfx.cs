/*
 * Starts the STT_LOOP_PROTECTION_1 loop on the card view's wrap object if CheckPlayBuff finds
 * none, then tints the loop with the colour for the given protection type and ends at once. Unlike
 * ProtectionClassStartVfx, it works on the wrap object, uses a different loop, and plays no
 * reflection one-shot.
 */
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View.Vfx
{
    public class ProtectionStartVfx : VfxBase
    {
        private BattleCardView _cardView;
        private ProtectionColorType _colorType;
        

        public ProtectionStartVfx(BattleCardView cardView, ProtectionColorType colorType)
        {
            _cardView = cardView;
            _colorType = colorType;
        }

        public override void Play()
        {
            var effect = GameMgr.GetIns().GetEffectMgr().CheckPlayBuff(EffectMgr.EffectType.STT_LOOP_PROTECTION_1, _cardView.CardWrapObject);
            if (effect == null)
            {
                effect = GameMgr.GetIns().GetEffectMgr().StartBuff(
                    EffectMgr.EffectType.STT_LOOP_PROTECTION_1, _cardView.CardWrapObject);
            }

            // This uses the same table order as ProtectionClassStartVfx, so the enum values must
            // match indices 0 to 3.
            var effectColor = PROTECTION_EFFECT_COLOR[(int)_colorType];
            
            MotionUtils.ChangeParticleSystemColor(
                effect.GetGameObjIns(),
                effectColor);

            // Ending within Play makes this an instant step.
            IsEnd = true;
        }

        private static readonly Color[] PROTECTION_EFFECT_COLOR =
        {
            Global.PROTECTION_COLOR_DAMAGE_CUT,
            Global.PROTECTION_COLOR_INDESTRUCTIBLE,
            Global.PROTECTION_COLOR_MULTI_INVALID,
            Global.PROTECTION_COLOR_DAMAGE_REFLECTION
        };
    }
}
