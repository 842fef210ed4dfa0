/*
 * Removes a spent action card with no effect or sound. One instant step hides the card and moves
 * it under the owner's cemetery parent, and then the resources are unloaded. There is no recovery
 * check here, so the same steps are queued during recovery too.
 */
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// アクティブカード破棄用破壊Vfx
    /// </summary>
    public class DestroyActionCardVfx : DestroyVfx
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="targetToDestroyView">破壊されるカードのView</param>
        /// <param name="battlePlayerBase">プレイヤーの基底クラス</param>
        /// <param name="resourceMgr">バトル用リソースマネージャ</param>
        public DestroyActionCardVfx(
            BattleCardView targetToDestroyView,
            BattlePlayerBase battlePlayerBase,
            IBattleResourceMgr resourceMgr) : base(targetToDestroyView, resourceMgr)
        {
            // カードを消して墓地に送る
            RegisterToMainVfx(InstantVfx.Create(() =>
            {
                targetToDestroyView.GameObject.SetActive(false);                                               // カードを消す
                // The card goes under CemeteryParent, not under the BanishParent that the banish
                // Vfx use.
                targetToDestroyView.Transform.parent = battlePlayerBase.BattleView.CemeteryParent.transform;   // 墓地に移動
            }));

            // Unloading runs only after the hide-and-move step has played.
            RegisterToMainVfx(CreateUnloadResourceVfx());
        }
    }
}
