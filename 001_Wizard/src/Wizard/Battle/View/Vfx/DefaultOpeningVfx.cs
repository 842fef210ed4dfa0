using Wizard.Battle.Model;
namespace Wizard.Battle.View.Vfx
using Wizard.Battle.Model;
{
using Wizard.Battle.Model;
    /// <summary>
using Wizard.Battle.Model;
    /// オープニングVFX
using Wizard.Battle.Model;
    /// </summary>
using Wizard.Battle.Model;
    public class DefaultOpeningVfx : OpeningVfx
using Wizard.Battle.Model;
    {
using Wizard.Battle.Model;
        /// <summary>
using Wizard.Battle.Model;
        /// コンストラクタ
using Wizard.Battle.Model;
        /// </summary>
using Wizard.Battle.Model;
        /// <param name="backGround">背景</param>
using Wizard.Battle.Model;
        public DefaultOpeningVfx(BackGroundBase backGround) : base(backGround)
using Wizard.Battle.Model;
        {
using Wizard.Battle.Model;
        }
using Wizard.Battle.Model;

using Wizard.Battle.Model;
        /// <summary>
using Wizard.Battle.Model;
        /// オープニングVFX登録処理
using Wizard.Battle.Model;
        /// </summary>
using Wizard.Battle.Model;
        /// <param name="playerClass">プレイヤークラス</param>
using Wizard.Battle.Model;
        /// <param name="enemyClass">エネミークラス</param>
using Wizard.Battle.Model;
        public override void RegisterOpeningVfx(ClassBattleCardBase playerClass, ClassBattleCardBase enemyClass)
using Wizard.Battle.Model;
        {
using Wizard.Battle.Model;
            // The log step marks how far the opening got; it is set again to a second value once
using Wizard.Battle.Model;
            // hand positions are placed.
using Wizard.Battle.Model;
            OpenningLogStep = "DefaultOpeningVfx";
using Wizard.Battle.Model;
            Register(new OpeningFieldPanVfx(playerClass, enemyClass, _backGround));
using Wizard.Battle.Model;

using Wizard.Battle.Model;
            // Versus and character panel run in order while the voice waits VOICE_WAIT_TIME in
using Wizard.Battle.Model;
            // parallel, so the whole step ends only when both branches finish.
using Wizard.Battle.Model;
            Register(ParallelVfxPlayer.Create(
using Wizard.Battle.Model;
                SequentialVfxPlayer.Create(
using Wizard.Battle.Model;
                    new OpeningVersusVfx(),
using Wizard.Battle.Model;
                    new OpeningShowCharacterPanelVfx()),
using Wizard.Battle.Model;
                SequentialVfxPlayer.Create(
using Wizard.Battle.Model;
                    WaitVfx.Create(VOICE_WAIT_TIME),
using Wizard.Battle.Model;
                    new OpeningVoiceVfx(playerClass, enemyClass))
using Wizard.Battle.Model;
            ));
using Wizard.Battle.Model;

using Wizard.Battle.Model;
            // Runs only after the parallel step completes, so hands are positioned after the
using Wizard.Battle.Model;
            // panels have shown.
using Wizard.Battle.Model;
            Register(InstantVfx.Create(() =>
using Wizard.Battle.Model;
            {
using Wizard.Battle.Model;
                playerClass.SelfBattlePlayer.HandControl.SetHandPosition();
using Wizard.Battle.Model;
                enemyClass.SelfBattlePlayer.HandControl.SetHandPosition();
using Wizard.Battle.Model;
                OpenningLogStep = "DefaultOpeningVfx2";
using Wizard.Battle.Model;
            }));
using Wizard.Battle.Model;
        }
using Wizard.Battle.Model;
    }
using Wizard.Battle.Model;
}
