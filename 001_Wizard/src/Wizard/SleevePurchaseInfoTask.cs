/*
 * Fetches the sleeve shop screen data and rebuilds Data.SleevePurchaseInfo.seriesList from it. On
 * a Normal result, Parse clears the list and skips any series whose id is not in the master
 * SleeveSeriesIdDic. For each remaining series it builds SleeveProductInfo entries holding display
 * text, prices, a free flag, the purchase state and the rewards granted on purchase. The screen
 * should read seriesList only after Parse returns, because the list is emptied first.
 */
using System;
using Type = ApiType.Type;
using LitJson;
using Wizard.Scripts.Network.Data.TaskData.SleevePurchase;

namespace Wizard
{
    /// <summary>
    /// スリーブ購入画面の情報を取得するTask.
    /// </summary> /// <remarks>
    /// スリーブの購入画面の情報をスリーブの種類一覧(＝シリーズ)と表示を行うシリーズの種類(＝プロダクト)について返却する
    /// </remarks>
    public class SleevePurchaseInfoTask : BaseTask
    {
        public SleevePurchaseInfoTask()
        {
            type = Type.SleeveInfo;
        }

        /// <summary>
        /// パラメーターをセットする．
        /// </summary>
        public void SetParameter()
        {
            var temp = new SleeveInfoTaskParam();

            Params = temp;
        }

        /// <summary>
        /// <see cref="BaseTask.Parse"/>
        /// </summary>
        protected override int Parse()
        {
            var ret = base.Parse();

            if (ret != ResultNo.Normal)
            {
                return ret;
            }
            
            // The list is cleared before it is filled so that repeated calls do not append
            // duplicate series. A non-Normal result returns early and leaves the previous list
            // untouched.
            Data.SleevePurchaseInfo.seriesList.Clear();
            
            var dataList = ResponseData["data"]["sleeve_list"];
            for (var j = 0; j < dataList.Count; j++)
            {
                var series = dataList[j];
                // This is an explicit LitJson cast, so a series_id that is not an integer in the
                // JSON fails here.
                var seriesId = (int) series["series_id"];
                
                // マスターのシリーズ一覧に含まれていないときは無視する
                if (!Data.Master.SleeveSeriesIdDic.ContainsKey(seriesId)) {
                    continue;
                }

                // シリーズ 
                var si = new SleeveSeriesPurchaseInfo();
                si.series_id = seriesId;
                // A missing is_new key counts as false, and the key check avoids reading an absent
                // field.
                si.IsNew = series.Keys.Contains("is_new") && series["is_new"].ToBoolean();

                // 一種類のシリーズ
                var productInfo = series["product_info"];
                for (var k = 0; k < productInfo.Count; k++)
                {
                    var bt = new SleeveProductInfo();
                    
                    bt.product_id = (int) productInfo[k]["product_id"];
                    
                    // 表示に必要な情報をセットしていく
                    var saleInfo = new ShopCommonSaleInfo();
                    
                    // A null name node becomes an empty text id, which is then looked up in the
                    // master like any other id.
                    var textId = productInfo[k]["name"] == null ? String.Empty : productInfo[k]["name"].ToString();
                    saleInfo.name = Data.Master.GetSleeveProductText(textId);

                    // Each price is set only when its key exists; otherwise that cost keeps
                    // whatever value ShopCommonSaleInfo starts with.
                    if (productInfo[k].Keys.Contains("price_crystal")) {
                        saleInfo.costCrystal = (int)productInfo[k]["price_crystal"];
                    }
                    if (productInfo[k].Keys.Contains("price_rupy")) {
                        saleInfo.costRupy = (int)productInfo[k]["price_rupy"];
                    }

                    // is_purchased_product has no key check, unlike the prices, so every product
                    // entry must carry it.
                    bt.is_purchased = (bool)productInfo[k]["is_purchased_product"];
                    saleInfo.isFree = false;
                    // A product is free only when both costs are non-null and both are zero or
                    // below. For example, crystal 0 with rupy 0 is free, but crystal 0 with no
                    // price_rupy key stays not free while costRupy is null.
                    if (saleInfo.costCrystal != null && saleInfo.costRupy != null && saleInfo.costCrystal <= 0 && saleInfo.costRupy <= 0) 
                    {
                        saleInfo.isFree = true;
                    }
                    bt.saleInfo = saleInfo;
                    // Clearing the list ensures it holds only this product's rewards.
                    bt.rewardInfoList.Clear();

                    // 商品の情報にある購入したときにもらえるユーザー所持物の情報を取り出す
                    var rewardInfo = productInfo[k]["rewards"];
                    for (var i = 0; i < rewardInfo.Count; i++)
                    {
                        var rewardData = new ShopCommonRewardInfo();
                        // Type, goods id (read as a long) and count are copied from each rewards
                        // entry, in response order.
                        rewardData.Type = rewardInfo[i]["reward_type"].ToInt();
                        rewardData.UserGoodsId = rewardInfo[i]["reward_detail_id"].ToLong();
                        rewardData.Num = rewardInfo[i]["reward_number"].ToInt();
                        
                        bt.rewardInfoList.Add(rewardData);
                    }

                    // 表示用の商品の情報リストに格納して、シリーズの情報としてセットする
                    si.productList.Add(bt);
                }
                // セットしたスリーブのシリーズの情報をまとめて返却対象にセットする
                Data.SleevePurchaseInfo.seriesList.Add(si);
            }

            return ret;
        }


        public class SleeveInfoTaskParam : BaseParam
        {
            public SleeveInfoTaskParam()
            {
            }
        }
    }
}
