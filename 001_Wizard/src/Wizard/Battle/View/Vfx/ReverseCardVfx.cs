/*
 * Flips an enlarged hand card. An instant step starts a 0.3-second rotation and a drag sound, a
 * 0.3-second wait lets it finish, and a last step tells the player's battle view that the flip is
 * over.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// 手札の大アイコンをめくるだけのVFX
	/// </summary>
	public class ReverseCardVfx : SequentialVfxPlayer
	{

		public ReverseCardVfx(GameObject targetCard)
		{

			Register(InstantVfx.Create(() =>
				{
					ReverseCard(targetCard);
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_DRAG_CARD);
				}));

			Register(WaitVfx.Create(0.3f));

			Register(InstantVfx.Create(() =>
				{
					IsEnd = true;
					BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView.DetailReverseOver();
				}));
		}

		/// <summary>
		/// カードをめくる（アニメーション）
		/// </summary>
		void ReverseCard(GameObject ReverseCard)
		{

			// localRotation.y is a quaternion component, so rounding it to 0 picks the face that
			// is not yet turned. That face turns to Y -180; any other turns back to Y 0.
			if (Mathf.Round(ReverseCard.transform.localRotation.y) == 0)
			{
				iTween.RotateTo(ReverseCard,
					iTween.Hash("x", 10f, "y", -180f,
								"time", (0.3f), "islocal", true, "easetype", iTween.EaseType.easeInOutQuart));
			}
			else
			{
				iTween.RotateTo(ReverseCard,
					iTween.Hash("x", -10f, "y", 0f,
								"time", (0.3f), "islocal", true, "easetype", iTween.EaseType.easeInOutQuart));
			}

		}
	}
}
