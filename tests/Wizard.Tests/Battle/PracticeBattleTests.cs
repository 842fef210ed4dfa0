using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Wizard.Battle.Mulligan;
using Wizard.Battle.Phase;
using Xunit;

namespace Wizard.Tests.Battle
{
	/// <summary>
	/// A practice battle as the program opens it: the start up to its game managers (SetUp makes
	/// them; the start stops at the UI container, whose prefab does not ship), the battle's data as
	/// the deck and class selections leave it, and the battle screen BattleUI with blank scene parts
	/// (its prefab does not ship), on the engine's frames. Each test begins at the mulligan.
	/// </summary>
	[Collection("Engine")]
	public class PracticeBattleTests : IDisposable
	{
		readonly CultureInfo _culture = CultureInfo.DefaultThreadCurrentCulture;
		BattleMgrBase _battle;

		public PracticeBattleTests()
		{
			Forget();
			WizardBoot.Program.Start();
			Assert.True(EngineLoop.RunUntil(() => GameMgr.GetIns() != null && GameMgr.GetIns().GetInputMgr() != null, 300));
			Wizard.Data.Master.Refresh(null);
			// The shipped cards, not a master kept by another test.
			Wizard.Scripts.UI.Maintenance.CardMasterLocalFileUtility.DeleteAllCardMasterLocalFile();
			CardMaster.ParseCardMaster(null, () => { });
			Global.IS_LOAD_ALLDONE = true;
			var dataMgr = GameMgr.GetIns().GetDataMgr();
			dataMgr.SetPlayerCharaId(1);
			dataMgr.SetCurrentDeckData(Enumerable.Repeat(100011010, 10));
		}

		/// <summary>
		/// The opponent as the class selection takes it from the shipped practice setting and AI deck.
		/// </summary>
		void OpenPractice()
		{
			GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.PRACTICE;
			new GameObject("ClassSelectionPage").AddComponent<ClassSelectionPage>().OnSelectClass(2, 1);
			OpenBattleScreen();
		}

		void OpenBattleScreen()
		{
			// The screen stays while the start goes on changing scenes; its scene parts (SBattleLoad,
			// BattleControl) are blank, as its prefab would hold them.
			var ui = new GameObject("Battle").AddComponent<BattleUI>();
			UnityEngine.Object.DontDestroyOnLoad(ui.gameObject);
			foreach (var field in typeof(BattleUI).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.IsDefined(typeof(SerializeField))))
			{
				var part = new GameObject(field.Name);
				part.transform.SetParent(ui.transform, false);
				field.SetValue(ui, part.AddComponent(field.FieldType));
			}
			// The scene's alert dialogue, hidden until an alert shows.
			var alert = new GameObject("AlertDialogue");
			alert.SetActive(false);
			ui.GetComponentInChildren<SBattleLoad>().AlertDialogue = alert;
			Assert.True(EngineLoop.RunUntil(() => BattleMgrBase.GetIns() != null && BattleMgrBase.GetIns().GetCurrentPhase() is MulliganPhaseBase, 600));
			_battle = BattleMgrBase.GetIns();
		}

		public void Dispose()
		{
			Global.IS_LOAD_ALLDONE = false;
			WizardBoot.Program.Stop();
			Forget();
			CultureInfo.DefaultThreadCurrentCulture = _culture;
			CultureInfo.DefaultThreadCurrentUICulture = _culture;
		}

		static void Forget()
		{
			EngineLoop.Reset();
			GameMgr.Destroy();
			global::Cute.Toolbox.Clear();
			ToolboxGame.UIManager = null;
			ToolboxGame.SetUp = null;
		}

		[Fact]
		public void KeepingTheFirstHandTheBattleReachesItsFirstTurn()
		{
			OpenPractice();
			Assert.Equal(3, _battle.BattlePlayer.HandCardList.Count);
			// The opponent plays the shipped AI deck, a copy of each of its cards.
			Assert.Equal(new[] { 100011010, 100012010, 100014010, 101011010, 102011010, 103014010 }, _battle.BattleEnemy.HandCardList.Concat(_battle.BattleEnemy.DeckCardList).Select(c => c.CardId).OrderBy(id => id));

			_battle.MulliganSubmit();

			Assert.True(EngineLoop.RunUntil(() => _battle.GetCurrentPhase() is MainPhase && _battle.CurrentTurn == 1, 600));
			Assert.NotEqual(_battle.BattlePlayer.IsSelfTurn, _battle.BattleEnemy.IsSelfTurn);
		}

		[Fact]
		public void AMulliganExchangeReplacesTheChosenCard()
		{
			OpenPractice();
			var firstCards = _battle.MulliganMgr.PlayerMlgCtrl.FirstDrawList.ToList();

			_battle.MulliganMgr.PlayerMlgCtrl.RegisterAbandonCard(firstCards[1]);
			_battle.MulliganSubmit();

			Assert.True(EngineLoop.RunUntil(() => _battle.GetCurrentPhase() is MainPhase, 600));
			// The hand after the exchange, before the first turn's draw (which may draw the card back).
			var hand = _battle.BattlePlayer.HandCardList.Take(3).ToList();
			Assert.Equal(new[] { firstCards[0], firstCards[2] }, hand.Take(2));
			Assert.DoesNotContain(firstCards[1], hand);
			Assert.Equal(_battle.BattlePlayer.IsSelfTurn ? 4 : 3, _battle.BattlePlayer.HandCardList.Count);
		}

		[Fact]
		public void WhenTheUsersLeaderFallsTheBattleGoesOnToItsResult()
		{
			OpenPractice();
			_battle.MulliganSubmit();
			Assert.True(EngineLoop.RunUntil(() => _battle.GetCurrentPhase() is MainPhase, 600));

			// The user gives up (the battle menu's retire): the leader's life falls to 0.
			_battle.PlayRetire();

			Assert.True(EngineLoop.RunUntil(() => _battle.GetCurrentPhase() is IResultPhase, 600));
			EngineLoop.Run(10);
			Assert.IsAssignableFrom<IResultPhase>(_battle.GetCurrentPhase());
			Assert.Equal(BattleMgrBase.BATTLE_RESULT_TYPE.LOSE, _battle.BattleResult);
		}

		[Fact]
		public void AStoryBattleWithTheShippedAISettingReachesItsFirstTurn()
		{
			var dataMgr = GameMgr.GetIns().GetDataMgr();
			dataMgr.m_BattleType = DataMgr.BattleType.STORY;
			// The story list loads the AI files of its settings before a chapter's battle is chosen.
			var setting = Wizard.Data.Master.StoryAISettingList.GetSettingData(2);
			Wizard.Data.Master.LoadAICsv(new AICsvLoadingInfo(setting.DeckId, setting.StyleId, setting.EmoteId), null);
			// The opponent as the area select sets it for a chapter's battle.
			dataMgr.SetEnemyCharaId(2);
			dataMgr.SetStoryAILogicAndDeckData(2, 2);
			OpenBattleScreen();

			Assert.Equal(6, _battle.BattleEnemy.HandCardList.Count + _battle.BattleEnemy.DeckCardList.Count);
			_battle.MulliganSubmit();

			Assert.True(EngineLoop.RunUntil(() => _battle.GetCurrentPhase() is MainPhase && _battle.CurrentTurn == 1, 600));
		}
	}
}
