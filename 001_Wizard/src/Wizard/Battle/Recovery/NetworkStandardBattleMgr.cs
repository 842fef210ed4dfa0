using System;
using System.Collections.Generic;
using Wizard.Battle.View.Vfx;
using Wizard.BattleMgr;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// A network battle this client takes part in (ranked, free, room ...), which can be recovered
	/// from the server's log after the app was closed.
	/// </summary>
	public class NetworkStandardBattleMgr : NetworkBattleManagerBase
	{
		public NetworkStandardBattleMgr(IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
		{
			TouchControl = CreateTouchControl();
			OperateMgr.SetTouchControl(TouchControl);
			// The agent hands the battle messages to this manager from the battle's start on.
			if (ToolboxGame.RealTimeNetworkBattle != null)
			{
				ToolboxGame.RealTimeNetworkBattle.SetNetworkBattleMgr(this);
			}
		}

		/// <summary>
		/// The recovery in progress, null when none.
		/// </summary>
		public RecoveryController _recoveryController;

		/// <summary>
		/// The effect of a special win received during a recovery, played when it ends.
		/// </summary>
		public VfxBase _specialWinVfx;

		/// <summary>
		/// The last message received, sent back as the answer after a recovery.
		/// </summary>
		public Dictionary<string, object> _lastReceivedData;

		/// <summary>
		/// The record of the battle, from which a recovery replays the operations, starts with it
		/// (a recovery's replay goes on until RecoveryEnd).
		/// </summary>
		public override VfxBase StartBattle()
		{
			ContentsCreator.RecoveryRecordManager.SetupRecording(this, GameMgr.GetIns().GetDataMgr().m_BattleType, ContentsCreator.RandomSeed, CreateBackgroundId(), -1);
			return base.StartBattle();
		}

		public override void ReceiveSpecialWin(bool isWin)
		{
			if (IsRecovery)
			{
				JudgeResultReceiveCode = isWin ? NetworkBattleReceiver.RESULT_CODE.SpecialWin : NetworkBattleReceiver.RESULT_CODE.SpecialLose;
				_specialWinVfx = InstantVfx.Create(() => FinishBattleEffect(false));
				return;
			}
			base.ReceiveSpecialWin(isWin);
		}

		public void SendEcho(int playCardIndex, int actionType)
		{
			NetworkSender.SendEcho(playCardIndex, actionType);
		}

		public void SendEchoRecovery(Dictionary<string, object> lastReceivedData)
		{
			var data = new NetworkBattleReceiver.ReceiveData(lastReceivedData ?? new Dictionary<string, object>());
			NetworkSender.SendEcho(data.playCardIndex, data.actionType);
		}

		public void SendJudge()
		{
			NetworkSender.SendJudge();
		}

		public void SendRetire()
		{
			NetworkSender.SendRetire();
		}

		/// <summary>
		/// The battle was decided at a turn end: the final turn end goes to the server.
		/// </summary>
		public void BattleFinishToTurnEndFinal(bool isPlayerTurn)
		{
			if (isPlayerTurn)
			{
				NetworkSender.SendTurnEnd(false, true);
			}
			SendJudge();
		}

		public void SetTimeDecrementFlag(bool isDecrement)
		{
			if (turnEndTimeController != null)
			{
				turnEndTimeController.SetTimeDecrementFlag(isDecrement);
			}
		}

		public void SetTimeoutSetting(float time)
		{
			if (turnEndTimeController != null)
			{
				turnEndTimeController.SetTimeoutSetting(time);
			}
		}

		/// <summary>
		/// After the replay of the log, the hands and fields are shown as they are; then onFinish.
		/// </summary>
		public void SetupFieldAndHandAfterRecovery(Action onFinish)
		{
			var result = SequentialVfxPlayer.Create();
			if (BattlePlayer.BattleView != null)
			{
				result.Register(BattlePlayer.BattleView.Recovery(IsFirst));
			}
			if (BattleEnemy.BattleView != null)
			{
				result.Register(BattleEnemy.BattleView.Recovery(!IsFirst));
			}
			result.Register(InstantVfx.Create(() =>
			{
				if (onFinish != null)
				{
					onFinish();
				}
			}));
			VfxMgr.RegisterSequentialVfx(result);
		}

		/// <summary>
		/// The replay of the log is over and the battle goes on; the data handler tells the server
		/// once the last answers are acknowledged.
		/// </summary>
		public void RecoveryEnd()
		{
			IsRecovery = false;
			NetworkInPlayAction = null;
		}
	}
}
