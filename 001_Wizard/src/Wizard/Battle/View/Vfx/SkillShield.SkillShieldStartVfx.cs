/*
 * Starts the looping invincible-skill buff on the card's wrap object through the effect manager
 * and marks itself finished within the same Play call.
 */
namespace Wizard.Battle.View.Vfx
{
	public class SkillShieldStartVfx : VfxBase
	{
		private readonly BattleCardView cardView;

		public SkillShieldStartVfx(BattleCardView cardView)
		{
			this.cardView = cardView;
		}

		public override void Play()
		{
			GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.STT_LOOP_SKILL_INVINCIBLE_1, cardView.CardWrapObject);
			IsEnd = true;
		}
	}
}
