using System;
using System.Collections.Generic;
using Cute;
using Wizard.Battle.Mulligan;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// The mulligan of a battle: both sides draw their first cards, the user marks the cards to
	/// return and submits, the exchanges are shown, and the mulligan completes into the first
	/// turn. The kinds of battle replace the sides' controls and how the exchanges are learnt.
	/// </summary>
	public class MulliganMgrBase : IMulliganMgr
	{
		private const string MULLIGAN_INFO_PREFAB_PATH = "Prefab/UI/MulliganInfo";

		private MulliganInfoControl _mulliganInfo;

		protected OpponentMulliganCtrl _opponentMulliganControl;

		/// <summary>
		/// Called once the user has submitted.
		/// </summary>
		public Action OnSubmit { get; set; }

		public PlayerMulliganCtrl PlayerMlgCtrl { get; protected set; }

		public OpponentMulliganCtrl OpponentMlgCtrl => _opponentMulliganControl;

		/// <summary>
		/// The user's cards to return, marked by a replay or a recovery rather than by touch.
		/// </summary>
		public List<BattleCardBase> AbandonList { get; } = new List<BattleCardBase>();

		/// <summary>
		/// The info panel of the screen, made from its prefab when first asked for; null without
		/// the prefab.
		/// </summary>
		public MulliganInfoControl GetMulliganInfo()
		{
			if (_mulliganInfo == null)
			{
				var infoObject = GameMgr.GetIns().GetGameObjMgr().AddUIContainerChildPrefab(MULLIGAN_INFO_PREFAB_PATH);
				_mulliganInfo = infoObject == null ? null : infoObject.GetComponent<MulliganInfoControl>();
			}
			return _mulliganInfo;
		}

		public virtual VfxBase InitMulligan(MulliganInfoControl mulliganInfo, BattlePlayerView view)
		{
			_mulliganInfo = mulliganInfo;
			var battleMgr = BattleMgrBase.GetIns();
			PlayerMlgCtrl = new PlayerMulliganCtrl(battleMgr.BattlePlayer, mulliganInfo, view);
			_opponentMulliganControl = new OpponentMulliganCtrl(battleMgr.BattleEnemy, mulliganInfo, false);
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// The server's deal: the indexes of the cards each side gets first. An opponent control that
		/// drew no first cards at the mulligan's start (a watched battle's) draws the dealt ones now.
		/// </summary>
		public VfxBase StartDeal(List<int> playerDealIdxList, List<int> oppoDealIdxList, SkillProcessor skillProcessor)
		{
			var networkPlayer = PlayerMlgCtrl as NetworkPlayerMulliganCtrl;
			if (networkPlayer != null)
			{
				networkPlayer.SetDealIndexList(playerDealIdxList);
			}
			if (_opponentMulliganControl != null)
			{
				_opponentMulliganControl.SetDealIndexList(oppoDealIdxList);
				if (_opponentMulliganControl.GetFirstDrawList().Count == 0)
				{
					return _opponentMulliganControl.DrawFirstMulliganCard();
				}
			}
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// Both sides draw their first cards, the side going first first; the mulligan's time
		/// starts.
		/// </summary>
		public VfxBase MulliganStartDraw(bool firstAttack, SkillProcessor skillProcessor)
		{
			var playerDraw = PlayerMlgCtrl.StartMulliganVfx(skillProcessor);
			var opponentDraw = _opponentMulliganControl.StartMulliganVfx(skillProcessor);
			var result = firstAttack ? SequentialVfxPlayer.Create(playerDraw, opponentDraw) : SequentialVfxPlayer.Create(opponentDraw, playerDraw);
			result.Register(InstantVfx.Create(StartTimeout));
			return result;
		}

		/// <summary>
		/// The user's choice is final: the cards marked (and those of AbandonList) are exchanged on
		/// both sides.
		/// </summary>
		public virtual VfxBase Submit(BattleMgrBase btlMgrIns)
		{
			foreach (var card in AbandonList)
			{
				PlayerMlgCtrl.RegisterAbandonCard(card);
			}
			AbandonList.Clear();
			StopTimeout();
			var result = SequentialVfxPlayer.Create(PlayerChangeCardVfx(btlMgrIns), EnemyChangeCardVfx(btlMgrIns));
			var info = GetMulliganInfo();
			if (info != null)
			{
				info.SetPlayerReady();
			}
			OnSubmit.Call();
			return result;
		}

		public virtual VfxBase PlayerChangeCardVfx(BattleMgrBase btlMgrIns)
		{
			return PlayerMlgCtrl.Submit(new SkillProcessor());
		}

		/// <summary>
		/// Against the AI the opponent keeps its first cards.
		/// </summary>
		public virtual VfxBase EnemyChangeCardVfx(BattleMgrBase btlMgrIns)
		{
			return _opponentMulliganControl.Submit(new List<BattleCardBase>());
		}

		/// <summary>
		/// The panel goes, the hands are ready for the first turn.
		/// </summary>
		public virtual VfxBase CompleteMulligan(BattleMgrBase battleMgr)
		{
			var info = GetMulliganInfo();
			if (info == null)
			{
				return NullVfx.GetInstance();
			}
			return new MulliganEndVfx(info, battleMgr.BattlePlayer, battleMgr.BattleEnemy);
		}

		/// <summary>
		/// The mulligan's time shows on the panel.
		/// </summary>
		protected virtual void StartTimeout()
		{
			var info = GetMulliganInfo();
			if (info != null)
			{
				info.ShowTimerUI();
			}
		}

		protected virtual void StopTimeout()
		{
			var info = GetMulliganInfo();
			if (info != null && info.TimerUI != null)
			{
				info.TimerUI.SetActive(false);
			}
		}
	}
}
