using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.Mulligan;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// The mulligan of the opponent's side. Its first cards are drawn face down (unless shown), and
	/// the exchange is known from the hand it has afterwards: the first cards not in that hand were
	/// returned, the cards of that hand not among the first cards were drawn for them.
	/// </summary>
	public class OpponentMulliganCtrl
	{
		protected readonly BattlePlayerBase _player;
		protected readonly MulliganInfoControl _mulliganInfo;
		protected readonly List<BattleCardBase> _firstDrawList = new List<BattleCardBase>();

		/// <summary>
		/// Whether the info panel marks the opponent ready once its exchange is shown.
		/// </summary>
		protected readonly bool _isUseExchangeMark;

		/// <summary>
		/// The opponent's cards are drawn face down.
		/// </summary>
		protected bool _isHideCard = true;

		protected MulliganViewBase _mulliganView;

		private List<int> _dealIndexList;
		private List<int> _mulliganAfterCardIndexList;

		public OpponentMulliganCtrl(BattlePlayerBase player, MulliganInfoControl mulliganInfo, bool isUseExchangeMark)
		{
			_player = player;
			_mulliganInfo = mulliganInfo;
			_isUseExchangeMark = isUseExchangeMark;
			_mulliganView = new MulliganViewBase(KeepZone, mulliganInfo);
		}

		/// <summary>
		/// The first cards stand on the side's panel.
		/// </summary>
		private UnityEngine.GameObject KeepZone => _player.BattleView == null ? null : _player.BattleView.CommonPanel;

		public List<BattleCardBase> GetFirstDrawList()
		{
			return _firstDrawList;
		}

		public MulliganInfoControl GetMulliganInfo()
		{
			return _mulliganInfo;
		}

		/// <summary>
		/// The indexes of the cards the server dealt, drawn as the first cards.
		/// </summary>
		public void SetDealIndexList(List<int> dealIndexList)
		{
			_dealIndexList = dealIndexList;
		}

		/// <summary>
		/// The indexes of the cards in hand once the opponent has exchanged.
		/// </summary>
		public void SetMulliganAfterCardIndexList(List<int> mulliganAfterCardIndexList)
		{
			_mulliganAfterCardIndexList = mulliganAfterCardIndexList;
		}

		public int[] GetMulliganAfterCardIndexList()
		{
			return _mulliganAfterCardIndexList == null ? new int[0] : _mulliganAfterCardIndexList.ToArray();
		}

		/// <summary>
		/// Before any card is drawn, the first cards (those dealt, else the top of the deck);
		/// afterwards, the cards of the hand after the exchange that are still in the deck.
		/// </summary>
		public VfxBase DrawFirstMulliganCard()
		{
			List<BattleCardBase> cards;
			if (_firstDrawList.Count == 0)
			{
				cards = _dealIndexList != null
					? _player.DeckCardList.Where(c => _dealIndexList.Contains(c.Index)).ToList()
					: _player.DeckCardList.Take(PlayerMulliganCtrl.FIRST_DRAW_COUNT).ToList();
				_firstDrawList.AddRange(cards);
			}
			else
			{
				var afterIndexes = _mulliganAfterCardIndexList ?? new List<int>();
				cards = _player.DeckCardList.Where(c => afterIndexes.Contains(c.Index)).ToList();
			}
			return _player.MoveToHand(cards);
		}

		public virtual VfxBase StartMulliganVfx(SkillProcessor skillProcessor)
		{
			var result = SequentialVfxPlayer.Create(DrawFirstMulliganCard());
			result.Register(new EnemyMulliganDrawVfx(_firstDrawList, _isHideCard));
			result.Register(_mulliganView.SortFirstDrawsToKeepZone(_firstDrawList));
			return result;
		}

		/// <summary>
		/// The first cards not in the hand after the exchange, and their slots.
		/// </summary>
		public void GetAbandonCardList(BattleMgrBase battleMgr, ref List<BattleCardBase> abandonList, ref List<int> abandonListIndex)
		{
			var afterIndexes = _mulliganAfterCardIndexList ?? _firstDrawList.Select(c => c.Index).ToList();
			abandonList = new List<BattleCardBase>();
			abandonListIndex = new List<int>();
			for (int i = 0; i < _firstDrawList.Count; i++)
			{
				if (!afterIndexes.Contains(_firstDrawList[i].Index))
				{
					abandonList.Add(_firstDrawList[i]);
					abandonListIndex.Add(i);
				}
			}
		}

		/// <summary>
		/// The returned cards go back into the deck, and the cards drawn for them take their slots.
		/// </summary>
		public VfxBase SubmitMulliganVfx(List<BattleCardBase> abandonList)
		{
			var newCards = _player.HandCardList.Where(c => !_firstDrawList.Contains(c)).ToList();
			var newList = new Dictionary<int, BattleCardBase>();
			for (int i = 0; i < abandonList.Count && i < newCards.Count; i++)
			{
				newList[_firstDrawList.IndexOf(abandonList[i])] = newCards[i];
			}
			_player.MoveToDeck(abandonList);
			var result = SequentialVfxPlayer.Create(_MulliganSwap(newList, abandonList));
			if (_isUseExchangeMark && _mulliganInfo != null)
			{
				result.Register(InstantVfx.Create(_mulliganInfo.SetOpponentReady));
			}
			return result;
		}

		/// <summary>
		/// For a battle against the AI: the opponent keeps the first cards it has not marked.
		/// </summary>
		public VfxBase Submit(IList<BattleCardBase> abandonList)
		{
			var abandoned = abandonList.Where(c => _firstDrawList.Contains(c)).ToList();
			var drawn = _player.DeckCardList.Except(abandoned).Take(abandoned.Count).ToList();
			var result = SequentialVfxPlayer.Create(_player.MoveToHand(drawn));
			result.Register(SubmitMulliganVfx(abandoned));
			_player.CallRecordingMulligan(abandoned, drawn.Select(c => c.Index).ToArray());
			return result;
		}

		public VfxBase MoveCardToStaticPosition(BattleCardBase card, int index, bool isAbandon)
		{
			return MulliganViewBase.MoveCardToMulliganZone(card, KeepZone, index, _mulliganInfo, isAbandon);
		}

		protected virtual VfxBase _MulliganSwap(IDictionary<int, BattleCardBase> newList, IList<BattleCardBase> oldList)
		{
			return _CardSwapAndMoveToStaticPositionVfx(newList, oldList, false, _isHideCard);
		}

		/// <summary>
		/// Each returned card leaves its slot and the card drawn for it takes the slot. isPlayer
		/// plays the hand's sound; isHideCard keeps the new cards face down.
		/// </summary>
		protected VfxBase _CardSwapAndMoveToStaticPositionVfx(IDictionary<int, BattleCardBase> newList, IList<BattleCardBase> oldList, bool isPlayer, bool isHideCard)
		{
			return MulliganViewBase.SwapCards(_firstDrawList, newList, oldList, KeepZone, _mulliganInfo, isPlayer, isHideCard);
		}
	}
}
