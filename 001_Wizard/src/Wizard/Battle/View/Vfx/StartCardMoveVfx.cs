/*
 * Starts a card drag. It switches the player's move effect on, sets its visibility from the flag,
 * and plays the pickup sound, plus the looping slide sound when the flag is true. It then updates
 * hand playability, marks the card as moving, and places the move effect at the card raised by
 * EFFECT_POS_Z. It finishes in one play call. CardMoveVfx keeps the effect following the pointer,
 * and StopCardMoveVfx undoes the effect, sound and moving flag.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// カードのドラッグ移動開始時の演出
    /// </summary>
    public class StartCardMoveVfx : VfxBase
    {
        /// <summary>
        /// Also added by CardMoveVfx on every update, so the effect stays at the same height
        /// relative to the card while dragging.
        /// </summary>
        public const float EFFECT_POS_Z = 0.025f; // 見栄え的にこの値にしています

        private readonly BattleCardBase _card;
        private readonly BattlePlayer _battlePlayer;
        private readonly bool _isEffectAndSoundOn;
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="targetCard">ドラッグするビューカード</param>
        /// <param name="battlePlayer">ドラッグするビューカードのPlayer</param>
        /// <param name="isEffectAndSoundOn">エフェクト * SEフラグ</param>
        public StartCardMoveVfx(BattleCardBase targetCard, BattlePlayer battlePlayer, bool isEffectAndSoundOn)
        {
            _card = targetCard;
            _battlePlayer = battlePlayer;
            _isEffectAndSoundOn = isEffectAndSoundOn;
        }

        /// <summary>
        /// 演出を開始するメソッド
        /// </summary>
        public override void Play()
        {
            StartMoveEffect();
            
            ChangeMoveEffectVisibility();
            
            StartMoveSound();

            // Calls UpdateHandCardsPlayability(true) on the player before the card is marked as
            // moving.
            SummonAttackEffectOff();
            
            // StopCardMoveVfx clears this flag when the drag ends.
            _card.SetOnMove(true);
            GameObject moveEffectObj = _battlePlayer.PlayerBattleView.CardMoveEffect;
            // 移動エフェクトを同期
            if (moveEffectObj != null)
            {
                // Uses the card's world position here. Example: a card at z 1.0 puts the effect at
                // z 1.025.
                var p = _card.BattleCardView.GameObject.transform.position;
                p.z += EFFECT_POS_Z;
                moveEffectObj.transform.position = p;
            }

            // 自動終了
            IsEnd = true;
        }

        /// <summary>
        /// 召喚酔い演出の上描画をOFFにする
        /// </summary>
        private void SummonAttackEffectOff()
        {
            _battlePlayer.UpdateHandCardsPlayability(isCanPlayCard: true);
        }

        /// <summary>
        /// 移動エフェクト開始
        /// </summary>
        private void StartMoveEffect()
        {
            _battlePlayer.PlayerBattleView.CardMoveEffectSwitch(true);
        }
        
        /// <summary>
        /// カード移動中のエフェクト表示切替
        /// </summary>
        private void ChangeMoveEffectVisibility()
        {
            // The flag is passed straight through, so the same value controls this call and the
            // looping sound below.
            _battlePlayer.PlayerBattleView.HideModeEffect(_isEffectAndSoundOn);
        }
        
        /// <summary>
        /// カード移動開始時のSEを再生
        /// </summary>
        private void StartMoveSound()
        {
            SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();
            // The pickup sound plays whatever the flag is set to.
            soundMgr.PlaySe(Se.TYPE.SYS_DRAG_CARD);
            
            if (_isEffectAndSoundOn)
            {
                // Only started when the flag is true. CardMoveVfx changes its Speed AISAC and
                // StopCardMoveVfx stops it.
                soundMgr.PlayLoopSe(Se.TYPE.SYS_DRAG_SLIDE);
            }
        }
    }
}
