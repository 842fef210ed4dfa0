/*
 * Shows one sleeve or emblem reward: SetReward stores the info, draws its image into the
 * serialized texture and writes its name into the label, while SetArleadyGetVisible shows the
 * owned label and greys the image. Any serialized widget may be left unassigned, and the code then
 * skips its part.
 */
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// カードスリーブアイテム報酬表示アイテム
    /// </summary>
    public class CardSleeveRewardItem : MonoBehaviour
    {
        public UITexture RewardTexture
        {
            get { return _rewardTexture; }
        }

        /// <summary>
        /// アイテムに設定された報酬情報
        /// </summary>
        public ShopCommonRewardInfo Info { get; private set; }

        /// <summary>
        /// 報酬情報セット
        /// テクスチャ,ラベルをセットする。
        /// </summary>
        /// <param name="rewardInfo"></param>
        public void SetReward(ShopCommonRewardInfo rewardInfo)
        {
            Info = rewardInfo;
            if (RewardTexture != null)
            {
                // Sleeves get their texture through the card manager using the master sleeve id,
                // and emblems load an image from a resource path. Any other type leaves the
                // texture as it was, though Info and the label are still updated.
                if (rewardInfo.Type == (int)UserGoods.Type.Sleeve)
                {
                    Sleeve sleeveData = Data.Master.SleeveMgr.Get(rewardInfo.UserGoodsId);
                    UIManager.GetInstance().getUIBase_CardManager().SetSleeveTexture(RewardTexture, sleeveData.sleeve_id);
                }
                else if (rewardInfo.Type == (int)UserGoods.Type.Emblem)
                {
                    string imagePath = ShopCommonUtility.GetRewardImagePath(rewardInfo, true);
					RewardTexture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture> (imagePath, true, false);
                    // Setting the material to null drops any material left on the widget from an
                    // earlier use, so only the loaded emblem texture is applied.
                    RewardTexture.material = null;
                }
            }

            if (_rewardLabel != null)
            {
                _rewardLabel.text = ShopCommonUtility.GetRewardDetailName(rewardInfo);
            }
        }

        /// <summary>
        /// 所持済みラベルビジブル切り替え
        /// </summary>
        /// <param name="visible"></param>
        public void SetArleadyGetVisible(bool visible)
        {
            // Without the owned label the method returns before greying, so the texture is greyed
            // only when the label is assigned.
            if (_alreadyGetLabel == null)
            {
                return;
            }
            _alreadyGetLabel.gameObject.SetActive(visible);
            if (RewardTexture != null)
            {
                UIManager.SetObjectToGrey(RewardTexture.gameObject, visible);
            }
        }

        [SerializeField]
        private UITexture _rewardTexture = null;

        [SerializeField]
        private UILabel _rewardLabel = null;

        [SerializeField]
        private UILabel _alreadyGetLabel = null;
    }
}
