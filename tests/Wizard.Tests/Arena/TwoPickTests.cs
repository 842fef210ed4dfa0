using Wizard.Scripts.Network.Data.TaskData.Arena;
using Wizard.Scripts.Network.Task.Arena;
using Xunit;

namespace Wizard.Tests.Arena
{
	[Collection("Engine")]
	public class TwoPickTests
	{
		static TwoPickInfo.PREPARE_STATE StateFromTopAnswer(string data)
		{
			using (var server = new LoopbackServer(path => data))
			{
				server.Connect(ArenaTopTaskBase.GetTaskInstance((int)TwoPickUI.eARENA_MODE.TWOPICK));
				Assert.EndsWith("/arena_two_pick/top", server.Requests[0].Key);
			}
			return Wizard.Data.TwoPickInfo.GetPrepareState();
		}

		[Fact]
		public void PlayerWhoHasNotEnteredIsSentToTheEntryAndAnEnteredOneToTheClassPick()
		{
			Assert.Equal(TwoPickInfo.PREPARE_STATE.NOT_ENTRY, StateFromTopAnswer("{}"));
			Assert.Equal(TwoPickInfo.PREPARE_STATE.CLASS_SELECT, StateFromTopAnswer(
				"{\"entry_info\":{\"max_battle_count\":5},\"class_info\":{\"class_id_1\":2,\"class_id_2\":3,\"class_id_3\":4}}"));
		}
	}
}
