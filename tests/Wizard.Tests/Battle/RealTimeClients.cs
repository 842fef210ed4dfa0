using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Wizard.Tests.Battle
{
	/// <summary>
	/// The server stand-in, started on a loopback port of its own (its HTTP answers and, on the same
	/// port, its real-time battle server), and clients of it. The engine's loop, the game's managers
	/// and the signed-in user are statics of a process, so each client is the program loaded apart,
	/// in a load context of its own, and the clients are driven frame by frame in turn.
	/// </summary>
	public sealed class RealTimeClients : IDisposable
	{
		/// <summary>
		/// One client, in its own load context: the program's start, in a save folder of the viewer's,
		/// and the user signed in, with a class's characters. The parts of the scenes and prefabs that
		/// a network battle uses and that do not ship are blank: the UI manager's loading screens, the
		/// sound manager's BGM source and the battle screen's parts, as PracticeBattleTests gives them.
		/// </summary>
		public class Client
		{
			bool _isBattleOpened;

			public Client(int viewerId, int classId)
			{
				// The save folder of the viewer's, as a process of its own would have it.
				string setting = Environment.GetEnvironmentVariable("WIZARD_SAVE_PATH");
				Environment.SetEnvironmentVariable("WIZARD_SAVE_PATH", Path.Combine(setting, viewerId.ToString()));
				Directory.CreateDirectory(Application.persistentDataPath);
				Environment.SetEnvironmentVariable("WIZARD_SAVE_PATH", setting);
				WizardBoot.Program.Start();
				EngineLoop.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameTitle", 300);
				Wizard.Data.Master.Refresh(null);
				Wizard.Scripts.UI.Maintenance.CardMasterLocalFileUtility.DeleteAllCardMasterLocalFile();
				CardMaster.ParseCardMaster(null, () => { });
				Global.IS_LOAD_ALLDONE = true;
				global::Cute.Certification.ViewerId = viewerId;
				GameMgr.GetIns().GetDataMgr().SetPlayerCharaId(classId);
				// Blank parts: the battle's, the matching's and the center loading screens of the UI manager
				// (a recovery shows all three), and a BGM source (the view change to the battle stops the
				// BGM; the start's sound manager has its pools empty).
				foreach (string part in new[] { "lodingInSceneBattle", "lodingInSceneMatching", "lodingInSceneCenter" })
				{
					var loading = new GameObject(part).AddComponent<LoadingInScene>();
					SetPart(loading, "Progress", new GameObject("Progress").AddComponent<LoadingBase>());
					SetPart(UIManager.GetInstance(), part, loading);
				}
				SetPart(UIManager.GetInstance(), "LoadingLayer", new GameObject("LoadingLayer"));
				SetPart(global::Cute.Toolbox.AudioManager, "_bgm", new[] { new GameObject("Bgm").AddComponent<CriAtomSource>() });
			}

			/// <summary>
			/// The deck selection's start of a free battle on the default deck of the class (the my
			/// page's free battle sets the kind of battle as it opens the deck selection).
			/// </summary>
			public void MatchFree(int classId)
			{
				GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.FREEBATTLE;
				new Matching_Free().FirstSetting(classId, 0, true);
			}

			/// <summary>
			/// The two pick screen's start of a battle on the deck of its entry (the stand-in keeps none: entry 0).
			/// </summary>
			public void MatchTwoPick(int classId)
			{
				GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.TWO_PICK;
				new Matching_TwoPick().FirstSetting(classId, 0, false);
			}

			/// <summary>
			/// One frame; once matched, the battle screen opens.
			/// </summary>
			public void Frame()
			{
				EngineLoop.Step();
				if (_isBattleOpened || !GameMgr.GetIns().IsNetworkBattle)
				{
					return;
				}
				// The battle screen that the matching's view change asks for (its prefab does not ship), with blank parts.
				_isBattleOpened = true;
				var ui = PracticeBattleTests.BlankBattleScreen();
				// The scene's card detail, which a watched battle closes at the end of its mulligan.
				new GameObject("DetailMgr").AddComponent<DetailMgr>().transform.SetParent(ui.transform, false);
				// The scene's alert panels, whose lock the battle's stop at its finish lifts.
				new GameObject("PanelMgr").AddComponent<PanelMgr>().transform.SetParent(ui.transform, false);
			}

			static void SetPart(object owner, string field, object part)
			{
				owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(owner, part);
			}

			public string SaveFolder { get { return Application.persistentDataPath; } }

			static BattleMgrBase Battle { get { return BattleMgrBase.GetIns(); } }

			/// <summary>
			/// The mulligan holds the server's three dealt cards.
			/// </summary>
			public bool IsDealt { get { return Battle != null && Battle.GetCurrentPhase() is Wizard.Battle.Phase.NetworkMulliganPhase && Battle.BattlePlayer.HandCardList.Count == 3; } }

			/// <summary>
			/// The turn, once its start has been played (and a recovery's replay has ended).
			/// </summary>
			public int Turn { get { return Battle != null && Battle.VfxMgr.IsEnd && !Battle.IsRecovery ? Battle.CurrentTurn : -1; } }

			public bool IsSelfTurn { get { return Battle.BattlePlayer.IsSelfTurn; } }

			public int[] Hand(bool isPlayer) { return Battle.GetBattlePlayer(isPlayer).HandCardList.Select(c => c.Index).ToArray(); }

			public int[] InPlay(bool isPlayer) { return Battle.GetBattlePlayer(isPlayer).ClassAndInPlayCardList.Select(c => c.Index).ToArray(); }

			/// <summary>
			/// The mulligan returns the first dealt card (dropped on the return zone, then the submit button).
			/// </summary>
			public int ReturnFirstCard()
			{
				var card = Battle.BattlePlayer.HandCardList[0];
				Battle.MulliganMgr.PlayerMlgCtrl.RegisterAbandonCard(card);
				Battle.MulliganSubmit();
				return card.Index;
			}

			/// <summary>
			/// The user plays a follower it has the play points for, then ends the turn.
			/// </summary>
			public int PlayAndEndTurn()
			{
				var card = Battle.BattlePlayer.HandCardList.First(c => c.BaseParameter.CharType == CardBasePrm.CharaType.NORMAL && c.Cost <= Battle.BattlePlayer.Pp);
				Battle.VfxMgr.RegisterSequentialVfx(Battle.OperateMgr.PlayCard(card, true));
				Battle.VfxMgr.RegisterSequentialVfx(Battle.OperateMgr.PlayerTurnEnd(false));
				return card.Index;
			}

			/// <summary>
			/// The user retires, as the battle menu's retire confirmation has it.
			/// </summary>
			public void Retire() { Battle.PlayRetire(); }

			/// <summary>
			/// The battle's result and how it ended (as "WIN (RETIRE)"), once its result is set.
			/// </summary>
			public string Result { get { return Battle.IsBattleEnd ? Battle.BattleResult + " (" + Battle.FinishType + ")" : null; } }

			/// <summary>
			/// The battle's finish request has been answered: the battle's connection ends with it.
			/// </summary>
			public bool IsFinishAnswered { get { return ToolboxGame.RealTimeNetworkBattle == null; } }

			/// <summary>
			/// The title's recovery of the battle that the viewer was cut off from, as the program
			/// runs it: the load, the recovery dialog's choice to go back (or to give it up, whose
			/// battle then retires), the recovery's parameters, then the next scene, which makes the
			/// recovered battle.
			/// </summary>
			public void Recover(bool isGivenUp = false)
			{
				var load = new Wizard.Title.UserInfoRequest(UIManager.GetInstance());
				load.Start();
				EngineLoop.RunUntil(() => { Thread.Sleep(2); return load.IsFinished; }, 3000);
				var recovery = new Wizard.Title.BattleRecovery();
				recovery.Start();
				EngineLoop.Run(2);
				var dialog = UnityEngine.Object.FindObjectOfType<DialogBase>();
				UICamera.Notify(((UIButton)typeof(DialogBase).GetField(isGivenUp ? "_button2" : "_button1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog)).gameObject, "OnClick", null);
				EngineLoop.RunUntil(() => { Thread.Sleep(2); return recovery.IsFinished; }, 3000);
				new Wizard.Title.NextSceneSwitcher(null, null, null).Start();
			}

			/// <summary>
			/// The program ends: the battle's objects are disposed, which ends its timed checks, its
			/// objects go, and with the battle's agent its connection.
			/// </summary>
			public void Stop()
			{
				Battle?.DisposeBattleGameObj();
				WizardBoot.Program.Stop();
				EngineLoop.Reset();
			}
		}

		/// <summary>
		/// Loads the test assembly, the program and the stand-ins apart from those of the tests.
		/// </summary>
		sealed class ClientContext : AssemblyLoadContext
		{
			protected override Assembly Load(AssemblyName name)
			{
				string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
				return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
			}
		}

		readonly List<dynamic> _clients = new List<dynamic>();
		readonly HttpListener _server;
		readonly string _setting = Environment.GetEnvironmentVariable(global::Cute.CustomPreference.SERVER_SETTING);
		readonly CultureInfo _culture = CultureInfo.DefaultThreadCurrentCulture;

		public RealTimeClients()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			_server = WizardServer.Program.Serve(port);
			Environment.SetEnvironmentVariable(global::Cute.CustomPreference.SERVER_SETTING, "http://127.0.0.1:" + port);
		}

		/// <summary>
		/// A client of that type (Client or one derived from it), made in a load context of its own.
		/// </summary>
		public dynamic Start(Type type, params object[] args)
		{
			var loaded = new ClientContext().LoadFromAssemblyPath(type.Assembly.Location).GetType(type.FullName);
			dynamic client = Activator.CreateInstance(loaded, args);
			_clients.Add(client);
			return client;
		}

		/// <summary>
		/// The client's process ends in the middle of its battle: it runs no more.
		/// </summary>
		public void Drop(dynamic client)
		{
			client.Stop();
			_clients.Remove(client);
		}

		/// <summary>
		/// Runs the clients' frames in turn until done, within the time limit.
		/// </summary>
		public void Run(Func<bool> done, int seconds = 30)
		{
			var watch = Stopwatch.StartNew();
			while (!done())
			{
				Assert.True(watch.Elapsed < TimeSpan.FromSeconds(seconds));
				foreach (var client in _clients) client.Frame();
				Thread.Sleep(2);
			}
		}

		public void Dispose()
		{
			foreach (var client in _clients)
			{
				string folder = client.SaveFolder;
				client.Stop();
				// A client started again shares its user's folder.
				if (Directory.Exists(folder)) Directory.Delete(folder, true);
			}
			_server.Close();
			Environment.SetEnvironmentVariable(global::Cute.CustomPreference.SERVER_SETTING, _setting);
			CultureInfo.DefaultThreadCurrentCulture = _culture;
			CultureInfo.DefaultThreadCurrentUICulture = _culture;
		}
	}
}
