/*
 * Lays out up to five sleeve and emblem rewards under a given parent and reuses item objects
 * across calls. SetRewardItems trims the list, orders sleeves before emblems, and hides every
 * item. It then takes items from a per-type pool in order, cloning the serialized template under
 * the parent when the pool runs short, and fills each through CardSleeveRewardItem. The pools live
 * in this component and only grow, so a later call with fewer rewards leaves the extra items
 * hidden.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard
{
    public class CardSleeveRewardView : MonoBehaviour
    {
        // 最大表示報酬数
        // デザインはスリーブ5、エンブレム3だが報酬の数が不定なので、暫定的に上限を追加。
        private const int MAX_VIEW_REWARD = 5;

        /// <summary>
        /// 報酬アイテム初期化
        /// ソートしてから同じオブジェクト(エンブレム又はスリーブ)が再入力される前提で、最大数までのテクスチャオブジェクトを事前に作っておく。
        /// もしもアタッチし忘れているなら、実行中にオブジェクト生成して対応する(パフォーマンスを食うので非推奨)
        /// 内容を反映したオブジェクトのリストを返す
        /// </summary>
        /// <param name="infoList"></param>
        /// <param name="parent">良い感じに並べる(UITableとか)アタッチ済みのオブジェクト。Childとして生成する。</param>
        /// <returns></returns>
        public List<CardSleeveRewardItem> SetRewardItems(List<ShopCommonRewardInfo> infoList, GameObject parent)
        {
            // 上限数まで丸める
            List<ShopCommonRewardInfo> viewRewards = GetViewRewardList(infoList);
            // 報酬の内訳ごとのソート
            List<ShopCommonRewardInfo> sortedRewards = SortRewardList(viewRewards);

            // 一度非表示にしぶら下がっていたものが必要になったら表示する。
            HideAllItems();
            int sleeveItemIndex = 0;
            int emblemItemIndex = 0;
            List<CardSleeveRewardItem> rewardObjectList = new List<CardSleeveRewardItem>();
            for (int i = 0; i < sortedRewards.Count; i++)
            {
                CardSleeveRewardItem currentItemScript = null;
                switch ((UserGoods.Type)sortedRewards[i].Type)
                {
                    case UserGoods.Type.Sleeve:
                        if (sleeveItemIndex < _sleeveItemList.Count)
                        {
                            currentItemScript = _sleeveItemList[sleeveItemIndex];
                        }
                        else
                        {
                            // The clone goes under the parent passed to this call and joins the
                            // pool, so later calls reuse it under that same parent.
                            currentItemScript = NGUITools.AddChild(parent, _sleeveItemOriginal.gameObject).GetComponent<CardSleeveRewardItem>();
                            _sleeveItemList.Add(currentItemScript);
                        }
                        // 所持済みスリーブなら、アイテムに所持済みラベルを付与
                        if (_enableAlreadyGetCheck)
                        {
                            // IsAcquired from the master sleeve entry drives both the owned label
                            // and the greyed texture.
                            currentItemScript.SetArleadyGetVisible(Data.Master.SleeveMgr.Get(sortedRewards[i].UserGoodsId).IsAcquired);
                        }
                        ++sleeveItemIndex;
                        break;
                    case UserGoods.Type.Emblem:
                        if (emblemItemIndex < _emblemItemList.Count)
                        {
                            currentItemScript = _emblemItemList[emblemItemIndex];
                        }
                        else
                        {
                            currentItemScript = NGUITools.AddChild(parent, _emblemItemOriginal.gameObject).GetComponent<CardSleeveRewardItem>();
                            _emblemItemList.Add(currentItemScript);
                        }
                        // 所持済みエンブレムなら、アイテムに所持済みラベルを付与
                        if (_enableAlreadyGetCheck)
                        {
                            Emblem emblemData = Data.Master.EmblemMgr.Get(sortedRewards[i].UserGoodsId);
                            currentItemScript.SetArleadyGetVisible(emblemData.IsAcquired);
                        }
                        ++emblemItemIndex;
                        break;
                    default:
                        break;
                }
                // For a type other than sleeve or emblem no item is taken and nothing is added to
                // the result.
                if (currentItemScript != null)
                {
                    // This activation is needed because HideAllItems turned reused items off, and
                    // clones come from templates it deactivated.
                    currentItemScript.gameObject.SetActive(true);
                    currentItemScript.SetReward(sortedRewards[i]);
                    rewardObjectList.Add(currentItemScript);
                }
            }
            return rewardObjectList;
        }

        /// <summary>
        /// 実際に表示に使用する最大数まで丸めた報酬リストを返す
        /// </summary>
        private List<ShopCommonRewardInfo> GetViewRewardList(List<ShopCommonRewardInfo> infoList)
        {
            List<ShopCommonRewardInfo> viewRewards = new List<ShopCommonRewardInfo>();
            for (int i = 0;i < infoList.Count; i++)
            {
                // MAX_VIEW_REWARD is 5, so with seven infos, indexes 0 to 4 are copied and the
                // loop stops at 5. Shorter lists are copied whole.
                if (i >= MAX_VIEW_REWARD)
                    break;
                viewRewards.Add(infoList[i]);
            }
            return viewRewards;
        }

        private List<ShopCommonRewardInfo> SortRewardList(List<ShopCommonRewardInfo> infoList)
        {
            List<ShopCommonRewardInfo> sorted = new List<ShopCommonRewardInfo>();
            // 内容をスリーブ,エンブレムで分けて並び替え
            sorted.AddRange(infoList.FindAll(info => info.Type == (int)UserGoods.Type.Sleeve));
            sorted.AddRange(infoList.FindAll(info => info.Type == (int)UserGoods.Type.Emblem));
            return sorted;
        }

        /// <summary>
        /// 不必要な報酬アイテムを全部非表示にする
        /// </summary>
        private void HideAllItems()
        {
            // The templates are hidden along with the pooled items so they never show up as
            // rewards themselves.
            _sleeveItemOriginal.gameObject.SetActive(false);
            _emblemItemOriginal.gameObject.SetActive(false);
            for (int i = 0; i < _sleeveItemList.Count; i++)
            {
                _sleeveItemList[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < _emblemItemList.Count; i++)
            {
                _emblemItemList[i].gameObject.SetActive(false);
            }
        }

        // 生成済みスリーブ報酬オブジェクト
        private List<CardSleeveRewardItem> _sleeveItemList = new List<CardSleeveRewardItem>();
        // 生成済みエンブレム報酬オブジェクト
        private List<CardSleeveRewardItem> _emblemItemList = new List<CardSleeveRewardItem>();

        [SerializeField]
        private CardSleeveRewardItem _sleeveItemOriginal = null;
        [SerializeField]
        private CardSleeveRewardItem _emblemItemOriginal = null;

        [SerializeField]
        private bool _enableAlreadyGetCheck = false;
    }
}
