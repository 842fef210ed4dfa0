/*
 * Reveals a card from a hand. It shows the card's number label, then tweens the card to a fixed
 * centre point while turning and scaling it, and plays the enemy card-open SE. After that come a
 * normal or legend open effect and a 0.3 s hold. Everything is registered in the constructor;
 * during recovery nothing is registered.
 */
namespace Wizard.Battle.View.Vfx
{
    using UnityEngine;

    public class OpenCardFromHandVfx : SequentialVfxPlayer
    {
        /// <summary>カードを中央に移動後の待ち時間</summary>
        private const float CARD_CENTER_STOP_TIME = 0.3f;

        /// <summary>開封前カード描画の待ち時間</summary>
        private const float WAIT_TIME = 0.5f;

        /// <summary>バトルカード親のスケール値</summary>
        private const float PARENT_TRANSFORM_SCALE = 0.001953125f;

        /// <summary>カードトランスフォームの基準位置(スケールなし)</summary>
        private static readonly Vector3 CARD_TRANSFORM_POSITION = new Vector3(0f, -50f, -300f);

        public OpenCardFromHandVfx(IBattleCardView cardView, bool isLegent)
        {
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                return;
            }

            // カードナンバー表示VFXを登録
            this.Register(new ShowCardNumberLabelVfx(cardView, true));

            // カードを中央に移動
            Vector3 targetPosition = OpenCardFromHandVfx.CARD_TRANSFORM_POSITION * PARENT_TRANSFORM_SCALE;

            this.Register(InstantVfx.Create(() =>
            {
                iTween.MoveTo(cardView.GameObject, iTween.Hash(
                   "position", targetPosition,
                   "time", WAIT_TIME,
                   "easetype", iTween.EaseType.easeOutExpo
                   ));
                // The local rotation keeps only the battle camera's X tilt, with Y and Z at zero.
                // Move, turn and scale all share the 0.5 s duration and easeOutExpo easing.
                iTween.RotateTo(cardView.GameObject, iTween.Hash(
                    "rotation", new Vector3(cardView.m_BattleCamera.BattleCameraRot.x, 0, 0),
                    "time", WAIT_TIME,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeOutExpo
                ));
                iTween.ScaleTo(cardView.GameObject, iTween.Hash(
                    "x", 1,
                    "y", 1,
                    "z", 1,
                    "time", WAIT_TIME,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeOutExpo
                ));
                // カード自体は見せたくないんだけど・・・
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_ENEMY_CARD_OPEN);
            }));
            // The wait equals the tween time, so the open effect fires only after the card has
            // arrived.
            this.Register(WaitVfx.Create(WAIT_TIME));

            // カードオープンの演出
            this.Register(InstantVfx.Create(() =>
            {
                this.PlayCardOpenEffect(cardView, isLegent);
            }));

            // 中心部で待つ
            this.Register(WaitVfx.Create(CARD_CENTER_STOP_TIME));
        }

        /// <summary>
        /// カードオープンの演出
        /// </summary>
        private void PlayCardOpenEffect(IBattleCardView cardView,bool isLegend)
        {
            // isLegend picks the legend open effect, otherwise the normal one. The effect is
            // turned to match the card only when Start returns an object.
            var effectType = (!isLegend) ? EffectMgr.EffectType.CMN_CARD_OPEN_NORMAL_1 : EffectMgr.EffectType.CMN_CARD_OPEN_LEGEND_1;
            var effect = GameMgr.GetIns().GetEffectMgr().Start(effectType, cardView.Transform.position);
            if (effect != null)
            {
                effect.GetGameObjIns().transform.rotation = cardView.Transform.rotation;
            }
        }
    }
}
