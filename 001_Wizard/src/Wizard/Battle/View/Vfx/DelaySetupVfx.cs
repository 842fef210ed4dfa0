/*
 * Wraps a factory so the real vfx is only built when Play runs. Until then IsEnd is false and
 * Update forwards nothing; afterwards both mirror the built vfx.
 */
using Cute;
using System;
using System.Collections.Generic;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// 再生時に演出構築が始まる演出
	/// </summary>
	public class DelaySetupVfx : VfxBase
	{
		#region Fields

		private VfxBase _vfx;
		private readonly Func<VfxBase> _createVfx;

		#endregion
		
		#region Properties

		public override bool IsEnd => this._vfx != null ? this._vfx.IsEnd : false;

		#endregion
		
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="createVfx">演出を生成する関数</param>
		public DelaySetupVfx(Func<VfxBase> createVfx)
		{
			this._createVfx = createVfx;
		}

		#endregion
		#region Public Methods
		
		public override void Update(float dt, List<IEffectVfx> effectVfxList)
		{
			base.Update(dt, effectVfxList);
			if(this._vfx == null)
			{
				return;
			}
			this._vfx.Update(dt, effectVfxList);
		}

		public override void Play()
		{
			base.Play();
			// If the factory returns null, the Play call on the next line throws.
			this._vfx = this._createVfx();
			this._vfx.Play();
		}

		#endregion
	}
}
