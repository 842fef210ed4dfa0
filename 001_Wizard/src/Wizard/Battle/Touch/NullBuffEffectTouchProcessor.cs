/*
 * Inert variant of the class buff processor: it ends on its first check and returns only NullVfx
 * and no next processor. It overrides Start, Update, End and CheckIsEnd, so none of
 * ClassBuffTouchProcessor's versions of them run.
 */
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using UnityEngine;

namespace Wizard.Battle.Touch
{
    public class NullBuffEffectTouchProcessor : ClassBuffTouchProcessor
	{
		public NullBuffEffectTouchProcessor(BattleMgrBase battleMgr, BattleCardBase touchClass, InputMgr inputMgr)
			: base(battleMgr, touchClass, inputMgr)
		{
		}

		public override VfxBase Start()
		{
			return NullVfx.GetInstance();
		}

		public override VfxBase Update(float dt, Camera camera)
		{
			return NullVfx.GetInstance();
		}

		public override VfxWith<ITouchProcessor> End()
		{
			return new VfxWith<ITouchProcessor>(NullVfx.GetInstance(), null);
		}

		public override bool CheckIsEnd()
		{
			return true;
		}
	}
}
