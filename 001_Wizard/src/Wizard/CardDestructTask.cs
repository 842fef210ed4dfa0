/*
 * Sends a card breakdown request and applies its outcome. SetParameter serializes a
 * card-ID-to-count map into one JSON string, and a successful Parse refreshes the player's held
 * goods from the response's reward_list.
 */
using System;
using System.Collections.Generic;
using Wizard;
using LitJson;

namespace Wizard
{
	public class CardDestructTask :BaseTask
	{
		public class CardDestructTaskParam : BaseParam
		{
			public string card_id_number_array;  // カードIDと分解枚数のJSON配列
		}

        public CardDestructTask()
		{
			this.type = ApiType.Type.CardDestruct;
		}

        /// <summary>
        /// カードIDと分解枚数で、パラメータを初期化
        /// </summary>
        public void SetParameter(IDictionary<string, string> card_id_number_dict)
		{
			CardDestructTaskParam param = new CardDestructTaskParam();
			param.card_id_number_array = LitJson.JsonMapper.ToJson(card_id_number_dict); // Mapをjson文字列に変換

			this.Params = param;
		}

		protected override int Parse()
		{
			int errorCode = base.Parse();
			// Only result code 1 counts as success; any other code returns before held goods are
			// changed.
			if ( errorCode != 1 )
			{
				return errorCode;
			}

            PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(this.ResponseData["data"]["reward_list"]);

            return errorCode;
		}
	}
}
