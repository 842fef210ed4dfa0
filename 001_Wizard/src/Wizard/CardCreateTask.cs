/*
 * Sends a card creation request and applies its outcome. SetParameter serializes a
 * card-ID-to-count map into one JSON string, and a successful Parse updates the player's held
 * goods from the response's reward_list.
 */
using System;
using System.Collections.Generic;
using Wizard;
using LitJson;

namespace Wizard
{
	public class CardCreateTask :BaseTask
	{
		public class CardCreateTaskParam : BaseParam
		{
			public string card_id_number_array;  // カードIDと作成枚数のJSON配列
		}


        public CardCreateTask()
        {
            this.type = ApiType.Type.CardCreate;
        }

        /// <summary>
        /// カードIDと作成枚数で、パラメータを初期化
        /// </summary>
		public void SetParameter(IDictionary<string, string> card_id_number_dict)
		{
			CardCreateTaskParam param = new CardCreateTaskParam();
			param.card_id_number_array = LitJson.JsonMapper.ToJson(card_id_number_dict); // Mapをjson文字列に変換

			this.Params = param;
		}

		protected override int Parse()
		{
			int errorCode = base.Parse();
			// Only result code 1 counts as success; any other code returns before held goods are
			// touched.
			if (errorCode != 1)
			{
				return errorCode;
			}

			PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(this.ResponseData["data"]["reward_list"]);

			return errorCode;
		}
	}
}
