/*
 * Plays a voice cue on a card view as a single instant effect. Any voice already playing on the
 * view is stopped first, and the effect then ends in the same Play call without waiting for the
 * voice to finish.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 使用者ボイスVFX
    /// </summary>
    public class PlayCRISoundVfx : VfxBase
    {
        /// <summary>演出をかける対象</summary>
        private readonly IBattleCardView m_view;

        /// <summary>使用者ボイス</summary>
        private readonly string m_cueName;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PlayCRISoundVfx(IBattleCardView view, string cueName)
        {
            // During recovery the fields are never set, and Play returns early as well.
            if (BattleMgrBase.GetIns().IsRecovery) return;

            m_view = view;
            // The cue name is prefixed here, so a cue name of "abc" is played as "vo_abc".
            m_cueName = "vo_" + cueName;
        }

        /// <summary>
        /// 演出開始
        /// </summary>
        public override void Play()
        {
            if (BattleMgrBase.GetIns().IsRecovery) return;

            base.Play();

            // 他の使用者ボイスを停止する
            m_view.StopVoice();

            // ボイスを再生する
            m_view.PlayVoice(m_cueName);
            // The effect ends as soon as the voice has started, so the next step of a sequence
            // does not wait for the audio.
            IsEnd = true;
        }
    }
}
