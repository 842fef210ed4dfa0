/*
 * Turns on the card template's spell-boost frame effect when played, unless the callback reports
 * an action card; the callback is evaluated at play time, not at construction.
 */
using System;

namespace Wizard.Battle.View.Vfx
{
	public class SpellChargeLoopStartVfx : VfxBase
	{
		private readonly IBattleCardView _view;
		private readonly Func<bool> _getIsActionCard;

		public SpellChargeLoopStartVfx(IBattleCardView view, Func<bool> getIsActionCard)
		{
			_view = view;
			_getIsActionCard = getIsActionCard;
		}
		
		public override void Play()
		{
			base.Play();
			// Finished is set before the check, so the early return still ends the step.
			IsEnd = true;

			if (_getIsActionCard.Invoke())
			{
				return;
			}
			else
			{
				_view.CardTemplate._spellBoostFrameEffect.SetActive(true);
			}
		}
	}
}
