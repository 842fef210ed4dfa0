namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// The effects of a card drawn into the user's hand.
	/// </summary>
	public static class PlayerDrawCardToHandVfx
	{
		/// <summary>
		/// Puts the card under the user's hand, keeping where it stands, so that the hand can lay
		/// it out.
		/// </summary>
		public class ChangePlayerHandCardParentVfx : VfxBase
		{
			private readonly BattleCardView _cardView;

			public ChangePlayerHandCardParentVfx(BattleCardView cardView)
			{
				_cardView = cardView;
			}

			public override void Play()
			{
				var battleMgr = BattleMgrBase.GetIns();
				var hand = battleMgr == null || battleMgr.BattlePlayer == null ? null : battleMgr.BattlePlayer.HandControl;
				if (_cardView != null && _cardView.Transform != null && hand != null && hand.Transform != null)
				{
					_cardView.Transform.SetParent(hand.Transform, true);
				}
				IsEnd = true;
			}
		}
	}
}
