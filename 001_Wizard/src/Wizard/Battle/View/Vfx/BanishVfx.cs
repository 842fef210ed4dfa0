/*
 * Builds the sequence shown when a card on the board is banished. Outside recovery, the effect's
 * loading part goes to the loading Vfx, and its playing part runs in parallel with PlayDestroySE.
 * After that the card is hidden, a 0.5 s pause follows, the in-play layout drops the card and it
 * is reparented under the banish parent. A 0.1 s wait and a resource unload close the sequence.
 */
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 盤面にいるカードが破壊されるときの演出
    /// </summary>
    public class BanishVfx : DestroyVfx
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="targetToDestroyView">破壊されるカードのView</param>
        /// <param name="deathTypes">どのように破壊されるか</param>
        /// <param name="battlePlayerBase">破壊されるカードの所属プレイヤー</param>
        /// <param name="resourceMgr">バトル用リソースマネージャ</param>
        public BanishVfx(
            BattleCardView targetToDestroyView,
            BattleCardBase.DeathTypeInformation deathTypes,
            BattlePlayerBase battlePlayerBase,
            IBattleResourceMgr resourceMgr) : base(targetToDestroyView, resourceMgr)
        {
            // In recovery nothing is registered beyond what the base constructor sets up.
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                return;                                             // 【001 リカバリー対応】
            }

            // 破壊エフェクトや音声の初期化
            FileNamePair fileNamePair = GetDestroyEffectFileNames(deathTypes, targetToDestroyView);
            LoadAndPlayEffectVfx loadAndPlayEffectVfx = new LoadAndPlayEffectVfx(fileNamePair.ObjectFileName, fileNamePair.SeFileName, targetToDestroyView.Transform);

            // 破壊エフェクト
            RegisterToLoadingVfx(loadAndPlayEffectVfx.LoadingVfx);
            // The sound picked from deathTypes starts together with the effect rather than after
            // it ends.
            RegisterToMainVfx(
                ParallelVfxPlayer.Create(
                    loadAndPlayEffectVfx.MainVfx,
                    // バトルメダル・クラス破壊で破壊される時の音を切り替える
                    InstantVfx.Create(() => PlayDestroySE(deathTypes))));

            // カードを消す
            RegisterToMainVfx(InstantVfx.Create(() => targetToDestroyView.GameObject.SetActive(false)));

            // 破壊の間
            RegisterToMainVfx(WaitVfx.Create(0.5f));

            // カードを墓地に持っていく
            RegisterToMainVfx(InstantVfx.Create(() =>
            {
                // 場の位置の調整
                battlePlayerBase.BattleView.InPlayView.RemoveCardFromView(targetToDestroyView, 0.1f);

                // Reparenting follows the in-play removal within one instant step; the 0.1 s wait
                // after it matches the duration passed to RemoveCardFromView.
                targetToDestroyView.Transform.parent = battlePlayerBase.BattleView.BanishParent.transform;      // 墓地に移動
            }));
            // カードを墓地に持っていくのを待つ
            RegisterToMainVfx(WaitVfx.Create(0.1f));
            // Unload is queued after every step that uses the loaded effect.
            RegisterToMainVfx(CreateUnloadResourceVfx());
        }
    }
}
