/*
 * Lowers the card to z = -0.29 while it has attacks left and its target survived, and otherwise
 * returns it to z = 0. It then waits 0.5 s, as long as the tween lasts. Nothing is registered
 * during recovery.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 攻撃が続く場合のカードを下げる演出クラス
    /// </summary>
    public class AttackFloatDownVfx : SequentialVfxPlayer
    {
        public AttackFloatDownVfx(BattleCardView targetCardView, int numberOfAttacksLeft, bool isTargetDead)
        {
            if (BattleMgrBase.GetIns().IsRecovery)
                return;
            // Example: 1 attack left with the target alive lowers the card. 0 attacks left, or a
            // dead target, returns it.
            if (numberOfAttacksLeft > 0 && (isTargetDead == false))
            {
                Register(InstantVfx.Create(() =>
                {
                    iTween.MoveTo(targetCardView.GameObject, iTween.Hash("z", -0.29f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutExpo));
                }));
            }
            else
            {
                Register(InstantVfx.Create(() =>
                {
                    iTween.MoveTo(targetCardView.GameObject, iTween.Hash("z", 0.00f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutExpo));
                }));
            }
            // The wait matches the 0.5 s tween, so the next step starts once the card has settled.
            Register(WaitVfx.Create(0.5f));
        }
    }
}
