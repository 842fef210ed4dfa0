/*
 * Queues the opening used by this variant. It first waits until the player's and the enemy's skin
 * assets have loaded. It then opens the fade and starts the background BGM. Last, it plays the
 * versus display and character panels alongside a delayed opening voice. Unlike the default
 * opening, it registers no field pan and no step that positions the hands.
 */
using Wizard.Battle.Model;
using static Cute.Toolbox;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// オープニングVFX
    /// </summary>
    public class MidBattleOpeningVfx : OpeningVfx
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="backGround">背景</param>
        public MidBattleOpeningVfx(BackGroundBase backGround) : base(backGround)
        {
        }

        /// <summary>
        /// オープニングVFX登録処理
        /// </summary>
        /// <param name="playerClass">プレイヤークラス</param>
        /// <param name="enemyClass">エネミークラス</param>
        public override void RegisterOpeningVfx(ClassBattleCardBase playerClass, ClassBattleCardBase enemyClass)
        {
            // The "00" format pads skin ids to at least two digits: id 3 becomes "03", while id 12
            // stays "12". The resulting string names the ClassCharaBase asset that is waited on
            // below.
            var playerSkinResourceName = GameMgr.GetIns().GetDataMgr().GetPlayerSkinId().ToString("00");
            var teacherSkinResourceName = GameMgr.GetIns().GetDataMgr().GetEnemySkinId().ToString("00");

            // 再戦などの場合読み込み圧迫防止のためタイトル画面のロード時にキャッシュを作るのをOpening側に変更
            // 再戦とか結構キャッシュ作る時間が無くてクラッシュすることもあった
            Register(
                new
                    WaitLoadResourceVfx(
                        ResourcesManager.GetAssetTypePath(playerSkinResourceName,
                            Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase)));
            // The two loads are separate sequential steps, so the enemy skin load is waited on
            // only after the player skin has finished loading.
            Register(
                new
                    WaitLoadResourceVfx(
                        ResourcesManager.GetAssetTypePath(teacherSkinResourceName,
                            Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase)));

            // ロード待ちをしていると画面が「ぱかっ」と開くので柄モヤを非表示にしておく
            Register(InstantVfx.Create(() =>
            {
                UIManager.GetInstance().CreatFadeOpen();
            }));
            
            // Because every registered step waits for the one before it, the BGM starts only after
            // both loads and the fade step are done.
            Register(InstantVfx.Create(() => { _backGround.PlayBgm(); }));

            // This block has the same shape as in the default opening: the versus display and
            // panels run on one track, and the delayed voice runs on the other.
            Register(ParallelVfxPlayer.Create(
                SequentialVfxPlayer.Create(
                    new OpeningVersusVfx(),
                    new OpeningShowCharacterPanelVfx()),
                SequentialVfxPlayer.Create(
                    WaitVfx.Create(VOICE_WAIT_TIME),
                    new OpeningVoiceVfx(playerClass, enemyClass))
            ));
        }
    }
}
