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
			StartTheProgram();
		}

		void StartTheProgram()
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

		/// <summary>
		/// The battle screen, its prefab not shipping: its scene parts (SBattleLoad, BattleControl) are
		/// blank, as its prefab would hold them, and the scene's alert dialogue is hidden until an alert shows.
		/// </summary>
		internal static BattleUI BlankBattleScreen()
		{
			var ui = new GameObject("Battle").AddComponent<BattleUI>();
			foreach (var field in typeof(BattleUI).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.IsDefined(typeof(SerializeField))))
			{
				var part = new GameObject(field.Name);
				part.transform.SetParent(ui.transform, false);
				field.SetValue(ui, part.AddComponent(field.FieldType));
			}
			var alert = new GameObject("AlertDialogue");
			alert.SetActive(false);
			ui.GetComponentInChildren<SBattleLoad>().AlertDialogue = alert;
			return ui;
		}

		void OpenBattleScreen()
		{
			// The screen stays while the start goes on changing scenes.
			UnityEngine.Object.DontDestroyOnLoad(BlankBattleScreen().gameObject);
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
			// A request that found no server opened the network's retry dialog, gone with the objects; its hold on the
			// requests after it, kept by the program's one NetworkUI, goes too.
			NetworkUI.GetInstance().SetKeepLastRequest(false);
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
		public void ASparkPlayedOnAnEnemyFollowerLowersItsDefense()
		{
			// A deck of the shipped Spark, the opponent's Shield Bearer (defense 4) in play on the user's turn.
			GameMgr.GetIns().GetDataMgr().SetCurrentDeckData(Enumerable.Repeat(100014010, 10));
			OpenPractice();
			_battle.MulliganSubmit();
			Assert.True(EngineLoop.RunUntil(() => _battle.GetCurrentPhase() is MainPhase && _battle.BattlePlayer.IsSelfTurn, 3000));
			var follower = _battle.BattleEnemy.HandCardList.Concat(_battle.BattleEnemy.DeckCardList).Single(c => c.CardId == 102011010);
			_battle.BattleEnemy.CardManagement(follower, new SkillProcessor(), BattlePlayerBase.CARD_MANAGEMENT.SUMMON, false);
			var spark = _battle.BattlePlayer.HandCardList.First();

			// The user picks the follower as the Spark's target and plays it.
			var operate = _battle.OperateMgr;
			operate.StartSelectCard(spark, false);
			operate.BattleCardSelect(spark, follower, true, true);
			_battle.VfxMgr.RegisterSequentialVfx(operate.PlayCard(spark, true, operate.SelectedCards.ToList()));
			EngineLoop.Run(10);

			Assert.Contains(spark, _battle.BattlePlayer.CemeteryList);
			Assert.Equal(3, follower.Life);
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
			using (new LoopbackServer(path => WizardServer.Answers.For(path, new LitJson.JsonData(), "udid")["data"].ToJson()))
			{
				// The start again, with the server stand-in on loopback as its server.
				StartTheProgram();
				// The area select's request of its section's chapters, and the AI files of their battles, as its setup loads them.
				var task = new StoryInfoTask();
				task.SetParameter(AreaSelectUI._selectSectionId, AreaSelectUI._selectCharaId);
				bool isAnswered = false;
				TaskManager.GetInstance().StartCoroutine(global::Cute.Toolbox.NetworkManager.Connect(task, code => isAnswered = true));
				LoopbackServer.RunUntil(() => isAnswered);
				var setting = Wizard.Data.Master.StoryAISettingList.GetSettingData(Wizard.Data.StoryInfo.DataList.Single().enemy_ai_id);
				Wizard.Data.Master.LoadAICsv(new AICsvLoadingInfo(setting.DeckId, setting.StyleId, setting.EmoteId), null);

				// The area select, not opened (its prefab does not ship; the parts that the choice of a chapter shows are
				// blank): its first chapter chosen, which has a battle, and a deck of the class that the chapter allows.
				var area = new GameObject("AreaSelect");
				UnityEngine.Object.DontDestroyOnLoad(area);
				area.SetActive(false);
				var areaSelect = area.AddComponent<AreaSelectUI>();
				areaSelect.enabled = false;
				area.SetActive(true);
				SetPart(areaSelect, "ClearPresentInfo", new GameObject("ClearPresentInfo").AddComponent<AreaSelInfo>());
				SetPart(areaSelect, "TamaArrowUpSprite", new GameObject("TamaArrowUpSprite").AddComponent<UISprite>());
				SetPart(areaSelect, "TamaArrowDownSprite", new GameObject("TamaArrowDownSprite").AddComponent<UISprite>());
				SetPart(areaSelect, "ChapterListObjList", new System.Collections.Generic.List<NguiObjs>());
				SetPart(UIManager.GetInstance(), "lodingInScene", new GameObject("LoadingInScene").AddComponent<LoadingInScene>());
				SetPart(UIManager.GetInstance(), "LoadingLayer", new GameObject("LoadingLayer"));
				Call(areaSelect, "SetupChapterDataList");
				Call(areaSelect, "SelectChapter", 0, false, false, false);
				Assert.True(AreaSelectUI._isExistStoryBattle);
				var deck = new DeckData(Format.Rotation, false);
				deck.SetDeckClassID(AreaSelectUtility.GetStoryDetailData(AreaSelectUI._selectCharaId, AreaSelectUI._selectChapter).AvailableDeckClassList.Single());
				deck.SetCardIdList(GameMgr.GetIns().GetDataMgr().GetCurrentDeckData());
				// The deck decided: the story's start is sent, and its answer changes to the story's scene.
				Call(areaSelect, "DecideDeckAndStartStory", deck, false);
				LoopbackServer.RunUntil(() => GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.STORY);
				OpenBattleScreen();

				// The chapter's opponent, the Knight, plays the shipped AI deck of its story AI setting.
				Assert.Equal(2, GameMgr.GetIns().GetDataMgr().GetEnemyCharaId());
				Assert.Equal(6, _battle.BattleEnemy.HandCardList.Count + _battle.BattleEnemy.DeckCardList.Count);
				_battle.MulliganSubmit();

				Assert.True(EngineLoop.RunUntil(() => _battle.GetCurrentPhase() is MainPhase && _battle.CurrentTurn == 1, 600));
			}
		}

		[Fact]
		public void AClearedChaptersSpotCardPointRewardIsLaidOutInTheClearRewardPanel()
		{
			// The area select's clear reward panel, its prefab not shipping: a reward slot's prefab of blank parts, and
			// the panel's blank tables, background and acquired label.
			var slot = new GameObject("ClearReward");
			var reward = slot.AddComponent(typeof(AreaSelInfo).Assembly.GetType("Wizard.AreaSelectClearReward"));
			foreach (var field in reward.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.IsDefined(typeof(SerializeField))))
			{
				var part = new GameObject(field.Name);
				part.transform.SetParent(slot.transform, false);
				field.SetValue(reward, field.FieldType == typeof(GameObject) ? part : part.AddComponent(field.FieldType));
			}
			var info = new GameObject("ClearPresentInfo").AddComponent<AreaSelInfo>();
			var background = new GameObject("Background").AddComponent<UISprite>();
			var acquired = new GameObject("Acquired").AddComponent<UILabel>();
			SetPart(info, "_clearRewardPrefab", slot);
			SetPart(info, "_tableRoot", new GameObject("Table").AddComponent<UITable>());
			SetPart(info, "_tableRewardsCategory", new[] { new GameObject("Card").AddComponent<UITable>(), new GameObject("Sleeve").AddComponent<UITable>(), new GameObject("Other").AddComponent<UITable>() });
			SetPart(info, "_spriteRewardBackground", background);
			SetPart(info, "_labelAcquired", acquired);
			var chapter = new AreaSelectUI.ChapterData { ClearState = AreaSelectUI.ChapterClearStatus.Cleared,
				Reward = new[] { new StoryInfoData.StoryReward { reward_type = (int)UserGoods.Type.SpotCardPoint, reward_number = 100 } } };

			// The area select loads its chapters' rewards, then shows the chosen chapter's.
			info.LoadClearPresent(new System.Collections.Generic.List<AreaSelectUI.ChapterData> { chapter });
			info.SetClearPresent(chapter);

			// The one reward widens the background as a rupy reward does, and the label tells that it was acquired.
			Assert.Equal(250 + 90, background.width);
			Assert.True(acquired.gameObject.activeSelf);
		}

		[Fact]
		public void APlayerWithNoDeckOfTheirOwnStartsOnClassOnesDefaultDeck()
		{
			// The load gives no deck of the player's own and the default decks of classes 1 and 2.
			var load = WizardServer.Answers.For("/load/index", new LitJson.JsonData(), "udid")["data"];
			load["default_deck_list"] = LitJson.JsonMapper.ToObject(@"[
				{ ""class_id"": 1, ""card_id_array"": [101011010, 100011010], ""is_complete_deck"": 1, ""is_available_deck"": 1 },
				{ ""class_id"": 2, ""card_id_array"": [102011010], ""is_complete_deck"": 1, ""is_available_deck"": 1 }]");
			using (new LoopbackServer(path => path.EndsWith("/load/index") ? load.ToJson() : WizardServer.Answers.For(path, new LitJson.JsonData(), "udid")["data"].ToJson()))
			{
				StartTheProgram();
				bool isAnswered = false;
				TaskManager.GetInstance().StartCoroutine(global::Cute.Toolbox.NetworkManager.Connect(new LoadTask(), code => isAnswered = true));
				LoopbackServer.RunUntil(() => isAnswered);
				ToolboxGame.SetUp.BuildFirstScene();

				Assert.Equal(new[] { 101011010, 100011010 }, GameMgr.GetIns().GetDataMgr().GetCurrentDeckData());
			}
		}

		static void SetPart(object owner, string field, object part)
		{
			owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(owner, part);
		}

		static void Call(object owner, string method, params object[] args)
		{
			owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, args);
		}
	}
}
