using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Extension
{
	/// <summary>
	/// A skill that puts cards into play: at most five cards fit, the cards beyond overflow and are
	/// banished.
	/// </summary>
	public abstract class SkillBaseSummon : SkillBase
	{
		/// <summary>
		/// A summoned card and the effect it comes with.
		/// </summary>
		public class CardEffectPair
		{
			public CardEffectPair(BattleCardBase card, VfxBase summonEffect)
			{
				this.card = card;
				this.summonEffect = summonEffect;
			}

			public BattleCardBase card;
			public VfxBase summonEffect;
		}

		/// <summary>
		/// The cards a summon put into play and those that did not fit (they are banished);
		/// enumerated, it gives the cards put into play.
		/// </summary>
		public class SummonedCardsList : IEnumerable<BattleCardBase>
		{
			public SummonedCardsList()
			{
				summonedCardEffectPairList = new List<CardEffectPair>();
				overflowCardEffectPairList = new List<CardEffectPair>();
			}

			public List<CardEffectPair> summonedCardEffectPairList;
			public List<CardEffectPair> overflowCardEffectPairList;
			public IEnumerable<BattleCardBase> summonedCards { get { return summonedCardEffectPairList.Select(p => p.card).ToList(); } }
			public IEnumerable<BattleCardBase> overflowCards { get { return overflowCardEffectPairList.Select(p => p.card).ToList(); } }

			public IEnumerator<BattleCardBase> GetEnumerator()
			{
				return summonedCards.GetEnumerator();
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}

		protected SkillBaseSummon(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

		/// <summary>
		/// Makes the token cards of a token text ("id:id", with "|n" for n copies of each).
		/// </summary>
		public static List<BattleCardBase> CreateTokens(BattlePlayerBase player, string tokenText)
		{
			var result = new List<BattleCardBase>();
			if (string.IsNullOrEmpty(tokenText) || tokenText == SkillFilterCreator.ContentKeyword.OPT_NULL.ToStringCustom())
			{
				return result;
			}
			int copies = System.Math.Max(1, SkillOptionValue.ParseTokenOption(tokenText));
			var master = CardMaster.GetInstanceForBattle();
			foreach (var id in SkillOptionValue.ParseOptionTokenID(tokenText))
			{
				for (int i = 0; i < copies; i++)
				{
					result.Add(player.BattleMgr.CreateBattleCard(master.GetCardParameterFromId(id), player.IsPlayer));
				}
			}
			return result;
		}

		/// <summary>
		/// Puts the cards into the player's side, in order, as long as there is room.
		/// </summary>
		protected VfxWith<SummonedCardsList> Summon(BattlePlayerBase player, List<BattleCardBase> cards, SkillProcessor skillProcessor)
		{
			var list = new SummonedCardsList();
			var result = SequentialVfxPlayer.Create();
			foreach (var card in cards)
			{
				bool fits = player.InPlayCards.Count() < BattlePlayerBase.MAX_INPLAY_COUNT;
				var vfx = player.CardManagement(card, skillProcessor, BattlePlayerBase.CARD_MANAGEMENT.SUMMON, UsedRandom);
				result.Register(vfx);
				(fits ? list.summonedCardEffectPairList : list.overflowCardEffectPairList).Add(new CardEffectPair(card, NullVfx.GetInstance()));
			}
			return new VfxWith<SummonedCardsList>(result, list);
		}
	}
}
