/*
 * Shows the common status panel while the deck is held and hides it on release. Both changes are
 * registered with ImmediateVfxMgr rather than returned as vfx. When the panels are set to always
 * show, neither change is made.
 */
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
	public class DeckTouchProcessor : ITouchProcessor
	{
		private readonly BattlePlayerViewBase _battlePlayerView;

		private readonly InputMgr _inputMgr;

		public DeckTouchProcessor(BattlePlayerViewBase battlePlayerView, InputMgr inputMgr)
		{
			_battlePlayerView = battlePlayerView;
			_inputMgr = inputMgr;
		}

		private bool AlwaysShowStatusPanel
		{
			get
			{
				return BattlePlayerViewBase.AlwaysShowStatusPanel;
			}
		}

		public VfxBase Start()
		{
			if (!AlwaysShowStatusPanel)
			{
				ImmediateVfxMgr.GetInstance().Register(InstantVfx.Create(_battlePlayerView.ShowCommonPanel));
			}
			return NullVfx.GetInstance();
		}

		public VfxBase Update(float dt, Camera camera)
		{
			return NullVfx.GetInstance();
		}

		public VfxWith<ITouchProcessor> End()
		{
			if (!AlwaysShowStatusPanel)
			{
				ImmediateVfxMgr.GetInstance().Register(InstantVfx.Create(_battlePlayerView.HideCommonPanel));
			}
			// Returns no next processor, so this touch ends here.
			return new VfxWith<ITouchProcessor>(NullVfx.GetInstance(), null);
		}

		public bool CheckIsEnd()
		{
			// Ends on the first frame the press is no longer held.
			return !_inputMgr.IsPress();
		}
	}
}
