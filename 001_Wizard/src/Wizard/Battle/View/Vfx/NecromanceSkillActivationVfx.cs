/*
 * Plays the necromance activation effect and SE. Its position comes from a delegate: X and Y of
 * the card object, Z of the card's wrapper object.
 */
namespace Wizard.Battle.View.Vfx
{
    using UnityEngine;

    public class NecromanceSkillActivationVfx : LoadAndPlayEffectVfx
    {
        public NecromanceSkillActivationVfx(BattleCardView cardView)
            : base("stt_act_necromance_1", "se_stt_act_necromance_1", () =>
            {
                var vPos = cardView.GameObject.transform.position;
                return new Vector3(vPos.x, cardView.GameObject.transform.position.y, cardView.CardWrapObject.transform.position.z);
            }, 0.5f)
        {
        }
    }
}
