using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// The recovery of a battle recorded in a file on this device: the setup (who went first, the
	/// mulligan) and the operations are read from it and played again.
	/// </summary>
	public abstract class RecoveryManagerBase : IRecoveryManager
	{
		protected readonly RecoveryOperationInfo _operationInfo;
		protected bool _needUpdate;
		protected Action StartRecoveryEvent;
		protected Action EndDataRecoveryEvent;
		protected Action EndRecoveryEvent;

		protected RecoveryManagerBase(string filePath)
		{
			if (System.IO.File.Exists(filePath))
			{
				_operationInfo = new RecoveryOperationInfo(RecoveryOperationInfo.ReadRecoveryFile(filePath));
			}
			else
			{
				failedRecoveryFlag = true;
			}
		}

		/// <summary>
		/// Set when a recovery could not be made; the battle is then given up.
		/// </summary>
		public static bool failedRecoveryFlag { get; protected set; }

		public int RandomSeed { get { return _operationInfo != null ? _operationInfo.SetupInfo.RandomSeed : 0; } }

		public bool HasMulliganInfo
		{
			get { return _operationInfo != null && _operationInfo.SetupInfo.PlayerMulliganReplaceCards != null; }
		}

		public event Action OnStartRecovery
		{
			add { StartRecoveryEvent += value; }
			remove { StartRecoveryEvent -= value; }
		}

		public event Action OnEndDataRecovery
		{
			add { EndDataRecoveryEvent += value; }
			remove { EndDataRecoveryEvent -= value; }
		}

		public event Action OnEndRecovery
		{
			add { EndRecoveryEvent += value; }
			remove { EndRecoveryEvent -= value; }
		}

		public virtual void Setup()
		{
		}

		public virtual void RecoveryBeforeMulligan()
		{
		}

		public virtual VfxBase RecoveryMulligan(BattlePlayer battlePlayer, BattleEnemy battleEnemy)
		{
			return NullVfx.GetInstance();
		}

		public abstract VfxBase Recovery(BattlePlayer battlePlayer, BattleEnemy battleEnemy, Func<IEnumerator, Coroutine> startCoroutine);
		public abstract VfxBase UpdateRecovery();

		protected abstract List<int> CreateEnemyDeckIDList(BattleConditionEnemyInfo enemyInfo);

		/// <summary>
		/// The operations have all been replayed: the effects of the battle may show again.
		/// </summary>
		protected void EndDataRecovery()
		{
			_needUpdate = false;
			if (EndDataRecoveryEvent != null)
			{
				EndDataRecoveryEvent();
			}
		}

		/// <summary>
		/// The turn start panel of the side whose turn it is shows again.
		/// </summary>
		protected void RecoveryTurnStartPanel()
		{
			var battleMgr = BattleMgrBase.GetIns();
			if (battleMgr != null && battleMgr.BattlePlayer.PlayerBattleView != null && battleMgr.BattlePlayer.IsSelfTurn)
			{
				battleMgr.BattlePlayer.PlayerBattleView.ShowTurnEndButton();
			}
		}

		/// <summary>
		/// Both leaders go back to their idle motion.
		/// </summary>
		protected void ResetLeaderAnimation(BattlePlayer battlePlayer, BattleEnemy battleEnemy)
		{
			foreach (var player in new BattlePlayerBase[] { battlePlayer, battleEnemy })
			{
				var view = player.Class != null ? player.Class.ClassBattleCardView : null;
				if (view != null && view.ClassCharacter != null)
				{
					view.ClassCharacter.PlayMotion(ClassCharaPrm.MotionType.idle);
				}
			}
		}

		/// <summary>
		/// Writes the recovered state of both sides to the trace log.
		/// </summary>
		protected void Dump(BattlePlayer battlePlayer, BattleEnemy battleEnemy)
		{
			foreach (var player in new BattlePlayerBase[] { battlePlayer, battleEnemy })
			{
				LocalLog.AccumulateLastTraceLog(string.Format("Recovery {0}: life {1} pp {2}/{3} hand {4} deck {5} inplay {6}",
					player.IsPlayer ? "player" : "enemy",
					player.Class != null ? player.Class.Life : 0, player.Pp, player.PpTotal,
					player.HandCardList.Count, player.DeckCardList.Count, player.InPlayCards.Count()));
			}
		}

		/// <summary>
		/// The recovery failed: the user is told and goes back to the title.
		/// </summary>
		public static void OpenRecoveryFailedDialog()
		{
			failedRecoveryFlag = true;
			var dialog = UIManager.GetInstance().CreateDialogClose(true);
			dialog.SetTitleLabel(Data.SystemText.Get("Common_0021"));
			dialog.AddButton(DialogBase.ButtonType.OK, true);
		}
	}
}
