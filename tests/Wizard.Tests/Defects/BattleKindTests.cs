/*
 * Checks that DestroyBattleManagements clears GameMgr's network, watch and replay battle flags,
 * which are all set to true before it runs.
 */
using Xunit;

namespace Wizard.Tests.Defects
{
	[Collection("Engine")]
	public class BattleKindTests
	{
		[Fact]
		public void EndOfABattleForgetsItWasAReplayOrAWatch()
		{
			GameMgr.CreateIns();
			var gameMgr = GameMgr.GetIns();
			gameMgr.IsNetworkBattle = gameMgr.IsWatchBattle = gameMgr.IsReplayBattle = true;

			gameMgr.DestroyBattleManagements();

			Assert.False(gameMgr.IsNetworkBattle || gameMgr.IsWatchBattle || gameMgr.IsReplayBattle);
		}
	}
}
