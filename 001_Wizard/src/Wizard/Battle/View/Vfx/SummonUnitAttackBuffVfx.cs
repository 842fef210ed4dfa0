/*
 * Two focus sequences that bring a summoned card to the same close-up point in front of the camera
 * and scale it to battle size. The enemy version shows the card number label, moves the card and
 * rotates it to the camera's x angle, plays the card-open sound, and waits the rearrange time. The
 * player version instead adds a y rotation of the given amount. Both register nothing during
 * recovery.
 */
namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 跳ねだけないバージョン
    /// </summary>
    public class EnemySummonCardFocusVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// 視点移動時間
        /// </summary>
        public const float WAIT_TIME = 0.5f;
        /// <summary>
        /// テストプレイ時などで読み込む演出待機時間
        /// </summary>
        private const float WATCH_WAIT_TIME = 0f;
        /// <summary>
        /// 召喚カードをクローズアップ
        /// </summary>
        private static readonly UnityEngine.Vector3 CENTER_POSITION = new UnityEngine.Vector3(0, -0.2f, -1);

        public EnemySummonCardFocusVfx(IBattleCardView cardView, float rearrangeTime = WAIT_TIME, bool isSelectTarget = false)
        {
            if (BattleMgrBase.GetIns().IsRecovery) return;

            // In admin watch, a target-selecting summon uses WATCH_WAIT_TIME of 0, so the move is
            // skipped and the rotation, scale and wait take zero time.
            if (GameMgr.GetIns().IsAdminWatch)
            {
                if (isSelectTarget)
                {
                    rearrangeTime = WATCH_WAIT_TIME;
                }
            }

            //枚数表記
            Register(new ShowCardNumberLabelVfx(cardView, true));
            Register(InstantVfx.Create(() =>
            {
                // A time of 0 skips the move entirely; rotation and scale still run with that
                // time.
                if (rearrangeTime > 0)
                {
                    iTween.MoveTo(cardView.GameObject, iTween.Hash(
                        "position", CENTER_POSITION,
                        "time", rearrangeTime,
                        "easetype", iTween.EaseType.easeOutExpo
                    ));
                }
                // Sets x to the battle camera's x angle and zeroes y and z, in local space.
                iTween.RotateTo(cardView.GameObject, iTween.Hash(
                    "rotation", new UnityEngine.Vector3(
                        cardView.m_BattleCamera.BattleCameraRot.x, 0, 0
                    ),
                    "time", rearrangeTime,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeOutExpo
                ));
                iTween.ScaleTo(cardView.GameObject, iTween.Hash(
                    "scale", Global.CARD_BATTLE_SCALE,
                    "time", rearrangeTime,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeOutExpo
                ));
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_ENEMY_CARD_OPEN);
            }));
            // The sequence waits out the same time the tweens use.
            Register(WaitVfx.Create(rearrangeTime));
        }
    }

    /// <summary>
    /// 自プレイヤー専用召喚時カルネ演出
    /// </summary>
    public class PlayerSummonCardFocusVfx : SequentialVfxPlayer
    {
        public PlayerSummonCardFocusVfx(IBattleCardView cardView, float rotationAmount, float rearrangeTime)
        {
            if (BattleMgrBase.GetIns().IsRecovery) return;
            Register(InstantVfx.Create(() =>
            {
                //カメラの位置は変化しないものとして考える
                iTween.MoveTo(cardView.GameObject, iTween.Hash(
                    "position", new UnityEngine.Vector3(0, -0.2f, -1),
                    "time", rearrangeTime,
                    "easetype", iTween.EaseType.easeOutExpo
                ));
                // Adds rotationAmount to the local y angle instead of setting an absolute rotation
                // as the enemy version does.
                iTween.RotateAdd(cardView.GameObject, iTween.Hash(
                    "y", rotationAmount,
                    "time", rearrangeTime,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeOutExpo
                ));
                iTween.ScaleTo(cardView.GameObject, iTween.Hash(
                    "scale", Global.CARD_BATTLE_SCALE,
                    "time", rearrangeTime,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeOutExpo
                ));
            }));
            // Waits the full rearrange time so later steps start after the tweens.
            Register(WaitVfx.Create(rearrangeTime));
        }
    }
}
