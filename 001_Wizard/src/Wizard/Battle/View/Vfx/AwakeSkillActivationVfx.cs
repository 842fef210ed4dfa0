/*
 * Plays the awake activation effect and its sound on the card's transform through the shared
 * load-and-play base.
 */
namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// スキルの発動演出 - 覚醒
    /// </summary>
    public class AwakeSkillActivationVfx : LoadAndPlayEffectVfx
    {
        public AwakeSkillActivationVfx(BattleCardView cardView)
         : base("stt_act_awake_1", "se_stt_act_awake_1", cardView.Transform, 0.5f)
        { }
    }
}
