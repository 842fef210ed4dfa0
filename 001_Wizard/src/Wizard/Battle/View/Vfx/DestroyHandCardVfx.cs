/*
 * Builds the sequence for a card in hand being destroyed. Outside recovery, the effect's loading
 * part goes to the loading Vfx. Its playing part then runs in parallel with two steps: the break
 * sound, unless the card is destroyed by banish, and a step that takes the card out of the hand
 * layout, hides it and moves it under the cemetery parent. The resources are unloaded after that.
 * Unlike BanishHandVfx, there are no waits between these steps.
 */
using UnityEngine;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 手札のカードが破壊されるときの演出
    /// </summary>
    public class DestroyHandCardVfx : DestroyVfx
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="targetToDestroyView">破壊されるカードのView</param>
        /// <param name="deathTypes">どのように破壊されるか</param>
        /// <param name="battlePlayerBase">破壊されるカードの所属プレイヤー</param>
        /// <param name="resourceMgr">バトル用リソースマネージャ</param>
        public DestroyHandCardVfx(
            BattleCardView targetToDestroyView,
            BattleCardBase.DeathTypeInformation deathTypes,
            BattlePlayerBase battlePlayerBase,
            IBattleResourceMgr resourceMgr) : base(targetToDestroyView, resourceMgr)
        {
            // In recovery, no effect, sound or removal from the hand is queued.
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                return;                                             // 【001 リカバリー対応】
            }

            // サウンドの作成
            FileNamePair fileNamePair = GetDestroyEffectFileNames(deathTypes, targetToDestroyView);              // エフェクトとSEのファイル名

            LoadAndPlayEffectVfx loadAndPlayEffectVfx = new LoadAndPlayEffectVfx(fileNamePair.ObjectFileName, fileNamePair.SeFileName, targetToDestroyView.Transform);

            RegisterToLoadingVfx(loadAndPlayEffectVfx.LoadingVfx);
            RegisterToMainVfx(
                ParallelVfxPlayer.Create(
                    // 破壊エフェクト
                    loadAndPlayEffectVfx.MainVfx,
                    InstantVfx.Create(() =>
                    {
                        // AlwaysBanishはSEはいらない
                        if (!targetToDestroyView.CardInfo.SkillApplyInformation.IsDestroyByBanish)
                        {
                            // IsDestroyByBanish is read when this step plays, not when the Vfx is
                            // built, so a later change to the card's state still takes effect.
                            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BREAK_CHARACTER);    // 破壊音
                        }
                    }),
                    SequentialVfxPlayer.Create(
                        // カードを消して墓地に送る
                        InstantVfx.Create(() =>
                        {
                            // 手札位置の調整
                            battlePlayerBase.BattleView.HandView.RemoveCardFromView(targetToDestroyView, 0.1f);

                            // The hand layout is told first; the card is then hidden and
                            // reparented in the same step.
                            targetToDestroyView.GameObject.SetActive(false);                                                //カードを消す
                            targetToDestroyView.Transform.parent = battlePlayerBase.BattleView.CemeteryParent.transform;    // 墓地に移動
                        }))));
            // Unloading waits until the whole parallel block has ended.
            RegisterToMainVfx(CreateUnloadResourceVfx());
        }
    }
}
