using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Mulligan
{
	/// <summary>
	/// The mulligan of the user's side: the first cards are drawn, the user marks the ones to return,
	/// and on submit they go back into the deck at random places and as many new cards are drawn.
	/// </summary>
	public class PlayerMulliganCtrl
	{
		public const int FIRST_DRAW_COUNT = 3;

		protected readonly BattlePlayerBase _player;
		protected readonly MulliganInfoControl _mulliganInfo;
		protected readonly BattlePlayerView _view;
		protected readonly List<BattleCardBase> _firstDrawList = new List<BattleCardBase>();
		readonly List<BattleCardBase> _abandonList = new List<BattleCardBase>();
		List<int> _mulliganAfterCardIndexList;

		public PlayerMulliganCtrl(BattlePlayerBase player, MulliganInfoControl mulliganInfo, BattlePlayerView view)
		{
			_player = player;
			_mulliganInfo = mulliganInfo;
			_view = view;
		}

		public IList<BattleCardBase> FirstDrawList { get { return _firstDrawList; } }

		/// <summary>
		/// The view of the first cards, set by the scene's mulligan view.
		/// </summary>
		public MulliganViewBase MulliganView { get; set; }
		public IList<BattleCardBase> AbandonList { get { return _abandonList; } }
		public bool IsSubmitted { get; private set; }

		public List<BattleCardBase> GetFirstDrawList()
		{
			return _firstDrawList;
		}

		public MulliganInfoControl GetMulliganInfo()
		{
			return _mulliganInfo;
		}

		/// <summary>
		/// Draws the first cards of the side.
		/// </summary>
		public virtual VfxBase StartMulliganVfx(SkillProcessor skillProcessor)
		{
			_firstDrawList.Clear();
			int count = System.Math.Min(FIRST_DRAW_COUNT, _player.DeckCardList.Count);
			var drawn = _player.DeckCardList.Take(count).ToList();
			_firstDrawList.AddRange(drawn);
			return _player.MoveToHand(drawn);
		}

		/// <summary>
		/// Marks a first card to be returned, or keeps it again.
		/// </summary>
		public void RegisterAbandonCard(BattleCardBase card)
		{
			if (_firstDrawList.Contains(card) && !_abandonList.Contains(card))
			{
				_abandonList.Add(card);
			}
		}

		public void UnregisterAbandonCard(BattleCardBase card)
		{
			_abandonList.Remove(card);
		}

		/// <summary>
		/// The marked cards go back into the deck at random places and as many are drawn. In a battle
		/// with a server they only go to it: its answer is the new hand (SubmitMulliganVfx).
		/// </summary>
		public virtual VfxBase Submit(SkillProcessor skillProcessor)
		{
			if (IsSubmitted)
			{
				return NullVfx.GetInstance();
			}
			IsSubmitted = true;
			var abandoned = _abandonList.ToList();
			if (_player.BattleMgr is NetworkBattleManagerBase)
			{
				_player.CallRecordingMulligan(abandoned, new int[0]);
				return NullVfx.GetInstance();
			}
			var keep = _player.DeckCardList.Except(abandoned).ToList();
			_player.MoveToDeck(abandoned);
			var newCards = keep.Take(abandoned.Count).ToList();
			var result = SequentialVfxPlayer.Create();
			result.Register(_player.MoveToHand(newCards));
			foreach (var card in abandoned)
			{
				_player.DeckCardList.Remove(card);
				_player.DeckCardList.Insert(_player.BattleMgr.StableRandom(_player.DeckCardList.Count + 1), card);
			}
			var dictionary = new Dictionary<int, BattleCardBase>();
			for (int i = 0; i < abandoned.Count && i < newCards.Count; i++)
			{
				dictionary[_firstDrawList.IndexOf(abandoned[i])] = newCards[i];
			}
			result.Register(_MulliganSwap(dictionary, abandoned));
			_player.CallRecordingMulligan(abandoned, newCards.Select(c => c.Index).ToArray());
			return result;
		}

		/// <summary>
		/// The first cards stand on the side's panel.
		/// </summary>
		UnityEngine.GameObject KeepZone { get { return _player.BattleView == null ? null : _player.BattleView.CommonPanel; } }

		/// <summary>
		/// The indexes of the cards in hand once the side has exchanged, as the server sends them.
		/// </summary>
		public void SetMulliganAfterCardIndexList(List<int> mulliganAfterCardIndexList)
		{
			_mulliganAfterCardIndexList = mulliganAfterCardIndexList;
		}

		/// <summary>
		/// The first cards that are not in the hand after the exchange (or, without that hand, the
		/// marked ones), and their slots.
		/// </summary>
		public void GetAbandonCardList(BattleMgrBase battleMgr, ref List<BattleCardBase> abandonList, ref List<int> abandonListIndex)
		{
			abandonList = new List<BattleCardBase>();
			abandonListIndex = new List<int>();
			for (int i = 0; i < _firstDrawList.Count; i++)
			{
				var card = _firstDrawList[i];
				bool isAbandoned = _mulliganAfterCardIndexList != null ? !_mulliganAfterCardIndexList.Contains(card.Index) : _abandonList.Contains(card);
				if (isAbandoned)
				{
					abandonList.Add(card);
					abandonListIndex.Add(i);
				}
			}
		}

		/// <summary>
		/// The server's exchange: the returned cards go back into the deck, the cards of the hand
		/// after the exchange are drawn, and each takes the slot of a returned card.
		/// </summary>
		public VfxBase SubmitMulliganVfx(List<BattleCardBase> abandonList)
		{
			IsSubmitted = true;
			var afterIndexes = _mulliganAfterCardIndexList ?? new List<int>();
			var newCards = _player.DeckCardList.Where(c => afterIndexes.Contains(c.Index) && !abandonList.Contains(c)).ToList();
			var result = SequentialVfxPlayer.Create();
			result.Register(_player.MoveToHand(newCards));
			result.Register(_player.MoveToDeck(abandonList));
			var newList = new Dictionary<int, BattleCardBase>();
			for (int i = 0; i < abandonList.Count && i < newCards.Count; i++)
			{
				newList[_firstDrawList.IndexOf(abandonList[i])] = newCards[i];
			}
			result.Register(_MulliganSwap(newList, abandonList));
			return result;
		}

		/// <summary>
		/// A first card moves to its slot of the kept cards or of the returned ones.
		/// </summary>
		public VfxBase MoveCardToStaticPosition(BattleCardBase card, int index, bool isAbandon)
		{
			return MulliganViewBase.MoveCardToMulliganZone(card, KeepZone, index, _mulliganInfo, isAbandon);
		}

		/// <summary>
		/// The effect of the exchange: each new card takes the place of a returned one.
		/// </summary>
		protected virtual VfxBase _MulliganSwap(IDictionary<int, BattleCardBase> newList, IList<BattleCardBase> oldList)
		{
			return MulliganViewBase.SwapCards(_firstDrawList, newList, oldList, KeepZone, _mulliganInfo, true, false);
		}
	}
}
