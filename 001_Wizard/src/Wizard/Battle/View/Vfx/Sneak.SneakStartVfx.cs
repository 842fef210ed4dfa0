/*
 * Starts the looping sneak buff effect on the card's wrap object and marks itself finished
 * immediately in Play.
 */
namespace Wizard.Battle.View.Vfx
{
	public class SneakStartVfx : VfxBase
	{
		private readonly BattleCardView cardView;

		public SneakStartVfx(BattleCardView cardView)
		{
			this.cardView = cardView;
		}

		public override void Play()
		{
			GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.STT_LOOP_SNEAK_1, cardView.CardWrapObject);
			IsEnd = true;
		}
	}
}
