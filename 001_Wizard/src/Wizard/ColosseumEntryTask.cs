/*
 * Sends a colosseum entry request paid with the chosen pay type. On success it updates the
 * player's held goods and the shared colosseum rule from the response.
 */
using LitJson;

namespace Wizard
{
	/// <summary>
	/// コロシアム / エントリー処理
	/// </summary>
	public class ColosseumEntryTask : BaseTask
	{
		public ColosseumEntryTask()
		{
			type = ApiType.Type.ColosseumEntry;
		}

		// リトライで渡す先ラウンド指定必須
		public void SetParameter(ArenaData.eARENA_PAY inPayType)
		{
			// パラメータ作成
			var param = new ColosseumEntryTaskParam();
			// The integer value of the pay type enum is sent as consume_item_type.
			param.consume_item_type = (int)inPayType;
			// ServerRoundId is read when SetParameter runs, so it holds whatever the last
			// SetColosseumOwnStatus call stored.
			param.now_round_id = Data.ArenaData.ColosseumData.ServerRoundId;

			Params = param;
		}

		protected override int Parse()
		{
			int status = base.Parse();
			if( status != 1 ) return status;

			var json = ResponseData["data"];

			PlayerStaticData.UpdateHaveUserGoodsNumByJsonData( ResponseData["data"]["reward_list"] );

			//entry_info(deck_format)
			Data.ArenaData.ColosseumData.ApiRuleParseAndSet(json["entry_info"]["deck_format"].ToInt());



			return status;
		}

		public class ColosseumEntryTaskParam : BaseParam
		{
			public int now_round_id;
			public int consume_item_type;
		}

	}
}
