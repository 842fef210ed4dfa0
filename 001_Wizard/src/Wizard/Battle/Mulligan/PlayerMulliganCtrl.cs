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
		/// The marked cards go back into the deck at random places and as many are drawn.
		/// </summary>
		public virtual VfxBase Submit(SkillProcessor skillProcessor)
		{
			if (IsSubmitted)
			{
				return NullVfx.GetInstance();
			}
			IsSubmitted = true;
			var abandoned = _abandonList.ToList();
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
		/// The effect of the exchange: each new card takes the place of a returned one.
		/// </summary>
		protected virtual VfxBase _MulliganSwap(IDictionary<int, BattleCardBase> newList, IList<BattleCardBase> oldList)
		{
			return NullVfx.GetInstance();
		}
	}
}
