/*
 * Starts the looping stat-down effect on a card when either maximum stat has dropped below its
 * base value. Otherwise the sequence stays empty.
 */
using Cute;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// 弱体化を表示する演出開始
	/// </summary>
	public class StartDebuffVfx : SequentialVfxPlayer
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="targetCardView">ターゲットのカード</param>
		/// <param name="parameterChangeInfo">パラメータ変更情報</param>
		public StartDebuffVfx(BattleCardView targetCardView, BattleCardBase.ParameterChangeInformation parameterChangeInfo)
		{
			//最大値が基本値より小さいかどうかを確認
			if(parameterChangeInfo.BaseAtk > parameterChangeInfo.MaxAtk || parameterChangeInfo.BaseHealth > parameterChangeInfo.MaxHealth)
			{
				// For example, BaseAtk 3 with MaxAtk 1 triggers it; equal base and maximum values
				// do not.
				this.Register(InstantVfx.Create(() =>
				{
					//演出表示
					GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.STT_LOOP_DOWN_1, targetCardView.CardWrapObject);
				}));
			}
		}

		#endregion
	}
}
