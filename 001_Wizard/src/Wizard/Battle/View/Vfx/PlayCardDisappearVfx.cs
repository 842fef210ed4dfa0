/*
 * Removes a card from the field visually. The card object is hidden at once. For units and fields,
 * a mask effect for that card type follows. All tweens on the card are then stopped. Outside
 * recovery, a set effect and a drop sound play at the card, its voice is loaded and then its voice
 * is played. Every step runs in order within one sequence.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// カードが消えるときのエフェクトVFX（対象はユニット・トラップ・フィールドカード）
    /// </summary>
    public class PlayCardDisappearVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PlayCardDisappearVfx(IBattleCardView view)
        {
            // カードを非アクティブ化
            var CardObj = view.GameObject;
            // The object is turned off in an instant step, so it happens when the sequence reaches
            // it rather than at construction.
            Register(InstantVfx.Create(() => { CardObj.SetActive(false); }));

            // Cards that are neither units nor fields get no mask effect and go straight to the
            // tween stop.
            if (view.CardInfo.IsUnit)
            {
                //通常ユニット場に出た時のマスクエフェクト
                this.Register(new NormalUnitMaskCardInPlayVfx(view));
            }
            else if (view.CardInfo.IsField)
            {
                //フィールド場に出た時のマスクエフェクト
                this.Register(new FieldMaskCardInPlayVfx(view));
            }

            // The tween stop comes after any mask effect, so that effect plays before motion on
            // the card object is halted.
            Register(InstantVfx.Create(() =>
            {
                iTween.Stop(view.GameObject);
            }));

            // The recovery check is made at construction, so the effect, sound and voice steps are
            // left out of the sequence completely.
            if (!BattleMgrBase.GetIns().IsRecovery)
            {
                // 復帰では再生しない
                Register(InstantVfx.Create(() =>
                {
                    var targetTransform = view.Transform;
                    var effect = GameMgr.GetIns().GetEffectMgr().Start(
                            EffectMgr.EffectType.CMN_CARD_SET_2,
                            targetTransform.position,
                            targetTransform.rotation)
                        .GetGameObjIns();

                    var isOpponentSpell = !view.CardInfo.IsPlayer && view.CardInfo.IsSpell; //対戦相手のスペル
                    // The layer is applied to the whole spawned effect hierarchy, and it depends
                    // on whether the card is an opponent's spell.
                    var effectLayer = isOpponentSpell ? 31 : 10; //対戦相手のスペルは31、それ以外は10
                    MotionUtils.SetLayerAll(effect, effectLayer);

                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SUMMON_CARD_DROP);
                }));

                // ボイスロード
                var voiceId = view.VoiceInfo.VoiceId;
                // The voice load is queued only when a VoiceId exists, and it comes before the
                // play step so the cue is loaded first.
                if (!string.IsNullOrEmpty(voiceId))
                {
                    Register(new WaitLoadVoiceResourceVfx(view, voiceId));
                }

                // ボイス再生
                var voiceName = view.VoiceInfo.GetPlayVoice(view.PlayerInfoPair, view.CardInfo.ExecutedFixedUseCostIndex).Voice;
                // The voice chosen depends on the player pair and the card's executed fixed cost
                // index; an empty result adds no play step.
                if (!string.IsNullOrEmpty(voiceName))
                {
                    Register(new PlayCRISoundVfx(view, voiceName));
                }
            }
        }
    }
}
