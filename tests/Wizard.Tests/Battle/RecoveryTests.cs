using System.Linq;
using LitJson;
using UnityEngine;
using Wizard.Battle.Recovery;
using Wizard.Title;
using Xunit;

namespace Wizard.Tests.Battle
{
	/// <summary>
	/// A network battle that was cut off, recovered from the title on the game's managers; the
	/// recovery's answer comes from the test (or, with two clients, from the server stand-in), the
	/// battle scene does not ship.
	/// </summary>
	[Collection("Engine")]
	public class RecoveryTests : Deck.GameScreens
	{
		/// <summary>
		/// A matching before any battle, which the server refuses (its answer too comes from the test).
		/// </summary>
		[Fact]
		public void AMatchingRefusedForItsBattlesMaintenanceOffersTheWayBackNotTheTitle()
		{
			LoopbackServer.AddTaskManager();
			BlankParts(UIManager.GetInstance(), 2, "lodingInSceneCenter", "lodingInSceneMatching", "lodingInSceneBattle", "LoadingLayer");
			// The server refuses the free battle's matching: free battles are under maintenance.
			var request = Answer("{}", (int)NetworkDefine.MAINTENANCE_TYPE.FREEBATTLE_MAINTENANCE);
			new Matching_Free().FirstSetting(1, 0, true);
			RunUntilAnswered(request);

			// The user presses the error dialog's button: it closes, and the program is not reset to the title.
			var dialog = Object.FindObjectOfType<DialogBase>();
			EngineLoop.Run(2);
			UICamera.Notify(dialog.button1.gameObject, "OnClick", null);
			EngineLoop.Run(2);
			Assert.Null(Object.FindObjectOfType<DialogBase>());
			Assert.NotEqual("SoftwareReset", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void ARecoveredNetworkBattleHoldsTheOpponentsDeckLeaderAndSleeve()
		{
			LoopbackServer.AddTaskManager();
			global::Cute.Toolbox.DeviceManager = new GameObject("DeviceManager").AddComponent<global::Cute.DeviceManager>();
			BlankParts(UIManager.GetInstance(), 2, "lodingInSceneCenter", "lodingInSceneMatching", "lodingInSceneBattle", "LoadingLayer");
			// The free battle recorded its kind as it started.
			var game = GameMgr.GetIns();
			game.IsNetworkBattle = true;
			game.CreateBattleMgr();
			BattleMgrBase.GetIns().ContentsCreator.RecoveryRecordManager.SetupRecording(BattleMgrBase.GetIns(), DataMgr.BattleType.FREEBATTLE, 7, 0, -1);
			game.DestroyBattleManagements();

			// The title's load says a battle can be recovered; the user chooses to go back to it.
			var load = WizardServer.Answers.For("/load/index", new JsonData(), "udid")["data"];
			load["battle_recovery_status"] = 1;
			Answer(load.ToJson());
			var userInfo = new UserInfoRequest(UIManager.GetInstance());
			userInfo.Start();
			LoopbackServer.RunUntil(() => userInfo.IsFinished);
			var step = new BattleRecovery();
			step.Start();
			var dialog = Object.FindObjectOfType<DialogBase>();
			EngineLoop.Run(2);
			var request = Answer("{\"battle_id\":5,\"seed\":7,\"first_turn\":1002,\"node_server_url\":\"\",\"play_list\":{}," +
				"\"viewer_id\":1001,\"chara_id\":1,\"class_id\":1,\"sleeve_id\":3000011,\"deck\":[{\"idx\":11,\"cardId\":101011010},{\"idx\":12,\"cardId\":100011010}]," +
				"\"opponent_viewer_id\":1002,\"opponent_chara_id\":2,\"opponent_class_id\":2,\"opponent_sleeve_id\":3000012,\"opponent_deck\":[{\"idx\":21,\"cardId\":102011010},{\"idx\":22,\"cardId\":100011011}]}");
			UICamera.Notify(dialog.button1.gameObject, "OnClick", null);
			RunUntilAnswered(request);
			LoopbackServer.RunUntil(() => step.IsFinished);
			Assert.EndsWith(ApiType.ApiList[ApiType.Type.BattleRecovery], request.Result.Key);

			// The title's next scene makes the recovered battle, whose controller takes the answer and
			// starts the battle's load (its scene change then stops at the music: the audio manager
			// here holds no sound sources); the sides are set up as the battle's loading phase does.
			new NextSceneSwitcher(null, null, null).Start();
			LoopbackServer.RunUntil(() => game.IsNetworkBattle);
			var battle = Assert.IsType<NetworkStandardBattleMgr>(BattleMgrBase.GetIns());
			Assert.True(battle.IsRecovery);
			battle.SetupBattlePlayers();
			RecoveryRecordManagerBase.DeleteRecoveryFile();

			Assert.Equal(new[] { 21, 22 }, battle.BattleEnemy.DeckCardList.Select(c => c.Index));
			Assert.Equal(new[] { 102011010, 100011011 }, battle.BattleEnemy.DeckCardList.Select(c => c.CardId));
			Assert.Equal(new[] { 11, 12 }, battle.BattlePlayer.DeckCardList.Select(c => c.Index));
			Assert.Equal(2, battle.BattleEnemy.Class.CharaId);
			Assert.Equal(3000012, game.GetDataMgr().GetEnemySleeveId());
		}

		[Fact]
		public void ARecoveryGivenUpWhoseRetireIsNeverAcknowledgedLeavesTheBattleAtItsTimeOut()
		{
			using var clients = new RealTimeClients();
			var (a, _, _, _) = RealTimeBattleTests.AtFirstTurn(clients, (client, classId) => client.MatchFree(classId));
			clients.Drop(a);
			var room = WizardServer.BattleRoom.OfDropped(1001);
			dynamic back = clients.Start(typeof(RealTimeClients.Client), 1001, 1);
			back.Recover(true);

			// The battle's server stalls from here: the retire that the given-up recovery sends is not
			// acknowledged, so its time-out (10 seconds) ends the battle's connection.
			lock (room)
			{
				clients.Run(() => !(bool)back.IsFinishAnswered);
				clients.Run(() => (bool)back.IsFinishAnswered, 20);
			}
		}
	}
}
