using UnityEngine;
using Wizard.Tests.Battle;
using Xunit;

namespace Wizard.Tests.AI
{
	/// <summary>
	/// The enemy AI's turn as it runs on the battle's frames.
	/// </summary>
	[Collection("Engine")]
	public class EnemyAITurnTests
	{
		[Fact]
		public void HavingEvolvedOnceTheEnemyEndsItsTurn()
		{
			EngineLoop.Reset();
			var battle = new TestBattleMgr();
			var enemy = battle.BattleEnemy;
			// Three of a shipped follower that evolves (the shipped master, not one kept by another
			// test): one is drawn, two stand in play since this turn.
			Wizard.Scripts.UI.Maintenance.CardMasterLocalFileUtility.DeleteAllCardMasterLocalFile();
			CardMaster.ParseCardMaster(null, () => { });
			var scout = CardMaster.GetInstanceForBattle().GetCardParameterFromId(101011010);
			battle.SetupDeck(false, new[] { scout, scout, scout });
			battle.ControlTurnStartOpponent();
			var first = battle.InPlay(false, enemy.DeckCardList[0]);
			var second = battle.InPlay(false, enemy.DeckCardList[0]);
			enemy.EvolCount = 2;
			enemy.EvolveWaitTurnCount = 0;
			var ai = new EnemyAI();
			ai.InitOnGame(enemy, battle.BattlePlayer);

			// The AI thinks on the engine's frames while the battle plays its effects (as the main phase does).
			ai.ExecuteEnemyAI(true);
			for (int i = 0; i < 600 && enemy.IsSelfTurn; i++)
			{
				EngineLoop.Step();
				battle.VfxMgr.Update(Time.deltaTime);
			}

			Assert.False(enemy.IsSelfTurn);
			Assert.Single(new[] { first, second }, card => card.IsEvolution);
			Assert.Equal(1, enemy.EvolCount);
		}
	}
}
