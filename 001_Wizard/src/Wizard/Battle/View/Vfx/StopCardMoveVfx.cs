/*
 * Ends a card drag. It puts the card back at the given local position and rotation, switches the
 * move effect off, stops the looping slide sound, and clears the card's moving flag, then finishes
 * in the same play call.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// カードのドラッグ移動終了時の演出
    /// </summary>
    public class StopCardMoveVfx : VfxBase
    {
        private BattleCardBase m_card;
        
        /// <summary>
        /// Local-space position and rotation applied to the card when it returns.
        /// </summary>
        Vector3 m_pos;
        Quaternion m_rot;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="targetCard">停止に移行する対象のビューカード</param>
        /// <param name="BasePos">戻す際の移動座標</param>
        /// <param name="BaseRot">戻す際の移動角度</param>
        public StopCardMoveVfx(BattleCardBase targetCard, Vector3 BasePos, Quaternion BaseRot)
        {
            m_card = targetCard;
            m_pos = BasePos;
            m_rot = BaseRot;
        }

        /// <summary>
        /// 演出を開始するメソッド
        /// </summary>
        public override void Play()
        {
            // The card snaps to its base position at once, with no tween.
            CardBackToHand();
            
            StopMoveEffect();
            
            StopMoveSound();

            // Clears the flag StartCardMoveVfx set.
            m_card.SetOnMove(false);
            
            // 自動終了
            IsEnd = true;
        }

        private void CardBackToHand()
        {
            // Assigns localPosition and localRotation, so the values must be in the card's parent
            // space.
            m_card.BattleCardView.GameObject.transform.localPosition = m_pos;
            m_card.BattleCardView.GameObject.transform.localRotation = m_rot;
        }
        
        /// <summary>
        /// カード移動終了時のSEを再生
        /// </summary>
        private void StopMoveSound()
        {
            SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();
            // Stops the slide loop that StartCardMoveVfx started when its flag was true.
            soundMgr.StopSe(Se.TYPE.SYS_DRAG_SLIDE, 0f);
        }
        
        /// <summary>
        /// 移動エフェクトを止める
        /// </summary>
        private void StopMoveEffect()
        {
            // The effect is switched off on the battle manager's BattlePlayer. StartCardMoveVfx
            // switched it on for the player it was given.
            BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView.CardMoveEffectSwitch(false);
        }
    }
}
