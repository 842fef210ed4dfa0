/*
 * Handles retiring from a colosseum round. On success, IsRetire is set, rewards are applied only
 * below round 4, and the returned status goes through SetColosseumOwnStatus.
 */
using LitJson;

namespace Wizard
{
	/// <summary>
	/// コロシアム　棄権
	/// </summary>
	public class ColosseumRetireTask : BaseTask
	{
		public ColosseumRetireTask()
		{
			type = ApiType.Type.ColosseumRetireNormalRound;
		}

		protected override int Parse()
		{
			int status = base.Parse();
			if( status != 1 ) return status;

			ArenaColosseum colosseumData = Data.ArenaData.ColosseumData;
			JsonData json = ResponseData["data"];
			colosseumData.IsRetire = true;

			// ラウンド4以上は、実際は報酬の報酬報酬受取がないので、ここでは反映しない
			if( (int)Data.ArenaData.ColosseumData.Round < 4 )
			{
				// 棄権で獲得した報酬の結果
				colosseumData.RewardList.Clear();
				// The round check uses Round as it stood before this response. At Round 3 the
				// reward list is cleared and refilled. At Round 4 the previous list and held goods
				// stay unchanged.
				for( int i = 0; i < json["rewards"].Count; i++ )
				{
					var reward = new ReceivedReward( json["rewards"][i] );
					colosseumData.RewardList.Add( reward );
				}

				// アイテムの報酬反映
				PlayerStaticData.UpdateHaveUserGoodsNumByJsonData( ResponseData["data"]["reward_list"] );
			}

			var colosseumStatus = json["colosseum_status"];
			ColosseumEntryInfoTask.SetColosseumOwnStatus( colosseumStatus );

			return status;
		}

	}
}
