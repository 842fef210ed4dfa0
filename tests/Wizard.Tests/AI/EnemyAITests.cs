/*
 * Runs the enemy AI against a small TestBattleMgr board. Setup deals and summons the enemy's
 * cards, starts two enemy turns, then hands both sides to a new EnemyAI, so the AI's view starts
 * from that board. Tests that change the battle afterwards call RefreshField before ChooseAction.
 * The tests check script parsing, the chosen command and its targets, that simulation works on the
 * AI's own virtual cards, and play tag conditions.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.Touch;
using Wizard.Battle.View.Vfx;
using Wizard.Tests.Battle;
using Xunit;

namespace Wizard.Tests.AI
{
	/// <summary>
	/// The enemy AI on a small battle of the battle core's test manager: the AI's side is the enemy.
	/// </summary>
	[Collection("Engine")]
	public class EnemyAITests
	{
		// The enemy with PP 2, a 2/2 that may attack and a 3/3 of cost 2 in hand; the player with a 1/1.
		static EnemyAI Setup(TestBattleMgr battle, out BattleCardBase mine, out BattleCardBase hand, out BattleCardBase theirs)
		{
			// Passing false puts each card on the enemy's side, the AI's side. The card arguments
			// are cost, attack and life.
			mine = battle.InPlay(false, battle.Card(false, 2, 2, 2));
			hand = battle.InHand(false, battle.Card(false, 2, 3, 3));
			theirs = battle.InPlay(true, battle.Card(true, 1, 1, 1));
			// Two turns of the enemy as the battle starts them (a new battle turn: a follower summoned
			// before may attack), each drawing a card it can't afford.
			battle.BattleEnemy.DeckCardList.AddRange(new[] { battle.Card(false, 9, 1, 1), battle.Card(false, 9, 1, 1) });
			battle.ControlTurnStartOpponent();
			battle.ControlTurnStartOpponent();
			var ai = new EnemyAI();
			ai.InitOnGame(battle.BattleEnemy, battle.BattlePlayer);
			return ai;
		}

		[Fact]
		public void ScriptExpressionParsesAndEvaluates()
		{
			// Traced: 2 * (3 + 4) is 14, so >= 14 gives 1; 1 MAX 0 gives 1; 1 AND 1 gives 1.
			// Constants need no card or field, so all four arguments are null.
			Assert.Equal(1f, new AIPolishConvertedExpression("2 * (3 + 4) >= 14 AND 1 MAX 0").EvalArg((AIVirtualCard)null, null, null, null));
			// Division binds first: 10 - (4 / 2) is 8, not 3.
			Assert.Equal(8f, new AIPolishConvertedExpression("10 - 4 / 2").EvalArg((AIVirtualCard)null, null, null, null));

			var buff = new AIAttackBuff("ALLY_FOLLOWER, GUARD, 2, 1, TEMP");
			// The two leading words become filters; the numbers and TEMP fill the buff's other
			// parts.
			Assert.Equal(2, buff.Filters.Count);
			Assert.Equal(AIScriptTokenArgType.TEMP, buff.TempOrPerm);
		}

		[Fact]
		public void TheAiPlaysTheCardItsScorersRankFirst()
		{
			BattleCardBase mine, hand, theirs;
			var ai = Setup(new TestBattleMgr(), out mine, out hand, out theirs);

			var action = ai.ChooseAction();

			Assert.Equal(PlayOutCommand.PLAY, action.Command);
			Assert.Same(hand, action.Card);
		}

		[Fact]
		public void WithNothingToPlayTheLeaderIsAttacked()
		{
			var battle = new TestBattleMgr();
			BattleCardBase mine, hand, theirs;
			var ai = Setup(battle, out mine, out hand, out theirs);
			// Spending every PP leaves the 3/3 unaffordable, and RefreshField rebuilds the AI's
			// view so it sees that.
			battle.BattleEnemy.UsePp(battle.BattleEnemy.Pp);
			ai.RefreshField(EnemyAI.EmptyPlayPtn);

			var action = ai.ChooseAction();

			Assert.Equal(PlayOutCommand.ATTACK, action.Command);
			Assert.Same(battle.BattlePlayer.Class, action.Targets[0]);
		}

		[Fact]
		public void AGuardIsAttackedFirst()
		{
			var battle = new TestBattleMgr();
			BattleCardBase mine, hand, theirs;
			var ai = Setup(battle, out mine, out hand, out theirs);
			// A player's 1/3 of cost 2 that gives itself guard when played.
			var guard = battle.InHand(true, battle.Card(true, 2, 1, 3, "guard", "when_play", "character=me&target=self"));
			battle.Play(guard);
			battle.BattleEnemy.UsePp(battle.BattleEnemy.Pp);
			ai.RefreshField(EnemyAI.EmptyPlayPtn);

			var action = ai.ChooseAction();

			Assert.Equal(PlayOutCommand.ATTACK, action.Command);
			Assert.Same(guard, action.Targets[0]);
		}

		[Fact]
		public void SimulatingLeavesTheBattleUntouched()
		{
			var battle = new TestBattleMgr();
			BattleCardBase mine, hand, theirs;
			var ai = Setup(battle, out mine, out hand, out theirs);
			var sim = new AIOperationSimulatorAccessor(ai);

			ai.ChooseAction();
			// Simulates the 2/2 attacking the 1/1 on the AI's virtual pair; the returned pair
			// holds the outcome.
			var after = sim.CallAttack(new BattlePlayerPair(battle.BattleEnemy, battle.BattlePlayer), mine, theirs, EnemyAI.EmptyPlayPtn);

			// The real cards keep their life and place, while the simulated 1/1 took 2 damage and
			// is gone from the simulated field.
			Assert.Equal(1, theirs.Life);
			Assert.Equal(2, mine.Life);
			Assert.Contains(theirs, battle.BattlePlayer.InPlayCards);
			Assert.Empty(after.Opponent.InPlayCards);
			Assert.DoesNotContain(sim.CurrentField.EnemyInplayCards, c => !c.IsDead);
		}

		[Fact]
		public void APlayTagHoldsOnlyWhenItsConditionDoes()
		{
			BattleCardBase mine, hand, theirs;
			var ai = Setup(new TestBattleMgr(), out mine, out hand, out theirs);
			var field = ai.CurrentVirtualField;
			var owner = field.SearchVirtualCard(mine);
			var tag = new AIPlayTag();

			Assert.True(tag.InitFromTextAsset(new AIPlayTagAsset { Type = "PlayBonus", Arg = "OWN_ATK * 2", Condition = "ENEMY_INPLAY_TOTAL >= 1" }));
			Assert.True(tag.CheckCondition(owner, EnemyAI.EmptyPlayPtn, field.ParamQuery, field));
			// OWN_ATK is the owner's attack: 2 * 2 = 4.
			Assert.Equal(4f, tag.EvalArg(owner, EnemyAI.EmptyPlayPtn, field.ParamQuery, field));

			// Destroying the virtual 1/1 drops ENEMY_INPLAY_TOTAL to 0, so the condition fails.
			field.EnemyInplayCards[0].Destroy();
			Assert.False(tag.CheckCondition(owner, EnemyAI.EmptyPlayPtn, field.ParamQuery, field));
		}
	}
}
