/*
 * Stops the looping stat-down effect on the card's wrap object unconditionally, as the counterpart
 * of StartDebuffVfx; no stat check is made here.
 */
using Cute;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// 弱体化を表示する演出終了
	/// </summary>
	public class StopDebuffVfx : SequentialVfxPlayer
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="targetCardView">ターゲットのカード</param>
		/// <param name="parameterChangeInfo">パラメータ変更情報</param>
		public StopDebuffVfx(BattleCardView targetCardView, BattleCardBase.ParameterChangeInformation parameterChangeInfo)
		{
			this.Register(InstantVfx.Create(() =>
			{
				//演出表示
				GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.STT_LOOP_DOWN_1, targetCardView.CardWrapObject);
			}));
		}

		#endregion
	}
}
