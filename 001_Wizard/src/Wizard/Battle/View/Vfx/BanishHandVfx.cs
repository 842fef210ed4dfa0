/*
 * Builds the sequence shown when a card in hand is banished. Outside recovery, it loads and plays
 * the destroy effect and sound picked from the death type. It then hides the card and moves it
 * under the owner's banish parent, waits 0.25 s, takes the card out of the hand layout, waits
 * another 0.25 s and unloads the resources.
 */
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 手札にあカードが破壊されたときの演出
    /// </summary>
    public class BanishHandVfx : DestroyVfx
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="targetToDestroyView">破壊されるカードのView</param>
        /// <param name="deathTypes">どのように破壊されるか</param>
        /// <param name="battlePlayerBase">破壊されるカードの所属プレイヤー</param>
        /// <param name="resourceMgr">バトル用リソースマネージャ</param>
        public BanishHandVfx(
            BattleCardView targetToDestroyView,
            BattleCardBase.DeathTypeInformation deathTypes,
            BattlePlayerBase battlePlayerBase,
            IBattleResourceMgr resourceMgr) : base(targetToDestroyView, resourceMgr)
        {
            // In recovery the constructor returns after the base constructor, so this Vfx queues
            // no effect, no reparenting and no hand re-layout.
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                return;                                             // 【001 リカバリー対応】
            }

            // 破壊エフェクトや音声の初期化
            FileNamePair fileNamePair = GetDestroyEffectFileNames(deathTypes, targetToDestroyView);
            // Unlike the board and destroy versions, this call passes an extra 0.3f argument.
            LoadAndPlayEffectVfx loadAndPlayEffectVfx = new LoadAndPlayEffectVfx(fileNamePair.ObjectFileName, fileNamePair.SeFileName, targetToDestroyView.Transform, 0.3f);

            // 破壊エフェクト
            RegisterVfxWithLoading(loadAndPlayEffectVfx);

            // カードを墓地に持っていく
            RegisterToMainVfx(InstantVfx.Create(() =>
            {
                targetToDestroyView.GameObject.SetActive(false);
                targetToDestroyView.Transform.parent = battlePlayerBase.BattleView.BanishParent.transform;      // 墓地に移動
            }));
            // The hand is re-laid out only after this pause, so the card is already hidden and
            // reparented when the gap closes.
            RegisterToMainVfx(WaitVfx.Create(0.25f));
            RegisterToMainVfx(InstantVfx.Create(() =>
            {
                // 手札位置の調整
                battlePlayerBase.BattleView.HandView.RemoveCardFromView(targetToDestroyView, 0.1f);
            }));
            RegisterToMainVfx(WaitVfx.Create(0.25f));
            // Unloading is queued last, after the second 0.25 s wait, so it comes after every step
            // that uses the effect.
            RegisterToMainVfx(CreateUnloadResourceVfx());
        }
    }
}
