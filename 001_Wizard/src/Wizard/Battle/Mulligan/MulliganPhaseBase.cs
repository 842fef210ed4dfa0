using System.Collections.Generic;
using Wizard.Battle.Phase;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Mulligan
{
	/// <summary>
	/// The mulligan: both sides draw their first cards, the user picks the ones to exchange and
	/// submits; when the mulligan is complete the main phase (the first turn) follows.
	/// </summary>
	public abstract class MulliganPhaseBase : IPhase
	{
		protected readonly BattleMgrBase _battleMgr;
		protected MulliganMgrBase _mulliganMgr;
		protected MulliganOperateControl _operateControl;
		protected bool _isSubmitted;
		bool _isCompleted;

		protected MulliganPhaseBase(BattleMgrBase battleMgr)
		{
			_battleMgr = battleMgr;
		}

		/// <summary>
		/// The mulligan manager of the battle kind.
		/// </summary>
		protected void Initialize(MulliganMgrBase mulliganMgr)
		{
			_mulliganMgr = mulliganMgr;
			_battleMgr.MulliganMgr = mulliganMgr;
			_mulliganMgr.OnSubmit += () => { _isSubmitted = true; };
		}

		protected virtual MulliganOperateControl CreateMulliganOperateControl()
		{
			return new MulliganOperateControl(_mulliganMgr.PlayerMlgCtrl);
		}

		protected virtual void ShowMulliganInfo()
		{
			var info = _mulliganMgr.GetMulliganInfo();
			if (info != null)
			{
				info.Show(MulliganInfoControl.ViewType.Normal);
			}
		}

		/// <summary>
		/// The cards both sides were dealt (their indexes), sent by the server.
		/// </summary>
		protected VfxBase StartDeal(List<int> playerDealIdxList, List<int> oppoDealIdxList)
		{
			return _mulliganMgr.StartDeal(playerDealIdxList, oppoDealIdxList, new SkillProcessor());
		}

		public virtual VfxBase Setup()
		{
			var result = SequentialVfxPlayer.Create();
			result.Register(_mulliganMgr.InitMulligan(_mulliganMgr.GetMulliganInfo(), _battleMgr.BattlePlayer.PlayerBattleView));
			result.Register(_mulliganMgr.MulliganStartDraw(_battleMgr.IsFirst, new SkillProcessor()));
			result.Register(InstantVfx.Create(() =>
			{
				_operateControl = CreateMulliganOperateControl();
				ShowMulliganInfo();
			}));
			return result;
		}

		public virtual VfxWith<IPhase> Update(float dt)
		{
			_battleMgr.VfxMgr.Update(dt);
			if (_operateControl != null)
			{
				_battleMgr.VfxMgr.RegisterImmediateVfx(UpdateOperate());
			}
			if (_isSubmitted && !_isCompleted)
			{
				_isCompleted = true;
				// StartBattle moves on to the main phase itself.
				var vfx = SequentialVfxPlayer.Create(_mulliganMgr.CompleteMulligan(_battleMgr), _battleMgr.StartBattle());
				return new VfxWith<IPhase>(vfx, null);
			}
			return new VfxWith<IPhase>(NullVfx.GetInstance(), this);
		}

		/// <summary>
		/// The user's touch on the first cards: a press picks up the card under the pointer, a drag
		/// moves it and the release puts it on the zone of the cards to return or back.
		/// </summary>
		protected VfxBase UpdateOperate()
		{
			var inputMgr = GameMgr.GetIns().GetInputMgr();
			var camera = _battleMgr.Camera != null ? _battleMgr.Camera.Camera : null;
			if (camera == null || _battleMgr.TouchControl == null)
			{
				return NullVfx.GetInstance();
			}
			var position = camera.ScreenToWorldPoint(inputMgr.GetPos());
			if (inputMgr.IsDown())
			{
				_operateControl.TouchCard(_battleMgr.TouchControl.FindHitCard(camera));
			}
			else if (inputMgr.IsPress())
			{
				_operateControl.Drag(position);
			}
			else if (inputMgr.IsUp())
			{
				return _operateControl.Release(position);
			}
			return NullVfx.GetInstance();
		}

		public virtual VfxBase Teardown()
		{
			_operateControl = null;
			var info = _mulliganMgr.GetMulliganInfo();
			if (info != null)
			{
				info.HideMulliganTitle();
				info.HideMulliganCenterUI();
				info.HideMulliganOpponentCenterUI();
			}
			return NullVfx.GetInstance();
		}

		public virtual void Pause()
		{
		}
	}
}
