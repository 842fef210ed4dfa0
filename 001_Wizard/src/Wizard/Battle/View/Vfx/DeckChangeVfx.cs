/*
 * Sets a player's status panel deck count to the current deck list size and finishes within the
 * same Play call.
 */
namespace Wizard.Battle.View.Vfx
{
	public class DeckChangeVfx : VfxBase
	{	
		private readonly BattlePlayerBase battlePlayerBase;

		public DeckChangeVfx(BattlePlayerBase battlePlayerBase){
			this.battlePlayerBase = battlePlayerBase;
		}

		public override void Play ()
		{
		
			battlePlayerBase.StatusPanelControl.SetDeck(battlePlayerBase.DeckCardList.Count);
			IsEnd = true;	
		}
	}
}
