/*
 * Starts or recolours the looping protection effect on a card mesh within one Play call, then ends
 * at once. If CheckPlayBuff finds the loop already on the mesh, the loop is only recoloured.
 * Otherwise the loop is started; for damage reflection, a one-shot reflection effect is first
 * played just in front of the mesh. The colour comes from a table indexed by the colour type's
 * integer value.
 */
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View.Vfx
{
    public class ProtectionClassStartVfx : VfxBase
    {
        private GameObject _cardMesh;
        private ProtectionColorType _colorType;

        /// <summary>
        /// Offsets the one-shot reflection effect by -0.01 on z from the mesh position.
        /// </summary>
        private readonly Vector3 EFFECT_OFFSET_FROM_MESH = new Vector3(0, 0, -0.01f);

        public ProtectionClassStartVfx(GameObject cardMesh, ProtectionColorType colorType)
        {
            _cardMesh = cardMesh;
            _colorType = colorType;
        }

        public override void Play()
        {
            var effectMgr = GameMgr.GetIns().GetEffectMgr();

            var effectType = EffectMgr.EffectType.STT_LOOP_PROTECTION_2;
            // The table order must match the enum's integer values: 0 damage cut, 1
            // indestructible, 2 multi invalid, 3 damage reflection.
            var effectColor = PROTECTION_EFFECT_COLOR[(int)_colorType];

            var effect = effectMgr.CheckPlayBuff(effectType, _cardMesh);

            if (effect == null)
            {
                if (_colorType == ProtectionColorType.DamageReflection)
                {
                    var reflectionEffect = effectMgr.Start(
                        EffectMgr.EffectType.STT_ACT_REFLECTION_1, _cardMesh.transform.position + EFFECT_OFFSET_FROM_MESH, null
                    );
                    // The one-shot effect gets the same colour as the loop.
                    MotionUtils.ChangeParticleSystemColor(reflectionEffect.GetGameObjIns(), effectColor);
                }

                effect = effectMgr.StartBuff(effectType, _cardMesh);
            }
            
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
