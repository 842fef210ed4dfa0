/*
 * Builds the recovery opening shown before the mulligan. It waits for the player's and enemy's
 * skin assets to load one after the other, then shows the character panels for recovery. It plays
 * no versus display, voice, fade or field pan.
 */
using Wizard.Battle.Model;
using static Cute.Toolbox;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 復帰オープニングVFX
    /// </summary>
    public class RecoveryOpeningBeforeMulliganVfx : OpeningVfx
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="backGround">背景</param>
        public RecoveryOpeningBeforeMulliganVfx(BackGroundBase backGround) : base(backGround)
        {
        }

        /// <summary>
        /// オープニングVFX登録処理
        /// </summary>
        /// <param name="playerClass">プレイヤークラス</param>
        /// <param name="enemyClass">エネミークラス</param>
        public override void RegisterOpeningVfx(ClassBattleCardBase playerClass, ClassBattleCardBase enemyClass)
        {
            // The "00" format pads skin ids, so id 5 becomes "05"; each padded id names a
            // ClassCharaBase asset to wait on.
            var playerSkinResourceName = GameMgr.GetIns().GetDataMgr().GetPlayerSkinId().ToString("00");
            var teacherSkinResourceName = GameMgr.GetIns().GetDataMgr().GetEnemySkinId().ToString("00");

            // 再戦などの場合読み込み圧迫防止のためタイトル画面のロード時にキャッシュを作るのをOpening側に変更
            // 再戦とか結構キャッシュ作る時間が無くてクラッシュすることもあった
            Register(
                new
                    WaitLoadResourceVfx(
                        ResourcesManager.GetAssetTypePath(playerSkinResourceName,
                            Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase)));
            Register(
                new
                    WaitLoadResourceVfx(
                        ResourcesManager.GetAssetTypePath(teacherSkinResourceName,
                            Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase)));

            // The panel step is registered last, so it starts only after both skin loads have
            // finished.
            Register(new RecoveryOpeningShowCharacterPanelVfx());
        }
    }
}
