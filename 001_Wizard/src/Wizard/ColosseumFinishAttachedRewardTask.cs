/*
 * Claims the colosseum finish reward. On success it replaces RewardList with the response's
 * rewards, updates held goods from reward_list, and applies the returned colosseum_status through
 * SetColosseumOwnStatus.
 */
using LitJson;

namespace Wizard
{
	/// <summary>
	/// コロシアム終了報酬受取
	/// </summary>
	public class ColosseumFinishAttachedRewardTask : BaseTask
	{
		public ColosseumFinishAttachedRewardTask()
		{
			type = ApiType.Type.ColosseumFinishAttachedReward;
		}

		protected override int Parse()
		{
			int status = base.Parse();
			if( status != 1 ) return status;

			ArenaColosseum colosseumData = Data.ArenaData.ColosseumData;

			JsonData data = ResponseData["data"];

			// 報酬
			colosseumData.RewardList.Clear();
			// RewardList is cleared first so it holds only this response's rewards, or nothing if
			// rewards is empty.
			for( int i = 0; i < data["rewards"].Count; i++ )
			{
				var reward = new ReceivedReward( data["rewards"][i] );
				colosseumData.RewardList.Add( reward );
			}

			// アイテム
			PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);

			var colosseumStatus = data["colosseum_status"];
			ColosseumEntryInfoTask.SetColosseumOwnStatus( colosseumStatus );

			return status;
		}
	}
}
