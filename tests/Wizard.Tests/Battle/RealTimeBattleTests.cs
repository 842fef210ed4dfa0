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
	/// A network battle between two clients through the server stand-in, started here: its matching
	/// and, on the same port, its real-time battle server. The engine's loop, the game's managers and
	/// the signed-in user are statics of a process, so each client is the program loaded apart, in a
	/// load context of its own, and the two are driven frame by frame in turn.
	/// </summary>
	[Collection("Engine")]
	public class RealTimeBattleTests
	{
		/// <summary>
		/// One client, in its own load context: the program's start, the user signed in, and a free
		/// battle's matching on the default deck of a class, which goes on to the battle screen. The
		/// parts of the scenes and prefabs that these use and that do not ship are blank: the UI
		/// manager's battle loading screen, the sound manager's BGM source and the battle screen's
		/// parts, as PracticeBattleTests gives them.
		/// </summary>
		public sealed class Client
		{
			bool _isBattleOpened;

			public Client(int viewerId, int classId)
			{
				WizardBoot.Program.Start();
				EngineLoop.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameTitle", 300);
				Wizard.Data.Master.Refresh(null);
				Wizard.Scripts.UI.Maintenance.CardMasterLocalFileUtility.DeleteAllCardMasterLocalFile();
				CardMaster.ParseCardMaster(null, () => { });
				Global.IS_LOAD_ALLDONE = true;
				global::Cute.Certification.ViewerId = viewerId;
				GameMgr.GetIns().GetDataMgr().SetPlayerCharaId(classId);
				// Blank parts: the battle's loading screen of the UI manager, and a BGM source (the view
				// change to the battle stops the BGM; the start's sound manager has its pools empty).
				var loading = new GameObject("LoadingInSceneBattle").AddComponent<LoadingInScene>();
				SetPart(loading, "Progress", new GameObject("Progress").AddComponent<LoadingBase>());
				SetPart(UIManager.GetInstance(), "lodingInSceneBattle", loading);
				SetPart(UIManager.GetInstance(), "LoadingLayer", new GameObject("LoadingLayer"));
				SetPart(global::Cute.Toolbox.AudioManager, "_bgm", new[] { new GameObject("Bgm").AddComponent<CriAtomSource>() });
				// The deck selection's start of a free battle on the class's default deck.
				new Matching_Free().FirstSetting(classId, 0, true);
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
			}

			static void SetPart(object owner, string field, object part)
			{
				owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(owner, part);
			}

			static BattleMgrBase Battle { get { return BattleMgrBase.GetIns(); } }

			/// <summary>
			/// The mulligan holds the server's three dealt cards.
			/// </summary>
			public bool IsDealt { get { return Battle != null && Battle.GetCurrentPhase() is Wizard.Battle.Phase.NetworkMulliganPhase && Battle.BattlePlayer.HandCardList.Count == 3; } }

			/// <summary>
			/// The turn, once its start has been played.
			/// </summary>
			public int Turn { get { return Battle.VfxMgr.IsEnd ? Battle.CurrentTurn : -1; } }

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
			/// The program ends: its objects go, and with the battle's agent its connection.
			/// </summary>
			public void Stop()
			{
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

		dynamic Start(int viewerId, int classId)
		{
			var type = new ClientContext().LoadFromAssemblyPath(typeof(Client).Assembly.Location).GetType(typeof(Client).FullName);
			dynamic client = Activator.CreateInstance(type, viewerId, classId);
			_clients.Add(client);
			return client;
		}

		void Run(Func<bool> done)
		{
			var watch = Stopwatch.StartNew();
			while (!done())
			{
				Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30));
				foreach (var client in _clients) client.Frame();
				Thread.Sleep(2);
			}
		}

		[Fact]
		public void TwoMatchedClientsHoldTheSameHandsAndThePlayAndTurnEndOfTheFirstLandOnTheOther()
		{
			var culture = CultureInfo.DefaultThreadCurrentCulture;
			string setting = Environment.GetEnvironmentVariable(global::Cute.CustomPreference.SERVER_SETTING);
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			var server = WizardServer.Program.Serve(port);
			Environment.SetEnvironmentVariable(global::Cute.CustomPreference.SERVER_SETTING, "http://127.0.0.1:" + port);
			try
			{
				// Each matches on the default deck of a class, is dealt and returns a card.
				dynamic a = Start(1001, 1), b = Start(1002, 2);
				Run(() => a.IsDealt && b.IsDealt);
				int returnedByA = a.ReturnFirstCard(), returnedByB = b.ReturnFirstCard();
				Run(() => a.Turn == 1 && b.Turn == 1);

				// The first turn, of the side the server put first: both clients hold both hands alike,
				// each the server's new one.
				var (first, second) = (bool)a.IsSelfTurn ? (a, b) : (b, a);
				Assert.False((bool)second.IsSelfTurn);
				Assert.Equal((int[])first.Hand(true), (int[])second.Hand(false));
				Assert.Equal((int[])first.Hand(false), (int[])second.Hand(true));
				Assert.DoesNotContain(returnedByA, (int[])a.Hand(true));
				Assert.DoesNotContain(returnedByB, (int[])b.Hand(true));

				// The first player plays and ends the turn: the card is in play on the other client, whose turn starts.
				int played = first.PlayAndEndTurn();
				Run(() => second.Turn == 2);
				Assert.Contains(played, (int[])second.InPlay(false));
				Assert.True((bool)second.IsSelfTurn);
			}
			finally
			{
				foreach (var client in _clients) client.Stop();
				global::Wizard.Battle.Recovery.RecoveryRecordManagerBase.DeleteRecoveryFile();
				server.Close();
				Environment.SetEnvironmentVariable(global::Cute.CustomPreference.SERVER_SETTING, setting);
				CultureInfo.DefaultThreadCurrentCulture = culture;
				CultureInfo.DefaultThreadCurrentUICulture = culture;
			}
		}
	}
}
