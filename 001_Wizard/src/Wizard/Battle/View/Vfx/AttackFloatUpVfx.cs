/*
 * Moves the card to z = -0.0390625 over 0.04 s, then waits 0.06 s. Nothing is registered during
 * recovery.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 攻撃時に下げたカードを戻す演出クラス
    /// </summary>
    public class AttackFloatUpVfx : SequentialVfxPlayer
    {
        public AttackFloatUpVfx(BattleCardView targetCardView)
        {
            if (BattleMgrBase.GetIns().IsRecovery)
                return;
            Register(InstantVfx.Create(() =>
                {
                    iTween.MoveTo(targetCardView.GameObject, iTween.Hash("z", 0.0f - 0.0390625f, "time", 0.04f, "easetype", iTween.EaseType.easeInOutExpo));
                }));
            // The wait is longer than the 0.04 s tween, so the move finishes before the sequence
            // continues.
            Register(WaitVfx.Create(0.06f));
        }
    }
}
