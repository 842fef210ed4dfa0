using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.Mulligan;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// The user's mulligan in a network battle: the first cards are the ones the server dealt, and
	/// they stand in the keep zone until the exchange.
	/// </summary>
	public class NetworkPlayerMulliganCtrl : PlayerMulliganCtrl
	{
		/// <summary>
		/// True once the first cards stand in the keep zone.
		/// </summary>
		protected bool _isSetOnCard;

		protected MulliganViewBase _playerMulliganView;

		private List<int> _dealIndexList;

		public NetworkPlayerMulliganCtrl(BattlePlayerBase player, MulliganInfoControl mulliganInfo, BattlePlayerView view)
			: base(player, mulliganInfo, view)
		{
			_playerMulliganView = new MulliganViewBase(view == null ? null : view.CommonPanel, mulliganInfo);
			MulliganView = _playerMulliganView;
		}

		public void SetDealIndexList(List<int> dealIndexList)
		{
			_dealIndexList = dealIndexList;
		}

		/// <summary>
		/// The dealt cards (the top of the deck while none are known) go into the hand as the first
		/// cards.
		/// </summary>
		public VfxBase DrawFirstMulliganCard()
		{
			_firstDrawList.Clear();
			var cards = _dealIndexList != null
				? _player.DeckCardList.Where(c => _dealIndexList.Contains(c.Index)).ToList()
				: _player.DeckCardList.Take(FIRST_DRAW_COUNT).ToList();
			_firstDrawList.AddRange(cards);
			return _player.MoveToHand(cards);
		}

		public override VfxBase StartMulliganVfx(SkillProcessor skillProcessor)
		{
			var result = SequentialVfxPlayer.Create(DrawFirstMulliganCard());
			result.Register(new PlayerMulliganDrawVfx(_firstDrawList, GetMulliganInfo()));
			result.Register(_playerMulliganView.SortFirstDrawsToKeepZone(_firstDrawList));
			result.Register(InstantVfx.Create(() => _isSetOnCard = true));
			return result;
		}

		protected override VfxBase _MulliganSwap(IDictionary<int, BattleCardBase> newList, IList<BattleCardBase> oldList)
		{
			return _CardSwapAndMoveToStaticPositionVfx(newList, oldList, true, false);
		}

		/// <summary>
		/// Each returned card leaves its slot and the card drawn for it takes the slot. isPlayer
		/// plays the hand's sound; isHideCard keeps the new cards face down.
		/// </summary>
		protected VfxBase _CardSwapAndMoveToStaticPositionVfx(IDictionary<int, BattleCardBase> newList, IList<BattleCardBase> oldList, bool isPlayer, bool isHideCard)
		{
			return MulliganViewBase.SwapCards(_firstDrawList, newList, oldList, _view == null ? null : _view.CommonPanel, _mulliganInfo, isPlayer, isHideCard);
		}
	}
}
