/*
 * Sends a mission reward receive through a LoopbackServer that gives every path the same answer:
 * one next mission and two of one item. It then checks the request and, after the server is
 * disposed, that the answer reached the program's mission data and item count.
 */
using Xunit;

namespace Wizard.Tests.Mission
{
	[Collection("Engine")]
	public class MissionTests
	{
		[Fact]
		public void RewardReceiveIsSentForTheMissionAndItsAnswerUpdatesMissionsAndItems()
		{
			const long itemId = 90000101;
			string answer = "{\"user_mission_list\":[{\"mission_id\":8,\"mission_name\":\"next\",\"require_number\":3,\"total_count\":0}],"
				+ "\"reward_list\":[{\"reward_type\":" + (int)UserGoods.Type.Item + ",\"reward_detail_id\":" + itemId + ",\"reward_number\":2}]}";
			var task = new MissionReceiveRewardTask();
			// The 7 given here is checked below as the request body's id field.
			task.SetParameter(7);

			using (var server = new LoopbackServer(path => answer))
			{
				server.Connect(task);
				Assert.EndsWith("/mission/receive_reward", server.Requests[0].Key);
				Assert.Equal(7, (int)server.Requests[0].Value["id"]);
			}

			Assert.Equal("next", Wizard.Data.MissionInfo.data.user_mission_list[0].mission_name);
			Assert.Equal(2, PlayerStaticData.GetItemNum(itemId));
		}
	}
}
