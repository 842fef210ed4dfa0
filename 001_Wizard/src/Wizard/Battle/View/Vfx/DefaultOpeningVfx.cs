/*
 * Builds the standard battle opening as one queue: a pan across the field for both classes, then a
 * block that runs two tracks at once, and finally one step that places both hands. The first track
 * shows the versus display and then the character panels. The second track waits and then plays
 * the opening voice. Steps run in the order they are registered, so the hands are positioned only
 * after both tracks of the parallel block have ended.
 */
using Wizard.Battle.Model;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// オープニングVFX
    /// </summary>
    public class DefaultOpeningVfx : OpeningVfx
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="backGround">背景</param>
        public DefaultOpeningVfx(BackGroundBase backGround) : base(backGround)
        {
        }

        /// <summary>
        /// オープニングVFX登録処理
        /// </summary>
        /// <param name="playerClass">プレイヤークラス</param>
        /// <param name="enemyClass">エネミークラス</param>
        public override void RegisterOpeningVfx(ClassBattleCardBase playerClass, ClassBattleCardBase enemyClass)
        {
            // The log marker is set here while steps are being registered, not while they play.
            // The last step replaces it once the sequence actually reaches its end.
            OpenningLogStep = "DefaultOpeningVfx";
            Register(new OpeningFieldPanVfx(playerClass, enemyClass, _backGround));

            // The block ends only when its slower track ends. The voice track holds for
            // VOICE_WAIT_TIME before the voice starts.
            Register(ParallelVfxPlayer.Create(
                SequentialVfxPlayer.Create(
                    new OpeningVersusVfx(),
                    new OpeningShowCharacterPanelVfx()),
                SequentialVfxPlayer.Create(
                    WaitVfx.Create(VOICE_WAIT_TIME),
                    new OpeningVoiceVfx(playerClass, enemyClass))
            ));

            // Both hands are set in one instant step, so neither hand moves before the opening
            // voice and the panels have finished.
            Register(InstantVfx.Create(() =>
            {
                playerClass.SelfBattlePlayer.HandControl.SetHandPosition();
                enemyClass.SelfBattlePlayer.HandControl.SetHandPosition();
                OpenningLogStep = "DefaultOpeningVfx2";
            }));
        }
    }
}
