/*
 * Plays the berserk activation effect and its sound on the card's transform through the shared
 * load-and-play base.
 */
namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// スキルの発動演出 - バーサーク
    /// </summary>
    public class BerserkSkillActivationVfx : LoadAndPlayEffectVfx
    {
        public BerserkSkillActivationVfx(BattleCardView cardView)
         : base("stt_act_berserk_1", "se_stt_act_berserk_1", cardView.Transform, 0.5f)
        { }
    }
}
