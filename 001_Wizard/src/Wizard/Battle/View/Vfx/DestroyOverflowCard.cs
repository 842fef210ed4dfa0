/*
 * Discards an overflowing card. Outside recovery, it loads and plays the fixed
 * "cmn_card_destroy_6" effect at the card's CardWrapObject. The steps that hide the card, move it
 * under the cemetery parent, wait 0.1 s and unload are queued in every case. Recovery skips only
 * the effect here, while the banish and hand-destroy Vfx skip everything.
 */
using UnityEngine;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// カード溢れ時の破壊Vfx
    /// </summary>
    public class DestroyOverflowCard : DestroyVfx
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="targetToDestroyView">破壊されるカードのView</param>
        /// <param name="battlePlayerBase">破壊されるカードの所属プレイヤー</param>
        /// <param name="resourceMgr">バトル用リソースマネージャ</param>
        public DestroyOverflowCard(
            BattleCardView targetToDestroyView,
            BattlePlayerBase battlePlayerBase,
            IBattleResourceMgr resourceMgr) : base(targetToDestroyView, resourceMgr)
        {
            if (!BattleMgrBase.GetIns().IsRecovery)                                                                 // 【001 リカバリー対応】
            {
                // This one-name FileNamePair supplies both ObjectFileName and SeFileName used
                // below.
                var destroyOverlowCard = new FileNamePair("cmn_card_destroy_6");                                    // カードオーバーフローのファイル名

                // 破壊エフェクト
                RegisterVfxWithLoading(
                    new LoadAndPlayEffectVfx(destroyOverlowCard.ObjectFileName, destroyOverlowCard.SeFileName, targetToDestroyView.CardWrapObject.transform));
            }

            // カードを消して墓地に送る
            RegisterToMainVfx(InstantVfx.Create(() =>
            {
                targetToDestroyView.GameObject.SetActive(false);                                                    // カードを消す
                targetToDestroyView.Transform.parent = battlePlayerBase.BattleView.CemeteryParent.transform;        // 墓地に移動
            }));
            // This short pause separates the move to the cemetery from the unload.
            RegisterToMainVfx(WaitVfx.Create(0.1f));
            RegisterToMainVfx(CreateUnloadResourceVfx());
        }
    }
}
