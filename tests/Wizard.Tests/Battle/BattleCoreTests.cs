/*
 * Runs battle rules on TestBattleMgr, a BattleMgrBase with no views or phases. Its constructor
 * makes the game manager, fixes the random seed, makes both leaders and starts the player's turn.
 * Card makes unplaced cards from JSON with fresh ids, and InHand, InPlay and Play move them. Each
 * test builds its board, acts through the player side or the operate manager, and checks life, PP,
 * zones and skill state.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Wizard.Battle.Phase;
using Wizard.Battle.Recovery;
using Wizard.Battle.Resource;
using Wizard.Battle.View.Vfx;
using Wizard.BattleMgr;
using Xunit;

namespace Wizard.Tests.Battle
{
	/// <summary>
	/// A battle without views, log or phases: the two sides, their leaders and the cards the test
	/// puts into their hands and fields.
	/// </summary>
	sealed class TestBattleMgr : BattleMgrBase
	{
		/// <summary>
		/// The pieces BattleMgrBase's constructor takes: null recovery managers, no resource
		/// manager and no phase creator.
		/// </summary>
		sealed class Contents : IBattleMgrContentsCreator
		{
			/// <summary>
			/// A fixed seed makes random skills, such as random_array below, give the same result
			/// each run.
			/// </summary>
			public int RandomSeed { get { return 7; } }
			public IRecoveryManager RecoveryManager { get { return new NullRecoveryManager(); } }
			public IRecoveryRecordManager RecoveryRecordManager { get { return new NullRecoveryRecordManager(); } }
			public IBattleResourceMgr CreateResourceMgr() { return null; }
			public VfxMgr CreateVfxMgr() { return new VfxMgr(); }
			public IPhaseCreator CreatePhaseCreator(BattleMgrBase battleMgr) { return null; }
		}

		/// <summary>
		/// Each card made takes the next id from here, so no two cards of one battle share an id.
		/// </summary>
		int _nextId = 100000000;

		static Contents NewContents()
		{
			// NewContents runs as the argument to the base constructor, so the game manager exists
			// before BattleMgrBase is built.
			GameMgr.CreateIns();
			return new Contents();
		}

		public TestBattleMgr() : base(NewContents())
		{
			// A virtual battle writes no battle log; tests whose skills write to the log turn this
			// off.
			IsVirtualBattle = true;
			CreateClassCard(true, 1);
			CreateClassCard(false, 2);
			// Only the player's turn is started; the enemy's turns come from
			// ControlTurnStartOpponent.
			BattlePlayer.TurnStart(new SkillProcessor(), false);
		}

		public BattleCardBase Card(bool isPlayer, int cost, int atk, int life, string skill = "", string timing = "", string target = "", string option = "", CardBasePrm.CharaType type = CardBasePrm.CharaType.NORMAL)
		{
			var data = new JsonData();
			data["card_id"] = _nextId++;
			data["char_type"] = (int)type;
			data["cost"] = cost;
			data["atk"] = atk;
			data["life"] = life;
			data["skill"] = skill;
			data["timing"] = timing;
			data["skill_target"] = target;
			data["skill_option"] = option;
			// The card is made for its side but placed nowhere; InHand or InPlay places it.
			return CreateBattleCard(new CardParameter(data), isPlayer);
		}

		public BattleCardBase InHand(bool isPlayer, BattleCardBase card)
		{
			GetBattlePlayer(isPlayer).MoveToHand(new List<BattleCardBase> { card });
			return card;
		}

		public BattleCardBase InPlay(bool isPlayer, BattleCardBase card)
		{
			// Summoned straight into play, without a hand or a cost.
			GetBattlePlayer(isPlayer).CardManagement(card, new SkillProcessor(), BattlePlayerBase.CARD_MANAGEMENT.SUMMON, false);
			return card;
		}

		public void Play(BattleCardBase card)
		{
			// Always played by the player's side, from its hand and with its PP.
			BattlePlayer.PlayCard(card, new SkillProcessor());
		}
	}

	[Collection("Engine")]
	public class BattleCoreTests
	{
		const string OPPONENT_UNIT = "character=op&target=inplay&card_type=unit";
		const string SELF = "character=me&target=self";

		[Fact]
		public void PlayingACardPaysItsCost()
		{
			var battle = new TestBattleMgr();
			battle.BattlePlayer.SetPpTotal(5);
			var card = battle.InHand(true, battle.Card(true, 3, 2, 2));

			battle.Play(card);

			// 5 PP less the cost of 3 leaves 2.
			Assert.Equal(2, battle.BattlePlayer.Pp);
			Assert.True(card.IsInplay);
			Assert.DoesNotContain(card, battle.BattlePlayer.HandCardList);
		}

		[Fact]
		public void AnAttackTradesDamageAndDestroysAtZeroLife()
		{
			var battle = new TestBattleMgr();
			var attacker = battle.InPlay(true, battle.Card(true, 2, 3, 4));
			var defender = battle.InPlay(false, battle.Card(false, 2, 1, 3));

			battle.BattlePlayer.Attack(attacker, defender, new SkillProcessor());

			// The 1/3 takes 3 and falls to 0; the 3/4 takes 1 back and keeps 3.
			Assert.Equal(3, attacker.Life);
			Assert.False(defender.IsInplay);
			Assert.Contains(defender, battle.BattleEnemy.CemeteryList);
			Assert.True(attacker.IsInplay);
		}

		[Fact]
		public void TheBattleEndsWhenALeadersLifeReachesZero()
		{
			var battle = new TestBattleMgr();
			var attacker = battle.InPlay(true, battle.Card(true, 5, 25, 5));

			Assert.False(battle.IsBattleEnd);
			// An attack of 25 takes the enemy leader to zero or below.
			battle.BattlePlayer.Attack(attacker, battle.BattleEnemy.Class, new SkillProcessor());

			Assert.True(battle.BattleEnemy.Class.Life <= 0);
			Assert.True(battle.IsBattleEnd);
			Assert.Equal(BattleMgrBase.BATTLE_RESULT_TYPE.WIN, battle.BattleResult);

			// Both leaders fall at once on the player's turn: the player loses.
			var both = new TestBattleMgr();
			// The player's leader is brought to zero or below first; the attack then fells the
			// enemy's.
			both.BattlePlayer.Class.Damage(25, true);
			both.BattlePlayer.Attack(both.InPlay(true, both.Card(true, 5, 25, 5)), both.BattleEnemy.Class, new SkillProcessor());
			Assert.Equal(BattleMgrBase.BATTLE_RESULT_TYPE.LOSE, both.BattleResult);
		}

		[Fact]
		public void BanishRemovesTheOpponentsFollowerFromTheGame()
		{
			var battle = new TestBattleMgr();
			battle.BattlePlayer.SetPpTotal(10);
			var target = battle.InPlay(false, battle.Card(false, 2, 2, 2));
			// A spell of cost 4 with no attack or life that banishes the opponent's follower when
			// played; 10 PP covers it.
			var card = battle.InHand(true, battle.Card(true, 4, 0, 0, "banish", "when_play", OPPONENT_UNIT, string.Empty, CardBasePrm.CharaType.SPELL));

			battle.Play(card);

			Assert.True(target.IsBanished);
			// Banished cards go to the banish list, not the cemetery.
			Assert.Contains(target, battle.BattleEnemy.BanishList);
			Assert.DoesNotContain(target, battle.BattleEnemy.CemeteryList);
		}

		[Fact]
		public void ReturnCardSendsTheFollowerBackToItsOwnersHand()
		{
			var battle = new TestBattleMgr();
			battle.BattlePlayer.SetPpTotal(10);
			var target = battle.InPlay(false, battle.Card(false, 2, 2, 2));
			var card = battle.InHand(true, battle.Card(true, 2, 0, 0, "return_card", "when_play", OPPONENT_UNIT, string.Empty, CardBasePrm.CharaType.SPELL));

			battle.Play(card);

			Assert.False(target.IsInplay);
			Assert.Contains(target, battle.BattleEnemy.HandCardList);
		}

		[Fact]
		public void ACardWithTwoTargetSkillsIsPlayedOnceWithBothPicks()
		{
			var battle = new TestBattleMgr();
			battle.BattlePlayer.SetPpTotal(10);
			var first = battle.InPlay(false, battle.Card(false, 2, 2, 5));
			var second = battle.InPlay(false, battle.Card(false, 2, 2, 5));
			// Two damage skills, each with its own target and amount: index 0 of the picks takes
			// 1, index 1 takes 3.
			var card = battle.InHand(true, battle.Card(true, 2, 0, 0, "damage,damage", "when_play,when_play",
				OPPONENT_UNIT + "&index=0," + OPPONENT_UNIT + "&index=1", "damage=1,damage=3", CardBasePrm.CharaType.SPELL));
			var operate = battle.OperateMgr;

			operate.StartSelectCard(card, false);
			operate.BattleCardSelect(card, first, true, true);
			// One pick of two is not enough: the card stays in hand until the second.
			Assert.Contains(card, battle.BattlePlayer.HandCardList);
			operate.BattleCardSelect(card, second, true, true);
			operate.PlayCard(card, true, operate.SelectedCards.ToList());

			// Traced: 10 - 2 = 8 PP; 5 - 1 = 4 and 5 - 3 = 2 life.
			Assert.Equal(8, battle.BattlePlayer.Pp);
			Assert.Equal(4, first.Life);
			Assert.Equal(2, second.Life);
		}

		[Fact]
		public void RushAndQuickLetAFollowerAttackOnTheTurnItIsPlayed()
		{
			// A battle that is not virtual: the skills write their gain lines to the battle log.
			var battle = new TestBattleMgr { IsVirtualBattle = false };
			battle.BattlePlayer.SetPpTotal(10);
			var plain = battle.InHand(true, battle.Card(true, 1, 1, 1));
			var rush = battle.InHand(true, battle.Card(true, 2, 2, 2, "rush", "when_play", SELF));
			var quick = battle.InHand(true, battle.Card(true, 3, 3, 3, "quick", "when_play", SELF));

			battle.Play(plain);
			battle.Play(rush);
			battle.Play(quick);

			// Without rush or quick a follower just played may not attack. Rush lifts that but
			// bars attacking the leader; quick lifts both.
			Assert.True(plain.IsSummonDrunkenness);
			Assert.True(rush.SkillApplyInformation.IsRush);
			Assert.False(rush.IsSummonDrunkenness);
			Assert.True(rush.IsCantAttackClass);
			Assert.True(quick.SkillApplyInformation.IsQuick);
			Assert.False(quick.IsSummonDrunkenness);
			Assert.False(quick.IsCantAttackClass);
		}

		[Fact]
		public void AttackCountGivesASecondAttack()
		{
			// A battle that is not virtual: the attack count's and the ward's gain lines go to the battle log.
			var battle = new TestBattleMgr { IsVirtualBattle = false };
			battle.BattlePlayer.SetPpTotal(10);
			var card = battle.InHand(true, battle.Card(true, 2, 1, 5, "attack_count", "when_play", SELF, "attack_count=2"));
			var ward = battle.InHand(true, battle.Card(true, 2, 1, 1, "guard", "when_play", SELF));
			var defender = battle.InPlay(false, battle.Card(false, 1, 0, 9));

			battle.Play(card);
			battle.Play(ward);
			Assert.True(ward.SkillApplyInformation.IsGuard);
			// attack_count=2 gives two attacks. One attack uses one, and the 0/9 takes 1: 9 - 1 =
			// 8.
			Assert.Equal(2, card.AttackableCount);
			battle.BattlePlayer.Attack(card, defender, new SkillProcessor());

			Assert.Equal(1, card.AttackableCount);
			Assert.Equal(8, defender.Life);
		}

		[Fact]
		public void RandomArraySpreadsItsCountOverTheRange()
		{
			var battle = new TestBattleMgr();
			battle.BattlePlayer.SetPpTotal(10);
			// random_range=3&max=5 asks for an array of three entries adding up to 5, spread by
			// the seeded random.
			var card = battle.InHand(true, battle.Card(true, 1, 1, 1, "random_array", "when_play", SELF, "random_range=3&max=5"));

			battle.Play(card);

			var array = card.SkillApplyInformation.SkillRandomArray;
			Assert.Equal(3, array.Length);
			Assert.Equal(5, array.Sum());
		}

		[Fact]
		public void TheDummyDeckGrowsByWhatItsHiddenCardsLack()
		{
			var battle = new TestBattleMgr();
			battle.SBattleLoad = new UnityEngine.GameObject("SBattleLoad").AddComponent<SBattleLoad>();
			battle.SBattleLoad.CardHolder = new UnityEngine.GameObject("CardHolder");
			// Two hidden dummy cards before the one shown.
			var holders = battle.GetCardParameterListInfo(true).HolderCards;
			// Three holders, the first two hidden, so one is shown at the start.
			for (int i = 0; i < 3; i++)
			{
				holders.Add(new UnityEngine.GameObject("DeckCard" + i));
			}
			holders[0].SetActive(false);
			holders[1].SetActive(false);

			new DummyDeckChangeCardVfx(true, 6).Play();

			// Six more cards shown onto the one already shown: 1 + 6 = 7.
			Assert.Equal(7, holders.Count(h => h.activeSelf));
		}
	}
}
