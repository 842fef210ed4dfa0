/*
 * Fetches the spot-card exchange screen data and, once the base result is Normal, copies it into
 * shared state. The player's spot point count goes to PlayerStaticData, and the exchangeable cards
 * are grouped into a per-class dictionary. The card set id that leaves the rotation next is kept
 * on the task. Callers should read ExchangeableSpotCardListInClassDict and NextCycleOutPackId only
 * after Parse has run.
 */
using System;
using System.Collections.Generic;
using Type = ApiType.Type;
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.SpotCardExchange
{
    /// <summary>
    /// スポットパック交換画面の情報を取得するTask.
    /// </summary>
    public class SpotCardExchangeInfoTask : BaseTask
    {
        public SpotCardExchangeInfoTask()
        {
            type = Type.SpotCardInfo;
        }
        
 
        /// <summary>
        /// <br>交換可能なカードリストをクラスごとに格納した辞書型を取得します。</br>
        /// </summary>
        public Dictionary<CardBasePrm.ClanType, List<SpotCardExchangeInfo>> ExchangeableSpotCardListInClassDict { get; private set; }
        
 
        /// <summary>
        /// <br>次期ローテーション落ち予定パックID(=CardSetId)を取得します</br>
        /// <list type="bullet">
        /// <listheader><description>戻り値</description>カードセットID</listheader>
        /// </list>
        /// </summary>
        public int NextCycleOutPackId { get; private set; }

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

            var data = ResponseData["data"];
            
            // スポットポイントをセット
            PlayerStaticData.UserSpotCardPointCount = data["spot_point"].ToInt();

            // クラスごとのカード情報をセットする
            ExchangeableSpotCardListInClassDict = new Dictionary<CardBasePrm.ClanType, List<SpotCardExchangeInfo>>();
            
            // Walks each ClanType from ALL up to but not including MAX and uses each enum value as
            // an index into exchangeable_card_list, so the response array must list the classes in
            // that order. Every class in the range gets a list, even when it has no cards.
            for (var targetClass = CardBasePrm.ClanType.ALL; targetClass < CardBasePrm.ClanType.MAX; targetClass++)
            {
                ExchangeableSpotCardListInClassDict[targetClass] = new List<SpotCardExchangeInfo>();
                
                var cardByClassData = data["exchangeable_card_list"][(int)targetClass];
                
                // キーはカードセットIDが振られている
                var cardSetIds = new List<string>(cardByClassData.Keys);
                // Each key of a class's object is a card set id written as text, and the id is
                // parsed with int.Parse, which throws FormatException if a key is not numeric.
                for (var i = 0; i < cardSetIds.Count; i++)
                {
                    for (var j = 0; j < cardByClassData[cardSetIds[i]].Count; j++)
                    {
                        var exchangeCardInfo = new SpotCardExchangeInfo(cardByClassData[cardSetIds[i]][j], int.Parse(cardSetIds[i]));
                        ExchangeableSpotCardListInClassDict[targetClass].Add(exchangeCardInfo);
                    }
                }
            }

            int resultVal;
            // TryParse leaves resultVal at 0 when the value does not parse, so a missing or
            // non-numeric id gives NextCycleOutPackId 0 instead of throwing.
            int.TryParse(data["soon_cycle_out_card_set_id"].ToString(), out resultVal);
            NextCycleOutPackId = resultVal;
            return ret;
        }
    }
}
