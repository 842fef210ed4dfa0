using System.Linq;
using UnityEngine;
using Wizard.Tests.RoomMatch;
using Xunit;

namespace Wizard.Tests.Battle
{
	/// <summary>
	/// A finished network battle of two clients through the server stand-in, and its replay as one
	/// of its players asks for it later: the program started again by that user, which plays the
	/// replay through the watch's playback.
	/// </summary>
	[Collection("Engine")]
	public class ReplayTests
	{
		/// <summary>
		/// A client that asks for its replays (a room's client: a replay opens as a watched battle does).
		/// </summary>
		public class ReplayClient : RoomClient
		{
			readonly int _viewerId;

			public ReplayClient(int viewerId, int classId) : base(viewerId, classId)
			{
				_viewerId = viewerId;
				// The replay's buttons, their prefabs not shipping: blank, out of the scene, each with the parts the replay takes from it.
				var store = new GameObject("ReplayPrefabs");
				store.SetActive(false);
				foreach (string button in new[] { "BtnStopReplay", "BtnReplayForward", "BtnSkipReplay" })
				{
					var prefab = new GameObject(button, typeof(UIButton), typeof(UIAnchor));
					prefab.transform.SetParent(store.transform, false);
					new GameObject("Icon", typeof(UISprite)).transform.SetParent(prefab.transform, false);
					Resources.Place("Prefab/UI/Replay/" + button, prefab);
				}
			}

			/// <summary>
			/// The my page's replay button: the replay list, each replay's battle id, opponent class and win.
			/// </summary>
			public string[] Replays()
			{
				var task = new ReplayInfoTask();
				task.SetParameter();
				Connect(task);
				return Wizard.Data.ReplayInfo.Items.Select(item => item.battle_id + " " + item.opponent_class_id + " " + item.is_win).ToArray();
			}

			/// <summary>
			/// The replay dialog's play button on the listed battle: its detail, then the replay's start.
			/// </summary>
			public void PlayReplay(long battleId)
			{
				var task = new ReplayDetailTask();
				task.SetParameter(_viewerId, battleId);
				Connect(task);
				Wizard.Replay.ReplayController.StartPlayReplay(Wizard.Data.ReplayInfo.Items.First(item => item.battle_id == battleId), UIManager.ViewScene.MyPage, new UIManager.ChangeViewSceneParam());
				// The replay's parts that the battle scene holds, which does not ship, are blank: its skip button (on the player
				// view's turn end button) and the scene's result screen.
				for (int frame = 0; !(BattleMgrBase.GetIns() is NetworkReplayBattleMgr); frame++)
				{
					Assert.True(frame < 3000);
					Frame();
				}
				var replay = (NetworkReplayBattleMgr)BattleMgrBase.GetIns();
				replay.ReplaySkipBtn = new GameObject("BtnSkipReplay").AddComponent<UIButton>();
				replay.BattleResultControl = Object.FindObjectOfType<SBattleLoad>().BattleResultControl = new GameObject("BattleResult").AddComponent<BattleResultNewControl>();
			}

			public long BattleId { get { return long.Parse(Wizard.Data.DoMatchingDetail.data.battleId); } }
		}

		[Fact]
		public void AFinishedBattleIsInAPlayersReplayListAndItsReplayPlaysToItsEndOnTheSameBoard()
		{
			using var clients = new RealTimeClients();
			var (a, b, _, _) = RealTimeBattleTests.AtFirstTurn(clients, (client, classId) => client.MatchFree(classId), typeof(ReplayClient));
			// The first player plays and ends its turn; the other retires in its own.
			bool isAFirst = a.IsSelfTurn;
			var (first, second) = isAFirst ? (a, b) : (b, a);
			first.PlayAndEndTurn();
			clients.Run(() => second.Turn == 2);
			second.Retire();
			clients.Run(() => first.Result != null && second.Result != null);

			// The first player's user, the program started again: its replay list names the battle first (the
			// stand-in keeps the user's earlier battles of this process after it), a win over the other's class.
			dynamic replay = clients.Start(typeof(ReplayClient), isAFirst ? 1001 : 1002, 1);
			long battleId = first.BattleId;
			Assert.Equal(battleId + " " + (isAFirst ? 2 : 1) + " True", ((string[])replay.Replays())[0]);

			replay.PlayReplay(battleId);
			clients.Run(() => replay.Result != null, 60);
			Assert.Equal((string)first.Result, (string)replay.Result);
			Assert.Equal((string)first.Side(true) + (string)first.Side(false), (string)replay.Side(true) + (string)replay.Side(false));
		}
	}
}
